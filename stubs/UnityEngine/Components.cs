// Plain stand-in for the Unity engine: renderers, colliders, meshes and audio as plain holders.
// Nothing is drawn, collides or sounds; a source that starts playing prints its clip's name.
// Also time, screen, links, input and the attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine;

  public enum PrimitiveType {
   Cube
  }

  public class Renderer : Behaviour {
  }

  public class MeshRenderer : Renderer {
  }

  public class Collider : Behaviour {
  }

  public class BoxCollider : Collider {
   public Vector3 center;
  }

  public class Mesh : Object {
   public CombineInstance[] combined;

   public void CombineMeshes(CombineInstance[] combine) {
       combined = combine;
   }
  }

  public struct CombineInstance {
   public Mesh mesh;
   public Matrix4x4 transform;
  }

  public class MeshFilter : Component {
   public Mesh mesh;
   public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
  }

  public class AudioClip : Object {
  }

  public class AudioSource : Behaviour {
   public AudioClip clip;
   public bool loop;
   public bool isPlaying;
   float level = 1;

   /// <summary>
   /// Stays within 0..1, as in Unity.
   /// </summary>
   public float volume { get { return level; } set { level = Mathf.Clamp(value, 0, 1); } }

   public void Play() {
       isPlaying = true;
       MonoBehaviour.print("[" + name + "] plays " + clip.name);
   }
  }

  public static class Time {
   /// <summary>
   /// Fixed, so runs repeat.
   /// </summary>
   public static float deltaTime { get { return 1f / 60; } }
  }

  public static class Screen {
   public static int width = 1920;
  }

  public static class Application {
   public static void OpenURL(string url) {
       MonoBehaviour.print("[Open URL] " + url);
   }
  }

  /// <summary>
  /// Stands in for the keyboard and mouse: play/ and the tests set the axes and press buttons;
  /// a press lasts one frame.
  /// </summary>
  public static class Input {
   public static Dictionary<string, float> axes = new Dictionary<string, float>();
   public static HashSet<string> buttonsDown = new HashSet<string>();

   public static float GetAxis(string axisName) {
       return axes.TryGetValue(axisName, out float value) ? value : 0;
   }

   public static bool GetButtonDown(string buttonName) {
       return buttonsDown.Contains(buttonName);
   }
  }

  public class RangeAttribute : Attribute {
   public RangeAttribute(float min, float max) {
   }
  }

  public class RequireComponent : Attribute {
   public RequireComponent(Type first, Type second) {
   }
  }
