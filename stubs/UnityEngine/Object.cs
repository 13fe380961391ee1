// Stand-in for the Unity engine (not Unity's code): the object model. Objects, game objects,
// components, transforms, Instantiate with reference remapping, end-of-frame Destroy, messages sent
// by name and coroutines on scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		[NonSerialized] internal bool Destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.Destroyed, bNull = ReferenceEquals(b, null) || b.Destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		/// <summary>Takes effect at the end of the frame; a game object takes its children with it.</summary>
		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				Host.PendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.KeepOnLoad = true;
		}

		/// <summary>Returns an array of the asked element type, so callers can cast it.</summary>
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			// Only components are gathered, so asking for typeof(GameObject) gives an empty array
			// in this stub, while Unity also returns the active game objects themselves.
			List<Component> found = new List<Component>();
			foreach (GameObject go in Host.Live())
				if (go.active)
					foreach (Component c in go.Components)
						if (type.IsInstanceOfType(c))
							found.Add(c);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result[i] = found[i];
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal bool KeepOnLoad;
		/// <summary>Prefabs and other assets: never found, updated or hit.</summary>
		internal bool IsAsset;
		bool _active = true;
		readonly Transform _transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			IsAsset = Host.BuildingAssets;
			_transform = new Transform();
			Attach(_transform);
			if (!IsAsset)
				Host.Objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>Unity 3's flag: it is the object's own, its children keep theirs.</summary>
		public bool active
		{
			get { return _active; }
			set
			{
				bool was = _active;
				_active = value;
				if (value && !was && !IsAsset)
					Host.Activate(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.Children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in Components)
				if (type.IsInstanceOfType(c) && !c.Destroyed)
					return c;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (_active && !IsAsset && !Host.Building)
				Host.Wake(c);
			return c;
		}

		/// <summary>As Unity's serializer does, a script's public arrays, lists and records start empty, not null.</summary>
		internal void Attach(Component c)
		{
			c.Owner = this;
			Components.Add(c);
			if (c is MonoBehaviour)
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (f.GetValue(c) == null && !f.IsNotSerialized && f.FieldType != typeof(string) && !f.FieldType.IsSubclassOf(typeof(Object)))
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		}

		/// <summary>Finds an active object by name, or by a path such as "Root/Child/Leaf".</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.Live())
			{
				if (!go.active || go.name != parts[0])
					continue;
				if (parts.Length == 1)
					return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.active)
					return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject Owner;

		public GameObject gameObject { get { return Owner; } }
		public Transform transform { get { return Owner.transform; } }
		public override string name { get { return Owner.name; } set { Owner.name = value; } }
		public string tag { get { return Owner.tag; } set { Owner.tag = value; } }
		public Animation animation { get { return Owner.animation; } }
		public Renderer renderer { get { return Owner.renderer; } }
		public Collider collider { get { return Owner.collider; } }
		public AudioSource audio { get { return Owner.audio; } }

		public T GetComponent<T>() where T : Component { return Owner.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool Awoken, Started;

		/// <summary>Runs to the first yield at once; the rest goes on in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Host.Coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.Message(GetType(), methodName, value == null ? 0 : 1);
			return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour _owner;
		readonly IEnumerator _routine;
		int _frame;
		double _resumeAt;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
		}

		/// <summary>Dead with its object, when that object is inactive, or when it has ended.</summary>
		internal bool Dead { get { return Done || _owner == null || !_owner.gameObject.active; } }

		internal bool Ready
		{
			get { return Time.frameCount > _frame && Time.Now >= _resumeAt; }
		}

		internal void Advance()
		{
			try
			{
				if (_routine.MoveNext())
				{
					_frame = Time.frameCount;
					WaitForSeconds wait = _routine.Current as WaitForSeconds;
					_resumeAt = wait != null ? Time.Now + wait.Seconds : 0;
					return;
				}
			}
			catch (Exception e)
			{
				Host.Fail(e);
			}
			Done = true;
		}
	}

	/// <summary>Position, rotation and scale, kept local to the parent; children move and turn with it.</summary>
	public sealed class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform _parent;
		[NonSerialized] internal List<Transform> Children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent))
					return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (_parent != null)
					_parent.Children.Remove(this);
				_parent = value;
				if (value != null)
					value.Children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = (_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value).Normalized(); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}

		public int childCount { get { return Children.Count; } }
		public Transform GetChild(int index) { return Children[index]; }
		public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }

		/// <summary>Finds a descendant by a relative path, inactive ones too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.Children.Find(c => c.gameObject.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) { position += rotation * translation; }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = (localRotation * Quaternion.Euler(eulerAngles)).Normalized();
			else
				rotation = Quaternion.Euler(eulerAngles) * rotation;
		}

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
	}

	/// <summary>Instantiate: copies a game object (the scripts clone no lone component) with its children and components.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			// The original is cast to GameObject, so passing a component throws
			// InvalidCastException here, whereas Unity clones that component's whole game object
			// and returns the copied component.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			if (source.IsAsset)
				Host.Say("shows " + copy.name);
			if (!Host.Building)
				Host.ActivateNew(copy);
			return copy;
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.Components)
			{
				if (c is Transform || c.Destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.Children)
				Copy(child.gameObject, map).transform.parent = go.transform;
			return go;
		}

		/// <summary>
		/// Copies what Unity serializes: public fields (and every field of the engine's own types) that
		/// are not [NonSerialized]. References into the copied hierarchy point at their copies.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Object).Assembly) && f.DeclaringType != typeof(Transform))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			if (from is Transform)
			{
				Transform a = (Transform)from, b = (Transform)to;
				b.localPosition = a.localPosition;
				b.localRotation = a.localRotation;
				b.localScale = a.localScale;
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					c.SetValue(CopyValue(a.GetValue(i), map), i);
				return c;
			}
			if (v is IList)
			{
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					c.Add(CopyValue(e, map));
				return c;
			}
			if (t.IsSerializable || t.Assembly == typeof(Object).Assembly)
			{
				object c = Activator.CreateInstance(t, true);
				CopyFields(v, c, map);
				return c;
			}
			return v;
		}
	}
}
