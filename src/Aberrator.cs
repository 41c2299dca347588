using UnityEngine;
using UnityStandardAssets.ImageEffects;
  public class Aberrator : MonoBehaviour {
   public VignetteAndChromaticAberration effect;

   void Update () {
       // Scales with screen width: 960 pixels gives 15, 1920 gives 25; Lerp clamps, so wider
       // screens stay at 25.
       effect.chromaticAberration = Mathf.Lerp(5, 25, (Screen.width / 1920f));
   }
}
