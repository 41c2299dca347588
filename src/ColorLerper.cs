/*
 * Publishes a shared color that slides between random fully saturated hues, taking lerpTime
 * seconds per pass; each pass's end hue starts the next, and clearing the static lerp flag freezes
 * it.
 */
using UnityEngine;
  public class ColorLerper : MonoBehaviour {
   public static Color currentColor;
   public static bool lerp = true;
   public float lerpTime = 5f;

   float elapsedTime;

   Color startColor;
   Color endColor;

   void Start () {
       startColor = new HSBColor(Random.Range(0f, 1f), 1, 1).ToColor();
       endColor = new HSBColor(Random.Range(0f, 1f), 1, 1).ToColor();
       currentColor = startColor;
   }
   
   void Update () {
       if (lerp) {
           elapsedTime += Time.deltaTime;
           currentColor = Colorx.Slerp(startColor, endColor, elapsedTime / lerpTime);
           if (elapsedTime >= lerpTime) {
               startColor = endColor;
               endColor = new HSBColor(Random.Range(0f, 1f), 1, 1).ToColor();
               elapsedTime = 0f;
           }
       }
   }
}
