// Plain stand-in for the Unity engine: objects, components, transforms, prefabs, coroutines and
// the frame loop that play/ and the tests drive. No renderer, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

  public class Object {
   public virtual string name { get; set; }
   [NonSerialized] internal bool destroyed;

   /// <summary>
   /// A destroyed object equals null, as in Unity.
   /// </summary>
   public static bool operator ==(Object a, Object b) {
       bool aGone = ReferenceEquals(a, null) || a.destroyed;
       bool bGone = ReferenceEquals(b, null) || b.destroyed;
       return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
   }

   public static bool operator !=(Object a, Object b) {
       return !(a == b);
   }

   /// <summary>
   /// Clones the whole hierarchy with its components; references into it point into the clone.
   /// </summary>
   public static T Instantiate<T>(T original) where T : Object {
       GameObject source = GameObjectOf(original);
       var map = new Dictionary<Object, Object>();
       GameObject root = Clone(source, map);
       root.name = source.name + "(Clone)";
       foreach (KeyValuePair<Object, Object> pair in map) {
           for (Type type = pair.Key.GetType(); pair.Key is Component && type != typeof(Object); type = type.BaseType) {
               // Copies every public and private field that is not marked NonSerialized. Unity
               // copies only serialized fields, so there a private field without SerializeField
               // keeps its default.
               foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)))) {
                   object value = field.GetValue(pair.Key);
                   field.SetValue(pair.Value, value is Object inside && map.ContainsKey(inside) ? map[inside] : value);
               }
           }
       }
       root.transform.position = source.transform.position;
       return (T)map[original];
   }

   /// <summary>
   /// The rotation argument is ignored here, whereas Unity applies it to the copy.
   /// </summary>
   public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
       T copy = Instantiate(original);
       GameObjectOf(copy).transform.position = position;
       return copy;
   }

   static GameObject GameObjectOf(Object obj) {
       return obj as GameObject ?? ((Component)obj).gameObject;
   }

   static GameObject Clone(GameObject source, Dictionary<Object, Object> map) {
       var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
       map[source] = copy;
       map[source.transform] = copy.transform;
       foreach (Component component in source.components.Skip(1)) {
           var made = (Component)Activator.CreateInstance(component.GetType());
           made.gameObject = copy;
           copy.components.Add(made);
           map[component] = made;
       }
       foreach (Transform child in source.transform.children)
           Clone(child.gameObject, map).transform.Attach(copy.transform);
       return copy;
   }

   /// <summary>
   /// Takes an object and its children out of the scene, or a component off its object.
   /// </summary>
   public static void Destroy(Object obj) {
       // Takes effect at once: the object equals null immediately and OnDestroy runs now. Unity
       // delays destruction until after the current Update loop. Removing a component here also
       // calls no OnDestroy, unlike Unity.
       if (obj is GameObject gameObject) {
           gameObject.transform.Attach(null);
           gameObject.Remove();
       }
       else {
           obj.destroyed = true;
           ((Component)obj).gameObject.components.Remove((Component)obj);
       }
   }
  }

  public class GameObject : Object {
   internal List<Component> components = new List<Component>();
   public bool activeSelf = true;

   public GameObject(string name = "GameObject") {
       this.name = name;
       AddComponent<Transform>();
       EngineLoop.objects.Add(this);
   }

   public Transform transform { get { return (Transform)components[0]; } }
   public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
   public bool active { get { return activeInHierarchy; } }

   /// <summary>
   /// Only the flag changes. Unity also calls OnEnable or OnDisable, which this stub never calls.
   /// </summary>
   public void SetActive(bool value) {
       activeSelf = value;
   }

   /// <summary>
   /// Unity calls Awake on a component added to an active object. This stub never calls Awake, and
   /// it enforces no RequireComponent.
   /// </summary>
   public T AddComponent<T>() where T : Component, new() {
       T component = new T { gameObject = this };
       components.Add(component);
       return component;
   }

   public T GetComponent<T>() {
       return components.OfType<T>().FirstOrDefault();
   }

   public static GameObject CreatePrimitive(PrimitiveType type) {
       var primitive = new GameObject(type.ToString());
       primitive.AddComponent<MeshFilter>().mesh = new Mesh();
       primitive.AddComponent<MeshRenderer>();
       primitive.AddComponent<BoxCollider>();
       return primitive;
   }

   internal void Remove() {
       destroyed = true;
       EngineLoop.objects.Remove(this);
       foreach (Component component in components) {
           component.destroyed = true;
           if (component is Behaviour behaviour)
               EngineLoop.Call(behaviour, "OnDestroy");
       }
       foreach (Transform child in transform.children)
           child.gameObject.Remove();
   }
  }

  public class Component : Object {
   public GameObject gameObject { get; internal set; }
   public Transform transform { get { return gameObject.transform; } }
   public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

   public T GetComponent<T>() {
       return gameObject.GetComponent<T>();
   }

   /// <summary>
   /// The object's own components, then those of its active children.
   /// </summary>
   public T[] GetComponentsInChildren<T>() {
       var found = gameObject.components.OfType<T>().ToList();
       foreach (Transform child in transform.children) {
           if (child.gameObject.activeSelf)
               found.AddRange(child.GetComponentsInChildren<T>());
       }
       return found.ToArray();
   }
  }

  public class Behaviour : Component {
   public bool enabled = true;
   [NonSerialized] internal bool started;
  }

  public class MonoBehaviour : Behaviour {
   public Coroutine StartCoroutine(IEnumerator routine) {
       var coroutine = new Coroutine { owner = this, routine = routine };
       coroutine.Step();
       if (!coroutine.done)
           EngineLoop.coroutines.Add(coroutine);
       return coroutine;
   }

   public void StopAllCoroutines() {
       foreach (Coroutine coroutine in EngineLoop.coroutines.Where(c => c.owner == this))
           coroutine.done = true;
   }

   public static void print(object message) {
       Console.WriteLine(message);
   }
  }

  public class Coroutine {
   internal MonoBehaviour owner;
   internal IEnumerator routine;
   internal Coroutine waitingFor;
   internal bool done;

   /// <summary>
   /// Runs the routine up to its next yield; an exception is printed and ends only this routine.
   /// </summary>
   internal void Step() {
       try {
           done = !routine.MoveNext();
           // Any yielded value other than a Coroutine resumes next frame. Unity's yield
           // instructions, such as WaitForSeconds, wait their own time.
           waitingFor = done ? null : routine.Current as Coroutine;
       }
       catch (Exception e) {
           done = true;
           EngineLoop.Log(e);
       }
   }
  }

  public class Transform : Component {
   public Vector3 localPosition;
   public Vector3 localScale = Vector3.one;
   /// <summary>
   /// Rotation is kept as angles and left out of positions.
   /// </summary>
   public Vector3 eulerAngles;
   [NonSerialized] Transform parentTransform;
   [NonSerialized] internal List<Transform> children = new List<Transform>();

   /// <summary>
   /// Setting the parent keeps the world position.
   /// </summary>
   public Transform parent {
       get { return parentTransform; }
       set {
           Vector3 world = position;
           Attach(value);
           position = world;
       }
   }

   /// <summary>
   /// Only the parents' offsets add up here. Unity also applies the parents' rotation and scale to
   /// a world position.
   /// </summary>
   public Vector3 position {
       get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
       set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
   }

   public int childCount { get { return children.Count; } }
   public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { position = position, scale = localScale }; } }

   internal void Attach(Transform newParent) {
       parentTransform?.children.Remove(this);
       parentTransform = newParent;
       newParent?.children.Add(this);
   }

   public Transform GetChild(int index) {
       return children[index];
   }

   public void Translate(Vector3 translation) {
       localPosition += translation;
   }

   public void Rotate(Vector3 angles) {
       eulerAngles += angles;
   }
  }

  /// <summary>
  /// The stand-in's own entry, outside Unity's API: the scene's objects and the frame loop.
  /// </summary>
  public static class EngineLoop {
   public static List<GameObject> objects = new List<GameObject>();
   internal static List<Coroutine> coroutines = new List<Coroutine>();
   static Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

   /// <summary>
   /// Begins again from an empty scene.
   /// </summary>
   public static void Clear() {
       foreach (GameObject gameObject in objects.ToArray())
           gameObject.Remove();
       coroutines.Clear();
       Input.axes.Clear();
       Input.buttonsDown.Clear();
   }

   /// <summary>
   /// Each frame: Start once for each behaviour newly active, then FixedUpdate, Update, the
   /// waiting coroutines and LateUpdate.
   /// </summary>
   public static void Step(int frames = 1) {
       for (int frame = 0; frame < frames; frame++) {
           List<Behaviour> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.enabled).ToList();
           foreach (Behaviour behaviour in live.Where(b => !b.started).ToList()) {
               behaviour.started = true;
               Call(behaviour, "Start");
           }
           // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times per
           // frame by its fixed timestep.
           Call(live, "FixedUpdate");
           Call(live, "Update");
           foreach (Coroutine coroutine in coroutines.ToArray()) {
               if (coroutine.done || coroutine.owner.destroyed)
                   coroutine.done = true;
               else if (coroutine.waitingFor == null || coroutine.waitingFor.done)
                   coroutine.Step();
           }
           coroutines.RemoveAll(c => c.done);
           Call(live, "LateUpdate");
           Input.buttonsDown.Clear();
       }
   }

   static void Call(List<Behaviour> live, string callback) {
       foreach (Behaviour behaviour in live) {
           if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
               Call(behaviour, callback);
       }
   }

   internal static void Call(Behaviour behaviour, string callback) {
       var key = (behaviour.GetType(), callback);
       if (!callbacks.TryGetValue(key, out MethodInfo method))
           callbacks[key] = method = key.Item1.GetMethod(callback, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
       try {
           method?.Invoke(behaviour, null);
       }
       catch (TargetInvocationException e) {
           Log(e.InnerException);
       }
   }

   internal static void Log(Exception e) {
       MonoBehaviour.print(e.GetType().Name + ": " + e.Message);
   }
  }
