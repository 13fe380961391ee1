// Stand-in for the Unity engine (not Unity's code): time, input, prefs, resources, physics queries,
// the application, and Host, the small host side that Unity itself would be (scene list, frame loop,
// input of the next frame, what a player would see or hear change).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static double Now;
		public static int frameCount;
		public static float deltaTime;
		public static float timeScale = 1;

		/// <summary>Scaled game time, as deltaTime is.</summary>
		public static float time { get { return (float)Now; } }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>();
		internal static bool Pressed, Released, Holding;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static bool GetKey(KeyCode key) { return Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && Holding; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Released; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		public static Object Load(string path) { Object o; return Assets.TryGetValue(path, out o) ? o : null; }
	}

	public static class Application
	{
		internal static int PendingLevel = -1;
		public static int loadedLevel;
		public static bool isEditor { get { return false; } }

		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
		}

		/// <summary>Happens at the end of the frame.</summary>
		public static void LoadLevel(int index) { PendingLevel = index; }

		public static void OpenURL(string url)
		{
			Host.Urls.Add(url);
			Host.Say("opens " + url);
		}

		/// <summary>Sends OnApplicationQuit and ends the host's loop.</summary>
		public static void Quit()
		{
			Host.Quit = true;
			foreach (MonoBehaviour b in Host.Behaviours())
				Host.Send(b, "OnApplicationQuit");
			Host.Say("quits");
		}
	}

	public static class Physics
	{
		/// <summary>Layer 2 (Ignore Raycast) is left out, as Unity's default mask does.</summary>
		static IEnumerable<Collider> Colliders(bool raycast = true)
		{
			foreach (GameObject go in Host.Live())
				if (go.active && (go.layer != 2 || !raycast))
					foreach (Collider c in go.Components.OfType<Collider>())
						if (c.enabled)
							yield return c;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				float t = c.Cast(ray);
				if (t >= 0)
					hits.Add(new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			RaycastHit[] hits = RaycastAll(ray);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

		/// <summary>Pairs that start or stop overlapping, one of them a trigger, are told so on both sides.</summary>
		internal static void Triggers()
		{
			List<Collider> all = Colliders(false).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && !Related(all[i].transform, all[j].transform) && all[i].Overlaps(all[j]))
						now.Add(Tuple.Create(all[i], all[j]));
			foreach (Tuple<Collider, Collider> p in now.Where(p => !_touching.Contains(p)).ToList())
				Tell(p, "OnTriggerEnter");
			foreach (Tuple<Collider, Collider> p in _touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
				Tell(p, "OnTriggerExit");
			_touching = now;
		}

		/// <summary>Colliders of one object and its children are one body: they do not touch each other.</summary>
		static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent)
				if (t == b)
					return true;
			for (Transform t = b; t != null; t = t.parent)
				if (t == a)
					return true;
			return false;
		}

		static void Tell(Tuple<Collider, Collider> pair, string message)
		{
			foreach (MonoBehaviour b in pair.Item1.gameObject.Components.OfType<MonoBehaviour>().ToList())
				Host.Send(b, message, pair.Item2);
			foreach (MonoBehaviour b in pair.Item2.gameObject.Components.OfType<MonoBehaviour>().ToList())
				Host.Send(b, message, pair.Item1);
		}

		internal static void Reset() { _touching.Clear(); }
	}

	/// <summary>
	/// The host's side, not Unity's API: reset, scene builders and Resources, the frame loop, the input
	/// of the next frame, and a report of what a player would see or hear change.
	/// </summary>
	public static class Host
	{
		/// <summary>Seconds of real time a frame; game time is this times Time.timeScale.</summary>
		public const float FrameTime = 0.01f;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Object> PendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static bool Building, BuildingAssets;
		static readonly Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
		static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();

		public static readonly List<string> Urls = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool Quit;
		/// <summary>Told each change a player would see or hear, and each script exception.</summary>
		public static Action<string> Report;
		/// <summary>Called after each frame, for a host that watches state.</summary>
		public static Action AfterFrame;

		public static void Reset()
		{
			Objects.Clear();
			PendingDestroy.Clear();
			Coroutines.Clear();
			_scenes.Clear();
			Resources.Assets.Clear();
			PlayerPrefs.DeleteAll();
			Physics.Reset();
			Urls.Clear();
			Errors.Clear();
			Quit = false;
			Report = null;
			AfterFrame = null;
			Time.Now = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			Application.loadedLevel = 0;
			Application.PendingLevel = -1;
			EndFrame();
		}

		public static void Scene(int level, Action build) { _scenes[level] = build; }

		/// <summary>Builds a prefab or another asset: its objects are not in the scene.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			BuildingAssets = true;
			try { return build(); }
			finally { BuildingAssets = false; }
		}

		public static void Resource(string path, Object asset) { Resources.Assets[path] = asset; }

		/// <summary>Loads the first scene, as the player's start does (no OnLevelWasLoaded).</summary>
		public static void Start(int level) { Load(level, false); }

		internal static List<GameObject> Live() { return Objects.Where(o => !o.Destroyed).ToList(); }

		internal static List<MonoBehaviour> Behaviours()
		{
			return Live().Where(o => o.active).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
		}

		public static void Say(string what)
		{
			if (Report != null)
				Report(what);
		}

		internal static void Fail(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Errors.Add(e);
			Say("script exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		}

		internal static MethodInfo Message(Type type, string name, int arguments)
		{
			string key = type.FullName + "." + name + "/" + arguments;
			MethodInfo m;
			if (_messages.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arguments);
			return _messages[key] = m;
		}

		/// <summary>Calls a message by name, private or public; an exception is reported and the frame goes on.</summary>
		internal static void Send(MonoBehaviour target, string name, params object[] args)
		{
			MethodInfo m = Message(target.GetType(), name, args.Length);
			if (m == null || target.Destroyed)
				return;
			try
			{
				m.Invoke(target, args);
			}
			catch (Exception e)
			{
				Fail(e);
			}
		}

		/// <summary>Awake then OnEnable the first time; OnEnable alone later.</summary>
		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			if (!b.Awoken)
			{
				b.Awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && b.gameObject.active)
				Send(b, "OnEnable");
		}

		internal static void Activate(GameObject go) { Activate(go, false); }

		static void Activate(GameObject go, bool fresh)
		{
			if (!go.active || go.Destroyed)
				return;
			foreach (Component c in go.Components.ToList())
				if (!fresh || c is MonoBehaviour && !((MonoBehaviour)c).Awoken)
					Wake(c);
			if (fresh)
				foreach (Transform child in go.transform.Children.ToList())
					Activate(child.gameObject, true);
		}

		internal static void ActivateNew(GameObject go) { Activate(go, true); }

		static void Load(int level, bool notify)
		{
			if (!_scenes.ContainsKey(level))
			{
				Say("scene " + level + " is not in this build");
				return;
			}
			foreach (GameObject go in Live())
				if (go.transform.parent == null && !go.KeepOnLoad)
					Remove(go);
			Application.loadedLevel = level;
			int before = Objects.Count;
			Building = true;
			try { _scenes[level](); }
			finally { Building = false; }
			Say("scene " + level + " loaded");
			foreach (GameObject go in Objects.Skip(before).Where(o => o.transform.parent == null).ToList())
				ActivateNew(go);
			if (notify)
				foreach (MonoBehaviour b in Behaviours())
					Send(b, "OnLevelWasLoaded", level);
		}

		static void Remove(GameObject go)
		{
			go.Destroyed = true;
			foreach (Component c in go.Components)
				c.Destroyed = true;
			foreach (Transform child in go.transform.Children.ToList())
				Remove(child.gameObject);
			if (go.transform.parent != null && !go.transform.parent.Destroyed)
				go.transform.parent.Children.Remove(go.transform);
			Objects.Remove(go);
		}

		/// <summary>One frame: Start, triggers, Update, coroutines, end-of-frame destroys, a pending level load.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.Now += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				if (b.Awoken && !b.Started && b.enabled && !b.Destroyed)
				{
					b.Started = true;
					Send(b, "Start");
				}
			Physics.Triggers();
			foreach (MonoBehaviour b in Behaviours())
				if (b.Started && b.enabled && b.gameObject.active)
					Send(b, "Update");
			foreach (Coroutine co in Coroutines.ToList())
				if (!co.Dead && co.Ready)
					co.Advance();
			Coroutines.RemoveAll(c => c.Dead);
			while (PendingDestroy.Count > 0)
			{
				List<Object> doomed = PendingDestroy.ToList();
				PendingDestroy.Clear();
				foreach (Object o in doomed)
				{
					if (o is GameObject && !o.Destroyed)
					{
						if (((GameObject)o).transform.parent == null && o.name.EndsWith("(Clone)"))
							Say("removes " + o.name);
						Remove((GameObject)o);
					}
					else if (o is Component && !o.Destroyed)
					{
						o.Destroyed = true;
						((Component)o).gameObject.Components.Remove((Component)o);
					}
				}
			}
			if (Application.PendingLevel >= 0)
			{
				int level = Application.PendingLevel;
				Application.PendingLevel = -1;
				Load(level, true);
			}
			EndFrame();
			if (AfterFrame != null)
				AfterFrame();
		}

		static void EndFrame()
		{
			Input.Down.Clear();
			Input.Held.Clear();
			Input.Pressed = Input.Released = Input.Holding = false;
			Input.touches = new Touch[0];
		}

		/// <summary>Runs frames for the given seconds of real time, or until the application quits.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime) && !Quit; i++)
				Step();
		}

		/// <summary>A key pressed for one frame.</summary>
		public static void Key(KeyCode key)
		{
			Input.Down.Add(key);
			Input.Held.Add(key);
			Step();
		}

		/// <summary>A tap at a screen point: one frame pressed (mouse button 0 and a touch), one released.</summary>
		public static void Tap(Vector3 screen)
		{
			Input.mousePosition = screen;
			Input.Pressed = Input.Holding = true;
			Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = screen } };
			Step();
			Input.Released = true;
			Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = screen } };
			Step();
		}

		/// <summary>Taps the object through the camera that shows it (the main camera first).</summary>
		public static bool Click(GameObject target)
		{
			Collider collider = target != null ? target.GetComponent<Collider>() : null;
			if (collider == null)
				return false;
			List<Camera> cameras = Live().Where(o => o.active).Select(o => o.GetComponent<Camera>()).Where(c => c != null).ToList();
			foreach (Camera cam in cameras.OrderBy(c => c == Camera.main ? 0 : 1))
			{
				Vector3 screen = cam.WorldToScreenPoint(collider.WorldCenter);
				RaycastHit hit;
				if (screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height
					&& Physics.Raycast(cam.ScreenPointToRay(screen), out hit) && hit.collider == collider)
				{
					Tap(new Vector3(screen.x, screen.y, 0));
					return true;
				}
			}
			return false;
		}
	}
}
