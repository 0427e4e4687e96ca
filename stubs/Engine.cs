// Stand-in for the Unity engine's player loop (no Unity API): whoever plays the engine's part
// calls Engine.Frame once a frame with the frame's input.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float Step = 1.0f / 60.0f;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static float time;
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		// Empties the scene, as loading a new one does.
		public static void Clear()
		{
			scene.Clear();
			destroys.Clear();
			contacts.Clear();
			Input.button = Input.lastButton = false;
		}

		// A prefab: an object that stays out of the scene and is only copied by Instantiate.
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			scene.Remove(prefab);
			return prefab;
		}

		// One frame in Unity's order: Start, physics, Update, coroutines, then the due destroys.
		public static void Frame(Vector3 mousePosition, bool mouseButton, params Touch[] touches)
		{
			time += Step;
			Time.deltaTime = Step;
			Input.lastButton = Input.button;
			Input.button = mouseButton;
			Input.mousePosition = mousePosition;
			Input.touches = touches;

			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour script in scripts.Where(script => !script.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			Physics();
			scripts.ForEach(script => Call(script, "Update"));
			scripts.ForEach(script => script.RunCoroutines());

			foreach (KeyValuePair<Object, float> due in destroys.Where(due => due.Value <= time + Step / 2).ToList())
			{
				destroys.Remove(due);
				Remove(due.Key);
			}
		}

		internal static List<MonoBehaviour> Scripts() => scene.SelectMany(found => found.components.OfType<MonoBehaviour>()).ToList();

		// Calls a message method, private or public, found by name, as the engine does.
		internal static void Call(object target, string message, params object[] arguments)
		{
			MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}

		static void Remove(Object target)
		{
			Component component = target as Component;
			if (component != null)
			{
				component.gameObject.components.Remove(component);
				return;
			}
			GameObject removed = (GameObject)target;
			scene.Remove(removed);
			removed.transform.parent?.children.Remove(removed.transform);
			removed.transform.children.ToList().ForEach(child => Remove(child.gameObject));
		}

		// Contacts from the colliders' positions and radii: a collision message when two solid
		// colliders start to touch, a trigger message each step while a trigger overlaps.
		static void Physics()
		{
			List<Collider2D> colliders = scene.SelectMany(found => found.components.OfType<Collider2D>()).ToList();
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in colliders)
			{
				foreach (Collider2D b in colliders.Where(b => b.gameObject != a.gameObject && Touching(a, b)))
				{
					if (a.isTrigger)
					{
						Send(a.gameObject, "OnTriggerStay2D", b);
					}
					else if (!b.isTrigger && touching.Add((a, b)) && !contacts.Contains((a, b)))
					{
						Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
					}
				}
			}
			contacts = touching;
		}

		static void Send(GameObject target, string message, object argument)
		{
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
			{
				Call(script, message, argument);
			}
		}

		static bool Touching(Collider2D a, Collider2D b)
		{
			CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
			if (circle == null)
			{
				return false;
			}
			Vector2 centre = circle.transform.position;
			Collider2D other = circle == a ? b : a;
			return (other.Nearest(centre) - centre).magnitude <= circle.radius;
		}
	}
}
