// Plain stand-in for the Unity engine: the value types and maths the scripts use.
using System;
using System.Globalization;

namespace UnityEngine;

  public struct Vector3 {
   public float x;
   public float y;
   public float z;

   public Vector3(float x, float y, float z) {
       this.x = x;
       this.y = y;
       this.z = z;
   }

   public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
   public static Vector3 one { get { return new Vector3(1, 1, 1); } }
   public static Vector3 up { get { return new Vector3(0, 1, 0); } }

   public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
   public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
   public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

   public static float Distance(Vector3 a, Vector3 b) {
       Vector3 d = a - b;
       return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
   }

   public override string ToString() {
       return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
   }
  }

  public struct Quaternion {
   public static Quaternion identity { get { return new Quaternion(); } }
  }

  /// <summary>
  /// A plain holder of a transform's position and scale; rotation is left out.
  /// </summary>
  public struct Matrix4x4 {
   public Vector3 position;
   public Vector3 scale;
  }

  public struct Color {
   public float r;
   public float g;
   public float b;
   public float a;

   public Color(float r, float g, float b, float a = 1) {
       this.r = r;
       this.g = g;
       this.b = b;
       this.a = a;
   }
  }

  public static class Mathf {
   /// <summary>
   /// t is clamped to 0..1, as in Unity.
   /// </summary>
   public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
   public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
   public static float Log(float f, float p) { return (float)Math.Log(f, p); }
   public static float Floor(float f) { return (float)Math.Floor(f); }
   public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
  }

  public static class Random {
   static System.Random generator = new System.Random();

   /// <summary>
   /// Setting the seed restarts the sequence.
   /// </summary>
   public static int seed { set { generator = new System.Random(value); } }
   public static float value { get { return generator.Next(0x1000001) / (float)0x1000000; } }

   /// <summary>
   /// Both ends may come out.
   /// </summary>
   public static float Range(float min, float max) { return min + (max - min) * value; }

   /// <summary>
   /// The max is left out; Range(0, 0) gives 0.
   /// </summary>
   public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
  }
