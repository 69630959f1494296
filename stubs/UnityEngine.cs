// Stand-in for the Unity engine: only the members that the scripts, play/ and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o)
		{
			return o != null && !o.destroyed;
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			var map = new Dictionary<Object, Object> ();
			var copy = Copy (original as GameObject, null, map);
			// References into the copied hierarchy point at the copies; others are kept.
			foreach (var c in map.Values)
				for (var t = c.GetType (); t != null; t = t.BaseType)
					foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (c) is Object o && map.ContainsKey (o))
							f.SetValue (c, map [o]);
			copy.name += "(Clone)";
			return copy as T;
		}

		static GameObject Copy (GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var c = new GameObject (g.name) { tag = g.tag, activeSelf = g.activeSelf };
			map [g] = c;
			map [g.transform] = c.transform;
			c.transform.SetParent (parent);
			c.transform.local = g.transform.local;
			c.transform.localScale = g.transform.localScale;
			foreach (var p in g.parts.Where (p => !(p is Transform))) {
				var q = (Component)p.MemberwiseClone ();
				if (q is MonoBehaviour m)
					m.started = false;
				c.parts.Add (q);
				map [p] = q;
			}
			for (int i = 0; i < g.transform.childCount; i++)
				Copy (g.transform.GetChild (i).gameObject, c.transform, map);
			return c;
		}

		/// <summary>
		/// Unlike Unity, which destroys at the end of the current frame, this marks the object,
		/// everything under it and their components as destroyed at once.
		/// </summary>
		public static void Destroy (GameObject g)
		{
			g.transform.SetParent (null);
			foreach (var o in GameObject.all.Where (o => o.Under (g)).ToList ()) {
				o.destroyed = true;
				o.parts.ForEach (p => p.destroyed = true);
				GameObject.all.Remove (o);
			}
		}

		public static void DontDestroyOnLoad (GameObject g)
		{
			g.kept = true;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => g.parts).Where (type.IsInstanceOfType).ToArray<Object> ();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> parts = new List<Component> ();
		internal bool kept;
		public Transform transform;
		public string tag;
		public bool activeSelf = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool Under (GameObject root)
		{
			return this == root || transform.parent != null && transform.parent.gameObject.Under (root);
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T> ()
		{
			return parts.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return all.Where (g => g.activeInHierarchy && g.Under (this)).SelectMany (g => g.parts.OfType<T> ()).ToArray ();
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T { gameObject = this };
			parts.Add (c);
			return c;
		}

		/// <summary>
		/// A message no behaviour handles is skipped silently, unlike Unity, which by default logs
		/// an error when nothing receives it.
		/// </summary>
		public void SendMessage (string method, object value = null)
		{
			foreach (var b in parts.OfType<MonoBehaviour> ().ToList ())
				Application.Call (b, method, value);
		}

		public static GameObject Find (string name)
		{
			return all.Find (g => g.activeInHierarchy && g.name == name);
		}

		public static GameObject FindWithTag (string tag)
		{
			return all.Find (g => g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public new string name {
			get { return gameObject.name; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		internal Vector3 local;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Transform parent;
		List<Transform> children = new List<Transform> ();

		public Vector3 position {
			get { return parent == null ? local : parent.position + local; }
			set { local = parent == null ? value : value - parent.position; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}

		/// <summary>
		/// Only a direct child's name is matched here; Unity's Transform.Find also takes a path
		/// such as "a/b".
		/// </summary>
		public Transform Find (string name)
		{
			return children.Find (c => c.name == name);
		}

		public void SetParent (Transform p)
		{
			var world = position;
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
			position = world;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke (string method, float time)
		{
			Application.After (time, () => {
				if (this)
					Application.Call (this, method);
			});
		}
	}

	public static class Time
	{
		/// <summary>
		/// This advances only when Application.Frame adds a fixed step, unlike Unity, where it
		/// follows elapsed real time.
		/// </summary>
		public static float time;
	}

	public static class Application
	{
		/// <summary>
		/// The scenes in build order, each with what builds it; the host registers them.
		/// </summary>
		public static List<(string name, Action build)> scenes = new List<(string, Action)> ();
		public static int targetFrameRate, loadedLevel;
		public static string loadedLevelName;
		static string next;
		static List<(float at, Action run)> timers = new List<(float, Action)> ();

		public static void LoadLevel (string name)
		{
			next = name;
		}

		public static void LoadLevel (int index)
		{
			next = scenes [index].name;
		}

		/// <summary>
		/// This loads on the next Frame like LoadLevel and returns nothing, unlike Unity, which
		/// loads in the background and returns an AsyncOperation.
		/// </summary>
		public static void LoadLevelAsync (string name)
		{
			next = name;
		}

		public static void Frame ()
		{
			if (next != null) {
				foreach (var g in GameObject.all.Where (g => g.transform.parent == null && !g.kept).ToList ())
					Object.Destroy (g);
				loadedLevel = scenes.FindIndex (s => s.name == next);
				loadedLevelName = next;
				next = null;
				Debug.Log ("scene " + loadedLevelName);
				scenes [loadedLevel].build ();
			}
			MonoBehaviour[] todo;
			while ((todo = Live ().Where (b => !b.started).ToArray ()).Length > 0)
				foreach (var b in todo) {
					b.started = true;
					Call (b, "Start");
				}
			foreach (var b in Live ())
				if (b)
					Call (b, "Update");
			Time.time += 1f / (targetFrameRate > 0 ? targetFrameRate : 60);
			foreach (var t in timers.Where (t => t.at <= Time.time).OrderBy (t => t.at).ToList ()) {
				timers.Remove (t);
				Run (t.run);
			}
		}

		static MonoBehaviour[] Live ()
		{
			return Object.FindObjectsOfType (typeof (MonoBehaviour)).Cast<MonoBehaviour> ().Where (b => b.enabled).ToArray ();
		}

		internal static void After (float seconds, Action run)
		{
			timers.Add ((Time.time + seconds, run));
		}

		internal static void Call (object target, string method, object value = null)
		{
			var m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				Run (() => m.Invoke (target, m.GetParameters ().Length > 0 ? new[] { value } : null));
		}

		// Like the engine, an exception in a script is logged and play goes on.
		static void Run (Action run)
		{
			try {
				run ();
			} catch (Exception e) {
				Debug.Log ("exception " + (e.InnerException ?? e).Message);
			}
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
	}

	public class Camera : Behaviour
	{
		public static Camera main {
			// With no active MainCamera this throws, while Unity's Camera.main gives null.
			get { return GameObject.FindWithTag ("MainCamera").GetComponent<Camera> (); }
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			// This returns the point unchanged, unlike Unity, which maps screen pixels through the
			// camera.
			return position;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude {
			get { return (float)Math.Sqrt (x * x + y * y + z * z); }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static bool operator == (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude < 1e-5f;
		}

		public static bool operator != (Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return o is Vector3 v && this == v;
		}

		public override int GetHashCode ()
		{
			return 0;
		}

		public override string ToString ()
		{
			// This prints full float digits, unlike Unity, which rounds each part to a few
			// decimals.
			return "(" + x + ", " + y + ", " + z + ")";
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			var d = target - current;
			var m = d.magnitude;
			return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory here, unlike Unity, which saves them between runs.
		/// </summary>
		static Dictionary<string, int> values = new Dictionary<string, int> ();

		public static int GetInt (string key)
		{
			return values.GetValueOrDefault (key);
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float end;

		public bool isPlaying {
			get { return Time.time < end; }
		}

		public void Play ()
		{
			PlayOneShot (clip);
		}

		public void PlayOneShot (AudioClip clip)
		{
			if (AudioListener.pause)
				return;
			Debug.Log ("sound " + clip.name);
			end = Time.time + clip.length;
		}
	}

	public class Sprite : Object
	{
	}

	public class Animator : Behaviour
	{
		public void SetTrigger (string name)
		{
			Debug.Log ("trigger " + name);
		}
	}

	/// <summary>
	/// A box of a set size around its object's position.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size;

		/// <summary>
		/// This tests box overlap at call time, ignoring scale and rotation, unlike Unity, which
		/// reports contacts found by the last physics step.
		/// </summary>
		public bool IsTouching (Collider2D other)
		{
			Vector3 d = transform.position - other.transform.position;
			return Math.Abs (d.x) < (size.x + other.size.x) / 2 && Math.Abs (d.y) < (size.y + other.size.y) / 2;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite, overrideSprite;
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown (PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp (PointerEventData eventData);
	}
}
