using UnityEngine;
  public static class Colorx {
   /// <summary>
   /// Blends through hue, saturation and brightness, the shorter way round the hue circle;
   /// t 0 gives a, t 1 gives b.
   /// </summary>
   public static Color Slerp(Color a, Color b, float t) {
       HSBColor from = new HSBColor(a);
       HSBColor to = new HSBColor(b);
       float turn = to.h - from.h;
       turn -= Mathf.Floor(turn + 0.5f);
       HSBColor blend = new HSBColor(from.h + turn * Mathf.Clamp(t, 0, 1), Mathf.Lerp(from.s, to.s, t), Mathf.Lerp(from.b, to.b, t));
       blend.a = Mathf.Lerp(from.a, to.a, t);
       return blend.ToColor();
   }
}
