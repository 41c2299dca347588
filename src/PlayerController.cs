using UnityEngine;
using System.Linq;
  public class PlayerController : MonoBehaviour {
   public static PlayerController player;
   public bool isWalking;
   public float speed = 3f;
   /// <summary>
   /// How far across the ground a monument answers "Fire1".
   /// </summary>
   public float reach = 2f;

   void Start() {
       player = this;
   }

   void Update() {
       float horizontal = Input.GetAxis("Horizontal");
       float vertical = Input.GetAxis("Vertical");
       isWalking = horizontal != 0 || vertical != 0;
       transform.Translate(new Vector3(horizontal, 0, vertical) * speed * Time.deltaTime);
       if (Input.GetButtonDown("Fire1")) {
           Monument nearest = Generator.monuments.OrderBy(DistanceTo).FirstOrDefault();
           if (nearest != null && DistanceTo(nearest) <= reach)
               nearest.OnInteract();
       }
       // Quits to the menu.
       if (Input.GetButtonDown("Cancel"))
           Generator.generator.DestroyAll();
   }

   /// <summary>
   /// Distance across the ground, as Chunk measures the player's: heights are left out.
   /// </summary>
   public float DistanceTo(Monument monument) {
       Vector3 ground = transform.position;
       ground.y = monument.transform.position.y;
       return Vector3.Distance(monument.transform.position, ground);
   }
}
