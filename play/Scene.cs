// The scene Unity would load, built in code: the prefabs under an inactive "Assets" object,
// then the scene's own objects. Audio clips are blank placeholders, a name each.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

  /// <summary>
  /// Holds the two handles that Program needs: the generator, to start a game, and the canvas,
  /// whose direct children are the panels it lists and clicks.
  /// </summary>
  public class Scene {
   public Generator generator;
   public Transform canvas;

   /// <summary>
   /// Begins from an empty scene and builds it anew.
   /// </summary>
   public static Scene Build() {
       // Removes every object, pending coroutine and input from an earlier Build, so a second
       // Build starts from nothing.
       EngineLoop.Clear();
       Transform assets = new GameObject("Assets").transform;
       // Everything under Assets has activeInHierarchy false, so EngineLoop.Step starts and
       // updates none of these prefabs. A clone copies only its own root's activeSelf, which is
       // true, and has no parent. So, for example, an instantiated Monument does run.
       assets.gameObject.SetActive(false);

       GameObject monumentObject = Make("Monument", assets);
       monumentObject.AddComponent<MeshFilter>();
       monumentObject.AddComponent<MeshRenderer>();
       AudioSource track = monumentObject.AddComponent<AudioSource>();
       track.loop = true;
       Monument monument = monumentObject.AddComponent<Monument>();
       // Instantiate remaps references that point inside the cloned hierarchy. A clone's
       // audioSource is therefore its own AudioSource, not this prefab's.
       monument.audioSource = track;

       GameObject chunkObject = Make("Chunk", assets);
       Chunk chunk = chunkObject.AddComponent<Chunk>();
       chunk.rend = chunkObject.AddComponent<MeshRenderer>();
       chunk.collide = chunkObject.AddComponent<BoxCollider>();
       // The monument prefab lies outside the chunk's hierarchy, so every chunk clone keeps this
       // same reference.
       chunk.monumentPrefab = monument;
       GameObject particles = Make("Particles", chunkObject.transform);
       particles.AddComponent<ParticleSystem>();
       particles.AddComponent<ParticlesVelocity>().yzero = true;
       particles.AddComponent<ParticlesColorLerper>();

       WorldCreator creator = Make("World Creator", assets).AddComponent<WorldCreator>();
       creator.chunkPrefab = chunk;
       BezierSpline spline = Make("Spline", assets).AddComponent<BezierSpline>();
       // CreatePrimitive puts the cube straight into the scene. Parenting it under Assets makes it
       // inactive like the other prefabs.
       Transform cube = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
       cube.parent = assets;
       SplineDecorator decorator = Make("Decorator", assets).AddComponent<SplineDecorator>();
       decorator.item = cube;

       GameObject playerObject = Make("Player", assets);
       PlayerController player = playerObject.AddComponent<PlayerController>();
       GameObject camera = Make("Camera", playerObject.transform);
       // Positions are kept relative to the parent, so the camera stays one unit above the player
       // wherever it walks.
       camera.transform.localPosition = new Vector3(0, 1, 0);
       camera.AddComponent<ViewBob>().player = player;
       camera.AddComponent<EdgeDetectColorLerper>().edgeDetector = camera.AddComponent<EdgeDetection>();
       camera.AddComponent<Aberrator>().effect = camera.AddComponent<VignetteAndChromaticAberration>();

       new GameObject("Color Lerper").AddComponent<ColorLerper>();
       Transform canvas = new GameObject("Canvas").transform;
       GameObject loading = Make("Loading", canvas);
       // Program lists and clicks only active children of the canvas. At the start the panels
       // shown are therefore Main Menu and Poem.
       loading.SetActive(false);
       Text loadingText = Make("Loading Text", loading.transform).AddComponent<Text>();
       GameObject menu = Make("Main Menu", canvas);
       menu.AddComponent<ImageColorLerper>().image = menu.AddComponent<Image>();
       GameObject title = Make("Title", menu.transform);
       title.AddComponent<TextColorLerper>().text = title.AddComponent<Text>();
       // Each name must match a public MenuButtons method exactly, because Program's Click finds
       // the method by this name through reflection.
       Buttons(menu, "OpenCredits", "OpenTwitter", "OpenPatreon", "OpenWebsite");
       GameObject poem = Make("Poem", canvas);
       Text poemText = poem.AddComponent<Text>();
       poem.AddComponent<DisplayText>().text = poemText;
       poem.AddComponent<TextColorLerper>().text = poemText;
       Make("Panel", canvas).SetActive(false);
       GameObject credits = Make("Credits", canvas);
       credits.SetActive(false);
       Buttons(credits, "CreditsToMainMenu", "OpenMattWebsite", "OpenMattTwitter");

       GameObject generatorObject = new GameObject("Generator");
       Generator generator = generatorObject.AddComponent<Generator>();
       generator.audioSource = generatorObject.AddComponent<AudioSource>();
       generator.audioSource.loop = true;
       generator.decoratorPrefab = decorator;
       generator.splinePrefab = spline;
       generator.cubePrefab = cube;
       generator.creatorPrefab = creator;
       generator.playerPrefab = player;
       generator.loadingText = loadingText;
       // Each set has four clips at 60, 80 and 96 BPM. These are the rates LineRate.ToBpm gives
       // for tempos of 4, 3 and 2.5 seconds, since 240/2.5 = 96.
       generator.clipSets = new List<ClipSet> { ClipSet(1), ClipSet(2) };
       return new Scene { generator = generator, canvas = canvas };
   }

   /// <summary>
   /// The parent setter keeps the world position. A new object sits at the origin, so it also
   /// starts at its parent's position.
   /// </summary>
   static GameObject Make(string name, Transform parent) {
       GameObject made = new GameObject(name);
       made.transform.parent = parent;
       return made;
   }

   /// <summary>
   /// A button is an object named after the MenuButtons method its click calls.
   /// </summary>
   static void Buttons(GameObject panel, params string[] names) {
       foreach (string name in names)
           Make(name, panel.transform).AddComponent<MenuButtons>();
   }

   static ClipSet ClipSet(int set) {
       return new ClipSet { Clips60BPM = Clips(set, 60), Clips80BPM = Clips(set, 80), Clips96BPM = Clips(set, 96) };
   }

   static AudioClip[] Clips(int set, int bpm) {
       // The names run from "Set 1 60 BPM 1" to "Set 2 96 BPM 4". AudioSource.Play prints the
       // clip's name, so the output shows which clip started.
       return Enumerable.Range(1, 4).Select(i => new AudioClip { name = "Set " + set + " " + bpm + " BPM " + i }).ToArray();
   }
}
