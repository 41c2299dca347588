// The game's jobs, run through the scene play/ builds and the stand-in's frame loop. The scripts
// share static state, so the tests run one at a time, each from an empty scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

  /// <summary>
  /// xUnit makes a new instance for each test method, so scene only ever holds the scene that this
  /// test's Start built; static state outside it is reset by Start or by the tests themselves.
  /// </summary>
  public class GameTests {
   /// <summary>
   /// Several tests compare what is shown against Poem.Split('\n'), so its four lines, in this
   /// order, are the expected sequence of displayed lines.
   /// </summary>
   const string Poem = "the sea\nwaves of grey light\nslow\nstones in the rain";
   Scene scene;

   /// <summary>
   /// Builds the scene and runs its first frame, as play/ does.
   /// </summary>
   void Start(float tempo = 3) {
       // Set before Scene.Build and the first frame so startup code reads this tempo; with 2.5 the
       // menu plays a 96 BPM clip, matching LineRate.ToBpm(2.5) = 96.
       StartupOptions.tempo = tempo;
       // Clears DisplayText's static messages so lines set by an earlier test are not carried into
       // this scene.
       DisplayText.SetMessages(new string[0]);
       scene = Scene.Build();
       EngineLoop.Step(1);
   }

   /// <summary>
   /// The menu's begin button, then a second of frames: the world is loaded and the player in it.
   /// </summary>
   void Begin() {
       // Sixty frames is one second at the frame rate these tests assume, and APoemBecomesAWorld
       // shows loading reaches 100% within that span.
       scene.generator.StartCoroutine(scene.generator.BeginGame(Poem));
       EngineLoop.Step(60);
   }

   /// <summary>
   /// Picks the first active object in EngineLoop.objects that carries a T, so inactive objects are
   /// skipped; First throws if none matches.
   /// </summary>
   static T Find<T>() where T : Component {
       return EngineLoop.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).First(c => c != null);
   }

   /// <summary>
   /// Only console output written after this call lands in the returned writer, and it stays the
   /// target until the next Capture replaces it.
   /// </summary>
   static StringWriter Capture() {
       var output = new StringWriter();
       System.Console.SetOut(output);
       return output;
   }

   /// <summary>
   /// The chunk prefab's first child holds the particle system; tests instantiate it alone to check
   /// particles without building a world.
   /// </summary>
   GameObject ParticlesPrefab { get { return scene.generator.creatorPrefab.chunkPrefab.transform.GetChild(0).gameObject; } }

   [Fact]
   public void MenuMusicPlaysAClipOfTheTemposSet() {
       Start(2.5f);
       AudioSource music = scene.generator.audioSource;
       Assert.True(music.isPlaying);
       // A clip from any set's 96 BPM list passes, since tempo 2.5 maps to 96.
       Assert.Contains(music.clip, scene.generator.clipSets.SelectMany(set => set.Clips96BPM));
   }

   [Fact]
   public void APoemBecomesAWorld() {
       Start();
       var loading = new List<string>();
       scene.generator.StartCoroutine(scene.generator.BeginGame(Poem));
       // Text is sampled once per frame so every loading step is recorded, not only the last one.
       for (int frame = 0; frame < 60; frame++) {
           EngineLoop.Step(1);
           loading.Add(scene.generator.loadingText.text);
       }
       WorldCreator creator = Find<WorldCreator>();
       Assert.Equal(20, creator.size.x);
       for (int i = 0; i < 20; i++) {
           // All four edges of the 20 by 20 grid must be alive, so the world is walled on every
           // side.
           Assert.True(creator.GetChunk(i, 0).alive && creator.GetChunk(0, i).alive && creator.GetChunk(i, 19).alive && creator.GetChunk(19, i).alive);
       }
       Assert.Equal(new[] { 4, 1, 4 }, Generator.monuments.Select(m => m.cubes.Length));
       BezierSpline spline = Find<BezierSpline>();
       for (int i = 0; i < 3; i++) {
           Vector3 cell = Generator.monuments[i].transform.parent.position;
           // Only x and z are compared, so the spline's heights are free while its first three
           // points sit over the monuments' cells in order.
           Assert.Equal((cell.x, cell.z), (spline.points[i].x, spline.points[i].z));
       }
       Assert.Equal(4, Find<SplineDecorator>().transform.childCount);
       Vector3 at = PlayerController.player.transform.position;
       // The player stands on a dead, open cell.
       Assert.False(creator.GetChunk(new IntVector2(at.x, at.z)).alive);
       // Distinct counts each monument once even if the list repeats it.
       Assert.Equal(3, Generator.monumentsWithAudio.Distinct().Count(m => m.hasClip));
       // Distinct keeps first-seen order, so this checks both the sequence and that nothing else
       // was shown; the steps are k/7 with the fraction dropped, e.g. 3/7 = 42.86 shows 42.
       Assert.Equal(new[] { "Loading... 14%", "Loading... 28%", "Loading... 42%", "Loading... 57%", "Loading... 71%", "Loading... 85%", "Loading... 100%" }, loading.Distinct());
   }

   [Fact]
   public void LinesAreShownInOrderAtTheTempoWithTracksAndParticles() {
       Start();
       // Every chunk then gets particles, so the burst check below has systems to look at.
       scene.generator.creatorPrefab.chunkPrefab.particlesChance = 1;
       StringWriter output = Capture();
       Text text = scene.canvas.GetChild(2).GetComponent<Text>();
       var shown = new List<(int frame, string line)>();
       bool burst = false;
       scene.generator.StartCoroutine(scene.generator.BeginGame(Poem));
       for (int frame = 0; frame < 700; frame++) {
           EngineLoop.Step(1);
           // Records a frame only when the text changes to a new non-empty line, so blank gaps
           // between lines are ignored.
           if (text.text != "" && (shown.Count == 0 || shown.Last().line != text.text)) {
               shown.Add((frame, text.text));
               // A rate above 19 marks a burst: EmitExtra raises the rate from 10 to about 20.
               burst |= shown.Count > 1 && ParticlesVelocity.particlesVelocities.Any(p => p.gameObject.active && p.system.emission.rate.constant > 19);
           }
       }
       Assert.Equal(Poem.Split('\n'), shown.Select(s => s.line));
       // Skip(1).Zip pairs each entry with the one before it; 180 frames is three seconds, the
       // tempo Start set.
       Assert.All(shown.Skip(1).Zip(shown), pair => Assert.InRange(pair.First.frame - pair.Second.frame, 180, 181));
       // Counts the printed fade messages across all 700 frames.
       Assert.Equal(8, output.ToString().Split('\n').Count(l => l.EndsWith(" Fade IN") || l.EndsWith(" Fade OUT")));
       Assert.True(burst);
       // By frame 700 the last line has been cleared.
       Assert.Equal("", text.text);
   }

   /// <summary>
   /// Monuments outside any world holding tracks, playing or silent as given.
   /// </summary>
   List<Monument> Tracks(params bool[] playing) {
       Start();
       // Replaces the static list with fresh monuments outside any world; the i-th flag takes the
       // i-th 80 BPM clip of set 0, so that set needs at least as many clips as flags.
       Generator.monumentsWithAudio = playing.Select((play, i) => {
           Monument monument = Object.Instantiate(scene.generator.creatorPrefab.chunkPrefab.monumentPrefab);
           monument.AddClip(scene.generator.clipSets[0].Clips80BPM[i], play);
           return monument;
       }).ToList();
       // Returns the same list the generator works on, so play flags it changes are seen by the
       // caller.
       return Generator.monumentsWithAudio;
   }

   [Fact]
   public void TracksCrossFadeBetweenSilenceAndPointSix() {
       List<Monument> tracks = Tracks(true, false, false);
       for (int i = 0; i < 6; i++) {
           bool[] before = tracks.Select(m => m.play).ToArray();
           scene.generator.ReplaceTrack();
           Assert.Contains(tracks, m => m.play);
           // Silent tracks keep playing at volume 0, which lets them fade back in without
           // restarting.
           Assert.All(tracks, m => Assert.True(m.audioSource.isPlaying));
           EngineLoop.Step(60);
           // One second in, each changed track is halfway between 0 and 0.6.
           Assert.All(tracks.Where((m, k) => m.play != before[k]), m => Assert.Equal(0.3f, m.audioSource.volume, 0.02f));
           EngineLoop.Step(61);
           // After 121 frames every fade has finished: 0.6 if playing, 0 if silent.
           Assert.All(tracks, m => Assert.Equal(m.play ? 0.6f : 0f, m.audioSource.volume, 0.001f));
       }
   }

   [Fact]
   public void FadingKeepsOneTrackPlayingAndNeverAllOfMany() {
       List<Monument> tracks = Tracks(true, false, false);
       // With one of three playing, fading out still ends with two playing.
       scene.generator.FadeOutTrack();
       Assert.Equal(2, tracks.Count(m => m.play));
       // Tracks calls Start again, so each case starts from a new scene.
       tracks = Tracks(true, true, true);
       scene.generator.FadeInTrack();
       Assert.Equal(2, tracks.Count(m => m.play));
       tracks = Tracks(true);
       // With a single track, neither call stops it.
       scene.generator.FadeInTrack();
       scene.generator.FadeOutTrack();
       Assert.True(tracks[0].play);
   }

   [Fact]
   public void ThePlayerWalksTheCameraBobsAndTheGroundFollows() {
       Start();
       Begin();
       PlayerController player = PlayerController.player;
       Transform camera = player.transform.GetChild(0);
       Vector3 from = player.transform.position;
       var heights = new List<float>();
       // Input.axes is static, so it is set back to 0 at the end for later tests.
       Input.axes["Vertical"] = 1;
       for (int frame = 0; frame < 60; frame++) {
           EngineLoop.Step(1);
           heights.Add(camera.localPosition.y);
       }
       Assert.True(player.isWalking);
       // One second of full forward input moves the player 3 units along z.
       Assert.Equal(from.z + 3, player.transform.position.z, 0.01f);
       Assert.True(heights.Max() - heights.Min() > 0.9f);
       Vector3 at = player.transform.position;
       foreach (Chunk chunk in Find<WorldCreator>().GetComponentsInChildren<Chunk>().Where(c => !c.alive)) {
           // Distance uses the chunk's own height, so only ground distance counts.
           float distance = Vector3.Distance(chunk.transform.position, new Vector3(at.x, chunk.transform.position.y, at.z));
           // Dead cells within 2 units are drawn; beyond 4 they are hidden and lowered to -15;
           // between 2 and 4 nothing is checked.
           if (distance < 2)
               Assert.True(chunk.rend.enabled);
           if (distance > 4)
               Assert.True(!chunk.rend.enabled && chunk.transform.position.y == -15);
       }
       Input.axes["Vertical"] = 0;
       // One frame without input is enough to stop walking.
       EngineLoop.Step(1);
       Assert.False(player.isWalking);
   }

   [Fact]
   public void AMonumentBesideThePlayerRisesOnFire1UpToItsMaxHeight() {
       Start();
       Begin();
       PlayerController player = PlayerController.player;
       Vector3 cell = Generator.monuments[0].transform.parent.position;
       // 1.5 across the ground and 2 above: within reach only as Chunk measures it.
       player.transform.position = new Vector3(cell.x + 1.5f, 2, cell.z);
       // Takes the nearest monument by the player's own distance measure.
       Monument monument = Generator.monuments.OrderBy(player.DistanceTo).First();
       EngineLoop.Step(30);
       float ground = monument.transform.position.y;
       EngineLoop.Step(30);
       // Without Fire1, sixty frames leave the monument where it is.
       Assert.Equal(ground, monument.transform.position.y);
       Input.buttonsDown.Add("Fire1");
       EngineLoop.Step(800);
       // Within 800 frames of Fire1 it reaches maxHeight and overshoots by at most 0.02.
       Assert.InRange(monument.transform.position.y, monument.maxHeight, monument.maxHeight + 0.02f);
       EngineLoop.Step(60);
       // A further second leaves it at that height.
       Assert.InRange(monument.transform.position.y, monument.maxHeight, monument.maxHeight + 0.02f);
   }

   [Fact]
   public void CancelQuitsToTheMenuWithItsMusic() {
       Start();
       scene.generator.StartCoroutine(scene.generator.BeginGame(Poem));
       // Loaded, but the menu music is still fading out.
       EngineLoop.Step(40);
       WorldCreator creator = Find<WorldCreator>();
       BezierSpline spline = Find<BezierSpline>();
       SplineDecorator decorator = Find<SplineDecorator>();
       StringWriter output = Capture();
       Input.buttonsDown.Add("Cancel");
       EngineLoop.Step(1);
       // Relies on destroyed objects comparing equal to null, so all four were removed in one
       // frame.
       Assert.True(PlayerController.player == null && creator == null && spline == null && decorator == null);
       // The generator prints a message starting "[Generator] plays " when the menu music
       // restarts.
       Assert.Contains("[Generator] plays ", output.ToString());
       EngineLoop.Step(60);
       // A second later the menu music is back at full volume.
       Assert.Equal(1f, scene.generator.audioSource.volume);
   }

   [Fact]
   public void OneDriftingHueColoursTextImagesEdgesAndParticles() {
       Start();
       // The player instance is present so Find can look up EdgeDetection among active objects.
       Object.Instantiate(scene.generator.playerPrefab);
       ParticleSystem particles = Object.Instantiate(ParticlesPrefab).GetComponent<ParticleSystem>();
       var hues = new List<float>();
       for (int second = 0; second < 12; second++) {
           EngineLoop.Step(60);
           Color now = ColorLerper.currentColor;
           hues.Add(new HSBColor(now).h);
           // Canvas child 1 is the menu panel's image and child 2 the poem text.
           Assert.Equal(now, scene.canvas.GetChild(1).GetComponent<Image>().color);
           Assert.Equal(now, scene.canvas.GetChild(2).GetComponent<Text>().color);
           Assert.Equal(now, Find<EdgeDetection>().edgesOnlyBgColor);
           var buffer = new ParticleSystem.Particle[100];
           // GetParticles returns how many it filled; only those are checked.
           Assert.All(buffer.Take(particles.GetParticles(buffer)), p => Assert.Equal(now, p.color));
       }
       // Twelve distinct hues show the colour keeps drifting every second.
       Assert.Equal(12, hues.Distinct().Count());
   }

   [Fact]
   public void ColoursBlendTheShorterWayRoundTheHue() {
       Color from = new HSBColor(0.9f, 1, 1).ToColor();
       Color to = new HSBColor(0.1f, 1, 1).ToColor();
       // From hue 0.9 to 0.1 the short way passes 0.0, so halfway is pure red rather than cyan at
       // 0.5.
       Color red = Colorx.Slerp(from, to, 0.5f);
       Assert.True(red.r > 0.99f && red.g < 0.01f && red.b < 0.01f);
       // At t = 1 the result is the target colour.
       Assert.Equal(to.g, Colorx.Slerp(from, to, 1).g, 0.001f);
   }

   [Fact]
   public void ChromaticAberrationFollowsTheScreensWidth() {
       Start();
       Object.Instantiate(scene.generator.playerPrefab);
       Screen.width = 960;
       // The new width takes effect after one frame: 960 gives 15, 1920 gives 25.
       EngineLoop.Step(1);
       Assert.Equal(15f, Find<VignetteAndChromaticAberration>().chromaticAberration);
       Screen.width = 1920;
       EngineLoop.Step(1);
       Assert.Equal(25f, Find<VignetteAndChromaticAberration>().chromaticAberration);
   }

   [Fact]
   public void ParticlesDriftWithClampedSpeedAndBurstForATime() {
       Start();
       ParticleSystem system = Object.Instantiate(ParticlesPrefab).GetComponent<ParticleSystem>();
       EngineLoop.Step(120);
       var buffer = new ParticleSystem.Particle[1000];
       ParticleSystem.Particle[] particles = buffer.Take(system.GetParticles(buffer)).ToArray();
       Assert.NotEmpty(particles);
       // Vertical speed is fixed at 5 while sideways speed stays within ±3.
       Assert.All(particles, p => Assert.True(p.velocity.y == 5 && System.Math.Abs(p.velocity.x) <= 3 && System.Math.Abs(p.velocity.z) <= 3));
       Assert.Contains(particles, p => p.position.y > 1);
       // The burst roughly doubles the rate from 10 to 20 and raises the cap from 1000 to 1020.
       ParticlesVelocity.EmitExtra(2, 10);
       Assert.InRange(system.emission.rate.constant, 19.9f, 20f);
       Assert.Equal(1020, system.main.maxParticles);
       EngineLoop.Step(130);
       // Within 130 frames both are back to 10 and 1000.
       Assert.Equal((10f, 1000), (system.emission.rate.constant, system.main.maxParticles));
   }

   static MenuButtons Button(Transform panel, string name) {
       // First throws if no button with that name is under the panel.
       return panel.GetComponentsInChildren<MenuButtons>().First(b => b.name == name);
   }

   [Fact]
   public void MenuButtonsSwitchPanelsAndOpenLinks() {
       Start();
       // Canvas child 1 is the menu and child 4 the credits panel.
       Transform menu = scene.canvas.GetChild(1);
       Transform credits = scene.canvas.GetChild(4);
       Button(menu, "OpenCredits").OpenCredits();
       Assert.True(credits.gameObject.activeSelf && !menu.gameObject.activeSelf);
       Button(credits, "CreditsToMainMenu").CreditsToMainMenu();
       Assert.True(menu.gameObject.activeSelf && !credits.gameObject.activeSelf);
       StringWriter output = Capture();
       Button(menu, "OpenWebsite").OpenWebsite();
       // Opening a link prints it with an "[Open URL]" prefix.
       Assert.Contains("[Open URL] http://author.example", output.ToString());
   }

   [Fact]
   public void LineRateGivesFourBeatsALine() {
       // Four beats a line gives 240 / seconds per line: 4 gives 60, 3 gives 80, 2.5 gives 96.
       Assert.Equal(new[] { 60, 80, 96 }, new[] { 4f, 3f, 2.5f }.Select(LineRate.ToBpm));
   }

   [Fact]
   public void CellsAreBornWithSixSurviveWithThreeTheBorderIsWalledAndCavesHoldEachCellOnce() {
       Start();
       // With aliveChance 1 every cell starts alive, and generations 0 skips smoothing, so
       // Evaluated alone sets the states.
       scene.generator.creatorPrefab.chunkPrefab.aliveChance = 1;
       WorldCreator creator = Object.Instantiate(scene.generator.creatorPrefab);
       creator.size = new IntVector2(5, 5);
       creator.generations = 0;
       scene.generator.StartCoroutine(creator.Generate());
       // Seven frames let the Generate coroutine finish building the 5 by 5 grid.
       EngineLoop.Step(7);
       Assert.True(Evaluated(creator, 2, 2, false, 6));
       Assert.False(Evaluated(creator, 2, 2, false, 5));
       Assert.True(Evaluated(creator, 2, 2, true, 3));
       Assert.False(Evaluated(creator, 2, 2, true, 2));
       // A border cell stays alive even with no live neighbours.
       Assert.True(Evaluated(creator, 0, 2, false, 0));
       // Out-of-range coordinates clamp to the nearest edge: (-1, 7) becomes (0, 4).
       Assert.Same(creator.GetChunk(0, 4), creator.GetChunk(-1, 7));
       // A dead block three wide and two rows high becomes one cave of its six cells.
       foreach (Chunk cell in creator.GetComponentsInChildren<Chunk>())
           cell.Revive();
       for (int x = 1; x < 4; x++) {
           creator.GetChunk(x, 1).Kill();
           creator.GetChunk(x, 2).Kill();
       }
       // FloodFill and caves are private, so they are reached by reflection.
       typeof(WorldCreator).GetMethod("FloodFill", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(creator, new object[] { creator.GetChunk(1, 1) });
       var caves = (List<List<Chunk>>)typeof(WorldCreator).GetField("caves", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(creator);
       // Six cells show the fill reached every dead cell of the block and none twice.
       Assert.Equal(6, caves.Last().Count);
   }

   /// <summary>
   /// Runs the cellular rule on one cell of a living grid, with that many of its neighbours alive.
   /// </summary>
   static bool Evaluated(WorldCreator creator, int x, int y, bool alive, int live) {
       foreach (Chunk cell in creator.GetComponentsInChildren<Chunk>())
           cell.Revive();
       var around = new[] { (1, 0), (-1, 0), (0, 1), (0, -1), (1, 1), (1, -1), (-1, 1), (-1, -1) };
       // Skipping the first live offsets kills the rest, leaving exactly live neighbours alive;
       // live = 6 kills only (-1, 1) and (-1, -1).
       foreach ((int dx, int dy) in around.Skip(live))
           creator.GetChunk(x + dx, y + dy).Kill();
       Chunk chunk = creator.GetChunk(x, y);
       if (!alive)
           chunk.Kill();
       // Reflection wraps any exception from Evaluate in a TargetInvocationException.
       typeof(WorldCreator).GetMethod("Evaluate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(creator, new object[] { chunk });
       return chunk.alive;
   }
}
