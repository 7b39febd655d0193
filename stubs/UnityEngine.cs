// Stand-in for the Unity engine: the members the scripts call, and the frame step (Engine) that the
// host drives in place of the player loop. Nothing is rendered or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type) =>
			Engine.components.FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);

		/// <summary>
		/// Does nothing in this stub. Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static GameObject Instantiate(GameObject original)
		{
			// Children are not cloned, the name gets no "(Clone)" and clones get no Awake in this
			// stub, unlike Unity, which copies the hierarchy and wakes active clones.
			var clone = new GameObject(original.name);
			// The first component is the Transform, which the clone has of its own.
			foreach (var component in original.components.Skip(1))
			{
				clone.Attach((Component)component.MemberwiseClone());
			}
			clone.SetActive(original.activeSelf);
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			// Awake is sent even when the object is inactive in this stub, unlike Unity, which
			// waits until the object is activated.
			Attach(component);
			(component as MonoBehaviour)?.Send("Awake");
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			Engine.components.Add(component);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		List<Transform> children = new List<Transform>();

		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent { get; private set; }
		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform value)
		{
			parent?.children.Remove(this);
			parent = value;
			value?.children.Add(this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public void StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { routine = routine };
			if (coroutine.Step())
			{
				coroutines.Add(coroutine);
			}
		}

		public void StopAllCoroutines() => coroutines.Clear();

		// A script's exception is logged and the frame goes on, as in Unity.
		internal void Send(string method, params object[] args)
		{
			try
			{
				GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}
	}

	class Coroutine
	{
		internal IEnumerator routine;
		internal float resumeAt;

		internal bool Step()
		{
			try
			{
				if (!routine.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.GetType().Name + ": " + e.Message);
				return false;
			}
			// A wait counts from this yield; anything else resumes on the next frame.
			resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			return true;
		}
	}

	/// <summary>
	/// The player loop: the host sets input, then steps frames and sends application events.
	/// </summary>
	public static class Engine
	{
		internal static List<Component> components = new List<Component>();

		public static void Reset()
		{
			components.Clear();
			Time.time = 0;
			PlayerPrefs.prefs = null;
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var behaviour in Active().Where(b => !b.started))
			{
				behaviour.started = true;
				behaviour.Send("Start");
			}
			foreach (var behaviour in Active().Where(b => b.started))
			{
				behaviour.Send("Update");
			}
			// Coroutines of an inactive object only wait in this stub and go on once it is active
			// again, unlike Unity, which stops them on deactivation.
			foreach (var behaviour in Active())
			{
				foreach (var coroutine in behaviour.coroutines.ToArray())
				{
					// Stopped by a script earlier in this frame, or not due yet.
					if (!behaviour.coroutines.Contains(coroutine) || Time.time + 0.0001f < coroutine.resumeAt)
					{
						continue;
					}
					if (!coroutine.Step())
					{
						behaviour.coroutines.Remove(coroutine);
					}
				}
			}
		}

		public static void Send(string method, params object[] args)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				behaviour.Send(method, args);
			}
		}

		static MonoBehaviour[] Active() => components.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToArray();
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
	}

	public class BoxCollider2D : Component
	{
		public Vector2 size;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public bool mute;

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute)
			{
				Debug.Log("sound " + clip.name);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class SerializeField : Attribute { }

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool isMobilePlatform;
	}

	public static class Resources
	{
		public static T[] FindObjectsOfTypeAll<T>() => Engine.components.OfType<T>().ToArray();

		// Assets are the files of Resources/<path> beside the program, named after the file.
		public static T[] LoadAll<T>(string path) where T : Object, new() =>
			Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path)).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	/// <summary>
	/// Ints kept in a file beside the program (path), read on first use and written on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		internal static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs => prefs ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetInt(string key, int value) => Prefs[key] = value;

		public static void Save() => File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Text : Component
	{
		public string text;
	}

	public class Dropdown : Component
	{
		public int value;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action listeners;

		public void AddListener(Action call) => listeners += call;

		public void Invoke() => listeners?.Invoke();
	}
}
