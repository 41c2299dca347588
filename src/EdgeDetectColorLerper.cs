/*
 * Copies ColorLerper's shared color into the edge detector's background color every frame.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
  public class EdgeDetectColorLerper : MonoBehaviour {
   public EdgeDetection edgeDetector;
   
   void Update () {
       edgeDetector.edgesOnlyBgColor = ColorLerper.currentColor;
   }
}
