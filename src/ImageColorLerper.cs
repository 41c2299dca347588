/*
 * Copies ColorLerper's shared color into a UI image every frame.
 */
using UnityEngine;
using UnityEngine.UI;
  public class ImageColorLerper : MonoBehaviour {
   public Image image;
   
   void Update () {
       image.color = ColorLerper.currentColor;
   }
}
