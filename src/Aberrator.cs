using UnityEngine;
using UnityStandardAssets.ImageEffects;
  public class Aberrator : MonoBehaviour {
   public VignetteAndChromaticAberration effect;

   void Update () {
       // Scales with screen width: 960 pixels gives 15, 1920 gives 25; wider screens are not
       // clamped in Lerp.
       effect.chromaticAberration = Mathf.Lerp(5, 25, (Screen.width / 1920f));
   }
}
