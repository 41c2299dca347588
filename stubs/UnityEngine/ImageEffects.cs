// Plain stand-in for Unity's image effects, part of the renderer: holders of the values the
// scripts set.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects;

  public class EdgeDetection : MonoBehaviour {
   public Color edgesOnlyBgColor;
  }

  public class VignetteAndChromaticAberration : MonoBehaviour {
   public float chromaticAberration;
  }
