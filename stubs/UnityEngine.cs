// Stand-in for the Unity engine (4.6-era API): only the members that the game's scripts and the
// example call. Engine.cs runs its frames; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Component component = original as Component;
			if (component != null)
			{
				GameObject copy = component.gameObject.Clone(component.gameObject.name + "(Clone)", position);
				return copy.components[component.gameObject.components.IndexOf(component)];
			}
			GameObject prefab = (GameObject)original;
			return prefab.Clone(prefab.name + "(Clone)", position);
		}

		// Takes effect at the end of the frame, or that many seconds later.
		public static void Destroy(Object obj, float seconds = 0.0f)
		{
			Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Engine.time + seconds));
		}

		// There is one scene and it is never unloaded, so every object already stays.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

		public static GameObject Find(string name) => Engine.scene.Find(found => found.name == name);

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.scene.Find(found => found.tag == tag);

		/// <summary>
		/// No Awake or OnEnable runs when a script is added here, unlike Unity, which calls them at
		/// once; Start waits for the next Engine.Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (found == null)
				{
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		internal GameObject Clone(string copyName, Vector3 position)
		{
			GameObject copy = new GameObject(copyName) { tag = tag };
			copy.transform.position = position;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components)
			{
				copy.components.Add(component.CopyTo(copy));
			}
			foreach (Transform child in transform.children)
			{
				GameObject childCopy = child.gameObject.Clone(child.gameObject.name, position + child.position - transform.position);
				childCopy.transform.SetParent(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Camera camera => GetComponent<Camera>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

		// Copies the field values, as the engine does for a prefab's components.
		internal Component CopyTo(GameObject owner)
		{
			// The copy is shallow: a field that refers to the prefab's own objects still refers to
			// them, unlike Unity, which points such fields at the copy's.
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			MonoBehaviour script = copy as MonoBehaviour;
			if (script != null)
			{
				script.started = false;
				script.coroutines = new List<IEnumerator>();
			}
			return copy;
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// One world position with no local space: moving a parent does not move its children here,
		/// unlike Unity.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
		internal Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// A null parent throws here, unlike Unity, which detaches the transform.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent.children.Add(this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<IEnumerator> coroutines = new List<IEnumerator>();

		// Runs to the first yield now; Engine.Frame resumes it once a frame.
		public void StartCoroutine(IEnumerator routine)
		{
			// What the routine yields is never read: it resumes once each frame, so WaitForSeconds
			// does not wait here as it does in Unity.
			if (routine.MoveNext())
			{
				coroutines.Add(routine);
			}
		}

		public void StopAllCoroutines() => coroutines.Clear();

		internal void RunCoroutines()
		{
			foreach (IEnumerator routine in coroutines.ToArray())
			{
				if (coroutines.Contains(routine) && !routine.MoveNext())
				{
					coroutines.Remove(routine);
				}
			}
		}
	}

	public class Camera : Component
	{
		public float orthographicSize = 5.0f;
		public int pixelWidth;
		public int pixelHeight;
		public Color backgroundColor;

		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		public float aspect => (float)pixelWidth / pixelHeight;

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 eye = transform.position;
			return new Vector3((world.x - eye.x) / (2.0f * orthographicSize * aspect) + 0.5f, (world.y - eye.y) / (2.0f * orthographicSize) + 0.5f, world.z - eye.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 viewport = WorldToViewportPoint(world);
			return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (screen.x / pixelWidth - 0.5f) * 2.0f * orthographicSize * aspect, eye.y + (screen.y / pixelHeight - 0.5f) * 2.0f * orthographicSize, eye.z + screen.z);
		}
	}

	public class Canvas : Component
	{
		public float scaleFactor = 1.0f;
	}

	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Material : Object
	{
		public Color color = new Color(1.0f, 1.0f, 1.0f);
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
		}

		// Normals, bounds and vertex order are only drawing data, which nothing here draws.
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}

		public void Optimize()
		{
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true once set here, unlike Unity, where it turns false when a
		/// non-looping system finishes.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true once set here, unlike Unity, where it turns false when the clip
		/// ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public abstract class Collider2D : Component
	{
		public bool isTrigger;

		// The point of this collider nearest to the given world point.
		internal abstract Vector2 Nearest(Vector2 point);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		public bool OverlapPoint(Vector2 point) => (point - (Vector2)transform.position).magnitude <= radius;

		internal override Vector2 Nearest(Vector2 point)
		{
			Vector2 centre = transform.position;
			float distance = (point - centre).magnitude;
			return distance <= radius ? point : centre + (point - centre) * (radius / distance);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center;
		public Vector2 size = new Vector2(1.0f, 1.0f);

		internal override Vector2 Nearest(Vector2 point)
		{
			Vector2 middle = (Vector2)transform.position + center;
			return new Vector2(Mathf.Clamp(point.x, middle.x - size.x / 2, middle.x + size.x / 2), Mathf.Clamp(point.y, middle.y - size.y / 2, middle.y + size.y / 2));
		}
	}

	public class Collision2D
	{
		public readonly Collider2D collider;

		internal Collision2D(Collider2D other)
		{
			collider = other;
		}

		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	// No motion is simulated: the forces are only summed.
	public class Rigidbody2D : Component
	{
		public Vector2 addedForce;

		public void AddForce(Vector2 force) => addedForce = addedForce + force;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public void Normalize()
		{
			float length = magnitude;
			this = length > 0.0f ? this * (1.0f / length) : new Vector2(0.0f, 0.0f);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0.0f);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion();
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		public static float value => (float)generator.NextDouble();

		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		// Set by whoever plays the engine's part: true runs the scripts' mouse path, false their touch path.
		public static bool isEditor;
	}

	public static class Resources
	{
		// The game's art is not shipped: each asset is a blank placeholder named by its path.
		public static T Load<T>(string path) where T : Object, new() => new T { name = path };
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool button;
		internal static bool lastButton;

		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get; internal set; } = new Touch[0];

		/// <summary>
		/// Only button 0 is ever pressed here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int index) => index == 0 && button;

		public static bool GetMouseButtonDown(int index) => index == 0 && button && !lastButton;

		public static bool GetMouseButtonUp(int index) => index == 0 && !button && lastButton;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();

		// No UI element lies over the circles in this stand-in.
		public bool IsPointerOverGameObject() => false;
	}
}
