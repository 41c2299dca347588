/*
 * Picks a random music set matched to the chosen tempo and plays a menu track, then turns a poem
 * into a level: a grid world, one monument per line after the first, a spline through those
 * monuments, a decorator along it and the player. Monuments then get shuffled clips, and
 * FadeInTrack, FadeOutTrack and ReplaceTrack toggle those tracks with volume fades. Each BeginGame
 * rebuilds the static lists; generator is set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
  public class Generator : MonoBehaviour {
   public static List<Monument> monuments;
   public static Generator generator;
   public static List<Monument> monumentsWithAudio;

   public SplineDecorator decoratorPrefab;
   public BezierSpline splinePrefab;
   public Transform cubePrefab;
   public WorldCreator creatorPrefab;
   public PlayerController playerPrefab;
   public UnityEngine.UI.Text loadingText;
   public List<ClipSet> clipSets;
   AudioClip[] clips;
   public AudioSource audioSource;

   /// <summary>
   /// Vertical offsets for spline control points, picked at random per monument.
   /// </summary>
   int[] heights = new int[] {
       0,-10,10
   };

   WorldCreator creatorInstance;
   PlayerController playerInstance;
   SplineDecorator decoratorInstance;
   BezierSpline splineInstance;
   
   public int currentProgress;
   public int totalProgress;

   public void DestroyAll() {
       Destroy(playerInstance.gameObject);
       Destroy(creatorInstance.gameObject);
       Destroy(splineInstance.gameObject);
       Destroy(decoratorInstance.gameObject);
       // Ends the game's fades, so the menu music's fade-out can't silence it again.
       StopAllCoroutines();
       PlayMenuMusic();
   }

   public void FadeOutTrack() {
       // Fading out only while more than one track plays keeps at least one audible; the play flag
       // flips at once, so counts taken mid-fade already reflect it.
       if (monumentsWithAudio.Count(x => x.play) > 1) {
           Monument chosen = monumentsWithAudio[Random.Range(0, monumentsWithAudio.Count)];
           while(true) {
               chosen = monumentsWithAudio[Random.Range(0, monumentsWithAudio.Count)];
               if (chosen.play) {
                   print(chosen.gameObject.name + " Fade OUT");
                   StartCoroutine(FadeOut(chosen.audioSource, DisplayText.decayTime));
                   chosen.play = false;
                   break;
               }
           }
       }
       else {
           FadeInTrack();
       }
   }

   public void FadeInTrack() {
       // If every track already plays, this turns into a fade-out instead, so with two or more
       // tracks a call always changes one of them.
       if (monumentsWithAudio.Count(x => x.play) < monumentsWithAudio.Count) {
           Monument chosen = monumentsWithAudio[Random.Range(0, monumentsWithAudio.Count)];
           while(true) {
               chosen = monumentsWithAudio[Random.Range(0, monumentsWithAudio.Count)];
               if (!chosen.play) {
                   print(chosen.gameObject.name + " Fade IN");
                   StartCoroutine(FadeIn(chosen.audioSource, DisplayText.decayTime));
                   chosen.play = true;
                   break;
               }
           }
       }
       else if (monumentsWithAudio.Count > 1) {
           FadeOutTrack();
       }
   }

   public void ReplaceTrack() {
       // With 3 of 4 playing, the fade-in makes 4 and the fade-out returns to 3; the fade-out may
       // pick the track just started, since its flag is already set.
       FadeInTrack();
       FadeOutTrack();
   }

   void Start() {
       generator = this;
       ClipSet clipSet = clipSets[Random.Range(0, clipSets.Count)];
       if (LineRate.ToBpm(StartupOptions.tempo) == 60)
           clips = clipSet.Clips60BPM;
       if (LineRate.ToBpm(StartupOptions.tempo) == 80)
           clips = clipSet.Clips80BPM;
       if (LineRate.ToBpm(StartupOptions.tempo) == 96)
           clips = clipSet.Clips96BPM;
       PlayMenuMusic();
   }

   public void PlayMenuMusic() {
        audioSource.clip = clips[Random.Range(0,clips.Length)];
        audioSource.volume = 1;
        audioSource.Play();
   }
   
   public IEnumerator BeginGame(string poem) {
       // The set is chosen before the reseed below, so it does not follow from the poem.
       ClipSet clipSet = clipSets[Random.Range(0, clipSets.Count)];
       if (LineRate.ToBpm(StartupOptions.tempo) == 60)
           clips = clipSet.Clips60BPM;
       if (LineRate.ToBpm(StartupOptions.tempo) == 80)
           clips = clipSet.Clips80BPM;
       if (LineRate.ToBpm(StartupOptions.tempo) == 96)
           clips = clipSet.Clips96BPM;
       StartCoroutine(FadeOutMenuMusic());
       loadingText.transform.parent.gameObject.SetActive(true);
       loadingText.transform.parent.parent.GetChild(1).gameObject.SetActive(false);
       // Reseeds Unity's shared random generator from the poem's hash; later draws here and in
       // other components continue from that seed.
       Random.seed = poem.GetHashCode();
       string[] lines = poem.Split('\n');
       DisplayText.SetMessages(lines);
       creatorInstance = Instantiate(creatorPrefab);
       // The grid side grows with the log of the line count: 8 lines give a log2 of 3, so 30 by
       // 30.
       creatorInstance.size = new IntVector2(Mathf.Log(lines.Length, 2)*10, Mathf.Log(lines.Length, 2)*10);
       // One progress step per generation plus one per monument.
       totalProgress = creatorInstance.generations + lines.Length - 1;
       currentProgress = 0;
       yield return StartCoroutine(creatorInstance.Generate());
       monuments = new List<Monument>();
       monumentsWithAudio = new List<Monument>();
       splineInstance = Instantiate(splinePrefab);
       splineInstance.Reset(lines.Length-1);
       // The first line gets no monument; each later line takes a random dead cell and becomes
       // control point i minus 1 of a spline sized for lines minus one points.
       for (int i = 1; i < lines.Length; i++) { 
            yield return null;
           Chunk chunk = creatorInstance.randomDeadChunk;
               Monument monument = chunk.MakeMonument(lines[i]);
               monuments.Add(monument);
           currentProgress += 1;
           splineInstance.SetControlPoint(i - 1, chunk.transform.position + Vector3.up * heights[Random.Range(0, heights.Length)]);
           // With 11 steps in total, 5 done shows 45 percent.
           loadingText.text = "Loading... " + Mathf.Floor(((float)currentProgress/totalProgress)*100) + "%";
       }
       decoratorInstance = Instantiate(decoratorPrefab);
       decoratorInstance.frequency = lines.Length;
       decoratorInstance.spline = splineInstance;
       // Waits a frame before reading the decorator's child count for its interval.
       yield return null;
       decoratorInstance.interval = (lines.Length * 6f) / decoratorInstance.transform.childCount;
       playerInstance = Instantiate(playerPrefab, creatorInstance.randomDeadChunk.transform.position + new Vector3(0, 2, 0), Quaternion.identity);
       clips = clips.OrderBy(x => Random.value).ToArray();
       // The counter advances only when a clip lands on a monument without one, so the loop ends
       // when clips run out or every monument holds a clip; each starts audible with even odds.
       for (int i = 0; i < clips.Length && monumentsWithAudio.Count < monuments.Count;) { 
            Monument m = monuments[Random.Range(0, monuments.Count)];
            if (!m.hasClip) {
                print(clips[i].name);
                m.AddClip(clips[i], Random.value < 0.5f);
                i++;
                monumentsWithAudio.Add(m);
            }
       }
   }

   public IEnumerator FadeOutMenuMusic() {
       // Volume falls by one per second, so from full it ends in about one second.
       while(audioSource.volume > 0) {
           audioSource.volume -= Time.deltaTime;
           yield return null;
       }
   }

   public IEnumerator FadeIn(AudioSource aud, float time) {
       float elapsedTime = 0;
       while(elapsedTime < time) {
           elapsedTime += Time.deltaTime;
           // If the source has been destroyed, setting volume throws and the fade stops.
           try {
               aud.volume = Mathf.Lerp(0f, 0.6f, elapsedTime / time);
           }
           catch(System.Exception) {
               break;
           }
           yield return null;
       }
   }

   public IEnumerator FadeOut(AudioSource aud, float time) {
       float elapsedTime = 0;
       while(elapsedTime < time) {
           elapsedTime += Time.deltaTime;
           try {
               aud.volume = Mathf.Lerp(0.6f, 0f, elapsedTime / time);
           }
           catch(System.Exception) {
               break;
           }
           yield return null;
       }
   }
}
