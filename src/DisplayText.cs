using UnityEngine;
using UnityEngine.UI;
  public class DisplayText : MonoBehaviour {
   /// <summary>
   /// Seconds a shown line stays, and the time a track fades over.
   /// </summary>
   public static float decayTime = 2f;
   static string[] messages;
   static int next;
   static float elapsed;

   public Text text;

   /// <summary>
   /// Keeps the poem's lines and starts them over from the first.
   /// </summary>
   public static void SetMessages(string[] lines) {
       messages = lines;
       next = 0;
       elapsed = 0;
   }

   void Update() {
       // Waits until the player is in the world.
       if (PlayerController.player == null || messages == null)
           return;
       elapsed += Time.deltaTime;
       if (next < messages.Length && (next == 0 || elapsed >= StartupOptions.tempo)) {
           text.text = messages[next++];
           elapsed = 0;
           Generator.generator.ReplaceTrack();
           ParticlesVelocity.EmitExtra(decayTime, 10);
       }
       else if (elapsed >= decayTime) {
           text.text = "";
       }
   }
}
