/*
 * Copies ColorLerper's shared color into a UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;
  public class TextColorLerper : MonoBehaviour {
   public Text text;
   
   void Update () {
       text.color = ColorLerper.currentColor;
   }
}
