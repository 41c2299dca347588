/*
 * Builds a stack of cubes, one per given word length, merges them into this object's single mesh
 * and adds a box collider. It carries one audio track that Generator fades through audioSource and
 * the play flag. Update keeps it at its parent's origin until OnInteract starts it rising and
 * spinning.
 */
using UnityEngine;
using System.Collections;
  [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
  public class Monument : MonoBehaviour {
   public int minHeight = 5;
   public int maxHeight = 10;
   public bool generated;
   public bool play = true;
   public AudioSource audioSource;
   public bool hasClip;
   public GameObject[] cubes;
   BoxCollider collide;

   bool vanishing;

   public void OnInteract() {
       StartCoroutine(Vanish());
   }

   IEnumerator Vanish() {
       vanishing = true;
       // Rises one unit per second until world height reaches maxHeight, turning by deltaTime
       // squared times height squared degrees per frame, so the spin speeds up with height; an
       // exception, as when the object is destroyed, ends the loop.
       while (transform.position.y < maxHeight) {
           try {
               transform.Translate(new Vector3(0, Time.deltaTime, 0));
               transform.Rotate(new Vector3(0, Time.deltaTime*transform.position.y*(Time.deltaTime*transform.position.y), 0));
           }
           catch (System.Exception) {
               break;
           }
           yield return null;
       }
   }

   public void AddClip(AudioClip clip, bool _play) {
        audioSource.clip = clip;
        hasClip = true;
        play = _play;
        gameObject.name = gameObject.name + " + Clip (" + clip.name + ")";
        // The clip plays even when muted, so a later fade-in raises a track that is already
        // running.
        audioSource.volume = _play ? 0.6f : 0;
        audioSource.Play();
   }

   public void Generate(int[] lengths) {
       cubes = new GameObject[lengths.Length];
       for (int i = 0; i < lengths.Length; i++) {
           GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
           cube.transform.parent = transform;
           cube.transform.localPosition = new Vector3(Random.Range(-0.5f, 0.5f), i > 0 ? (cubes[i - 1].transform.position.y + Random.Range(0.5f, 1f)) : 0, Random.Range(-0.5f, 0.5f));
           // Integer division: words under 10 letters give a range of 0 and keep unit width.
           cube.transform.localScale += new Vector3(Random.Range(-lengths[i]/10, lengths[i]/10), 0, Random.Range(-lengths[i]/10, lengths[i]/10));
           cubes[i] = cube;
       }
       MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
       CombineInstance[] combine = new CombineInstance[meshFilters.Length];
       for (int i = 0; i < meshFilters.Length; i++) {
           combine[i].mesh = meshFilters[i].sharedMesh;
           combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
           meshFilters[i].gameObject.SetActive(false);
       }
       transform.GetComponent<MeshFilter>().mesh = new Mesh();
       transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
       // The loop above deactivated every object it read, this one included, since
       // GetComponentsInChildren also returns the root's own MeshFilter.
       transform.gameObject.SetActive(true);
       generated = true;
       collide = gameObject.AddComponent<BoxCollider>();
       collide.center = Vector3.zero;
   }

   void Update() {
       if (!vanishing)
           transform.localPosition = Vector3.zero;
   }
}
