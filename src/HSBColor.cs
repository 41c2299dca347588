/*
 * Converts between RGB colours and hue, saturation and brightness, with hue kept as a fraction of
 * a turn so that Colorx.Slerp can blend it around the circle. Alpha passes through unchanged.
 */
using UnityEngine;
  /// <summary>
  /// Hue, saturation and brightness, each 0 to 1.
  /// </summary>
  public struct HSBColor {
   public float h;
   public float s;
   public float b;
   public float a;

   public HSBColor(float h, float s, float b) {
       this.h = h;
       this.s = s;
       this.b = b;
       a = 1;
   }

   public HSBColor(Color color) {
       float max = System.Math.Max(color.r, System.Math.Max(color.g, color.b));
       float range = max - System.Math.Min(color.r, System.Math.Min(color.g, color.b));
       h = 0;
       if (range > 0) {
           if (max == color.r)
               h = (color.g - color.b) / range;
           else if (max == color.g)
               h = (color.b - color.r) / range + 2;
           else
               h = (color.r - color.g) / range + 4;
           // The raw hue runs from -1 to 5 sixths of a turn. Adding one and taking the remainder
           // wraps it into 0..1. For magenta (1, 0, 1), the red branch gives -1, which becomes
           // 5/6.
           h = (h / 6 + 1) % 1;
       }
       s = max > 0 ? range / max : 0;
       b = max;
       a = color.a;
   }

   public Color ToColor() {
       // Six sectors of the hue circle, each blending two of the primaries.
       float sector = (h % 1 + 1) % 1 * 6;
       // f is how far the hue has moved into its sector. For example, h 0.5 gives sector 3 and f
       // 0; with s and b both 1, case 3 returns cyan (0, 1, 1).
       float f = sector - (int)sector;
       float p = b * (1 - s);
       float q = b * (1 - s * f);
       float t = b * (1 - s * (1 - f));
       switch ((int)sector) {
           case 0: return new Color(b, t, p, a);
           case 1: return new Color(q, b, p, a);
           case 2: return new Color(p, b, t, a);
           case 3: return new Color(p, q, b, a);
           case 4: return new Color(t, p, b, a);
           default: return new Color(b, p, q, a);
       }
   }
}
