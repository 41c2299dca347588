/*
 * Track lists per tempo; Generator chooses one by the selected BPM.
 */
using UnityEngine;
  [System.Serializable]
  public class ClipSet {
   public AudioClip[] Clips60BPM;
   public AudioClip[] Clips80BPM;
   public AudioClip[] Clips96BPM;
  }
