/*
 * Gives one grid cell a random alive or dead state. Once a player exists, dead cells show as floor
 * that sinks with distance from the player and alive cells stay hidden; before that every cell is
 * hidden. WorldCreator reads alive and position and flips cells with Kill and Revive.
 */
using UnityEngine;
using System.Linq;
  public class Chunk : MonoBehaviour {
   public bool alive;
   public bool particles;
   public Monument monumentPrefab;
   public Renderer rend;
   public Collider collide;
   public IntVector2 position;

   public bool processed;
   public bool hasCave;

   Monument monumentInstance;
   [Range(0f, 1f)]
   public float aliveChance = 0.5f;
   [Range(0f, 1f)]
   public float particlesChance = 0.2f;
   [Range(0f, 1f)]
   public float monumentChance = 0.05f;
   public float minY = -15f;
   public float maxDistance = 15f;
   public float power = 2;

   bool updateThisFrame;

   void Start() {
       alive = Random.Range(0f, 1f) < aliveChance;
       particles = Random.Range(0f, 1f) < particlesChance;
       // Grid coordinates come from world x and z; WorldCreator yields a frame before its first
       // neighbor pass, so this has run by the time neighbors are read.
       position = new IntVector2(transform.position.x, transform.position.z);
   }

   void Update() {
       if (PlayerController.player != null && !alive) {
           Vector3 player = PlayerController.player.transform.position;
           player.y = transform.position.y;
           // Dead cells sink with distance from the player: power 2 and maxDistance 15 give
           // distance 3 a factor of 0.6, so y is -9; Lerp clamps the factor, so y stops at minY.
           float y = Mathf.Lerp(0, minY, Mathf.Pow(Vector3.Distance(transform.position, player), power) / maxDistance);
           transform.position = new Vector3(transform.position.x, y, transform.position.z);
           transform.GetChild(0).gameObject.SetActive(particles && rend.enabled);
           // Half of minY, -7.5 by default, is the cutoff: distance 2 gives y of -4 and stays
           // shown, distance 3 gives -9 and is hidden.
           if (transform.position.y < minY/2f) {
               rend.enabled = false;
               collide.enabled = false;
           }
           else {
               rend.enabled = true;
               collide.enabled = true;
           }
       }
       else {
           transform.GetChild(0).gameObject.SetActive(false);
           rend.enabled = false;
           collide.enabled = false;
       }
   }

   public void Kill() {
       alive = false;
       rend.enabled = true;
       collide.enabled = true;
   }

   /// <summary>
   /// Kill and Revive set visibility at once, but Update recomputes it each frame from alive.
   /// </summary>
   public void Revive() {
       alive = true;
       rend.enabled = false;
       collide.enabled = false;
   }

   public Monument MakeMonument(string line) {
       string[] words = line.Split(' ');
       monumentInstance = Instantiate(monumentPrefab);
       monumentInstance.transform.parent = transform;
       monumentInstance.Generate(words.Select((word) => {
           return word.Length;
       }).ToArray());
       // Monument.Update resets its local position to zero on later frames, which pins it to this
       // cell.
       monumentInstance.transform.position = new Vector3(transform.position.x, 0, transform.position.y);
       return monumentInstance;
   }
}
