/*
 * Bobs this object along its own up axis while the player walks, moving down to centerPoint minus
 * bobAmount and back up to centerPoint at bobSpeed; once walking stops it rises until just past
 * centerPoint. It reads the static PlayerController.player.
 */
using UnityEngine;
  public class ViewBob : MonoBehaviour {
   public PlayerController player;
   public float bobAmount = 1;
   public float centerPoint = 1;
   public float bobSpeed = 1;
   bool goingUp;

   void FixedUpdate () {
       if (PlayerController.player.isWalking) {
           if (goingUp) {
               transform.Translate(new Vector3(0, bobSpeed * Time.deltaTime, 0));
               if (transform.localPosition.y >= centerPoint) {
                   goingUp = false;
               }
           }
           else {
               transform.Translate(new Vector3(0, -bobSpeed * Time.deltaTime, 0));
               if (transform.localPosition.y <= centerPoint-bobAmount) {
                   goingUp = true;
               }
           }
       }
       else {
           if (transform.localPosition.y <= centerPoint)
               transform.Translate(new Vector3(0, bobSpeed * Time.deltaTime, 0));
       }
   }
}
