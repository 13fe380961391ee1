// Stand-in for the Unity engine (not Unity's code): the built-in components the scripts use, as plain
// state that the host and the tests can read back (what played, what is shown). No rendering, no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera over a screen of Screen.width by Screen.height pixels.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Live())
					if (go.active && go.tag == "MainCamera" && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				return null;
			}
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 origin = transform.position
				+ r * Vector3.right * ((position.x / Screen.width - 0.5f) * 2 * HalfWidth)
				+ r * Vector3.up * ((position.y / Screen.height - 0.5f) * 2 * orthographicSize);
			return new Ray(origin, r * Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((d.x / HalfWidth / 2 + 0.5f) * Screen.width, (d.y / orthographicSize / 2 + 0.5f) * Screen.height, d.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed and settable, unlike Unity's read-only Screen.width and
		/// Screen.height, which report the actual screen.
		/// </summary>
		public static int width = 800;
		public static int height = 480;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		/// <summary>Distance along the ray to the shape, or -1 when it misses.</summary>
		internal abstract float Cast(Ray ray);
		internal abstract bool Overlaps(Collider other);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		internal override float Cast(Ray ray)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - WorldRadius * WorldRadius, disc = b * b - c;
			if (disc < 0)
				return -1;
			float t = -b - (float)Math.Sqrt(disc);
			// A ray that starts inside the sphere still hits it here, on its far side, whereas
			// Unity's raycasts skip colliders that contain the ray's origin.
			if (t < 0)
				t = -b + (float)Math.Sqrt(disc);
			return t;
		}

		internal override bool Overlaps(Collider other)
		{
			SphereCollider s = other as SphereCollider;
			if (s != null)
				return Vector3.Distance(WorldCenter, s.WorldCenter) <= WorldRadius + s.WorldRadius;
			return ((BoxCollider)other).Distance(WorldCenter) <= WorldRadius;
		}
	}

	/// <summary>Taken as a sphere of its radius: the scripts only use it as an aura's trigger.</summary>
	public sealed class CapsuleCollider : SphereCollider { }

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal float Distance(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center, h = size / 2;
			Vector3 q = new Vector3(Math.Max(-h.x, Math.Min(h.x, l.x)), Math.Max(-h.y, Math.Min(h.y, l.y)), Math.Max(-h.z, Math.Min(h.z, l.z)));
			return Vector3.Distance(transform.TransformPoint(q + center), p);
		}

		internal override float Cast(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 s = transform.lossyScale, d = Quaternion.Inverse(transform.rotation) * ray.direction;
			if (s.x == 0 || s.y == 0 || s.z == 0)
				return -1;
			d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (Math.Abs(os[i]) > hs[i])
						return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0)
				return -1;
			return near >= 0 ? near : far;
		}

		internal override bool Overlaps(Collider other)
		{
			// Two boxes never overlap in this stub, so box-to-box triggers never fire, unlike
			// Unity.
			return other is SphereCollider && other.Overlaps(this);
		}
	}

	public sealed class AnimationState
	{
		public string name;
		public float length = 1;
		public int layer;
		public float speed = 1;
		public float time;
	}

	/// <summary>Clips are named states with a length; isPlaying holds until the played clip's length has passed.</summary>
	public sealed class Animation : Behaviour
	{
		public List<AnimationState> States = new List<AnimationState>();
		[NonSerialized] public string Playing;
		[NonSerialized] double _started;

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public bool isPlaying
		{
			get { return Playing != null && Time.Now - _started < this[Playing].length / Math.Max(Math.Abs(this[Playing].speed), 0.01f); }
		}

		public bool Play() { return States.Count > 0 && Play(States[0].name); }

		public bool Play(string animation)
		{
			bool again = Playing == animation && isPlaying;
			if (!Start(animation))
				return false;
			if (!again)
				Host.Say(gameObject.name + " plays " + animation);
			return true;
		}

		bool Start(string animation)
		{
			if (this[animation] == null)
				return false;
			Playing = animation;
			_started = Time.Now;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		/// <summary>
		/// fadeLength is ignored and the clip switches at once with no blending, unlike Unity's
		/// CrossFade.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			if (Playing != animation || !isPlaying)
				Start(animation);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			// With CompleteOthers and a clip already playing, nothing is queued here and the clip
			// never starts, whereas Unity plays it once the others finish.
			if (queue == QueueMode.PlayNow || !isPlaying)
				Start(animation);
			return this[animation];
		}

		public void Stop() { Playing = null; }
	}

	public sealed class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>Records what it plays: the clip, and every one-shot in OneShots.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		[NonSerialized] public List<AudioClip> OneShots = new List<AudioClip>();
		[NonSerialized] bool _playing;
		[NonSerialized] double _started;

		public bool isPlaying { get { return _playing && clip != null && (loop || Time.Now - _started < clip.length); } }

		public void Play()
		{
			_playing = true;
			_started = Time.Now;
			Host.Say(gameObject.name + " plays " + (clip != null ? clip.name : "nothing"));
		}

		public void Stop() { _playing = false; }

		public void PlayOneShot(AudioClip clip)
		{
			OneShots.Add(clip);
			Host.Say(gameObject.name + " plays " + (clip != null ? clip.name : "nothing"));
		}
	}

	public sealed class Material
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public sealed class SkinnedMeshRenderer : Renderer { }

	public sealed class TrailRenderer : Renderer
	{
		public float startWidth;
	}

	public sealed class LineRenderer : Renderer
	{
		public Vector3[] Positions = new Vector3[2];
		public float Width;

		public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
		/// <summary>
		/// The end width is dropped and only the start width is kept, whereas Unity's SetWidth sets
		/// both.
		/// </summary>
		public void SetWidth(float start, float end) { Width = start; }
	}

	/// <summary>Four corners: the atlas cell (uv) and the tint (colors), copied in and out as Unity does.</summary>
	public sealed class Mesh
	{
		Vector2[] _uv = new Vector2[4];
		Color[] _colors = new Color[4];

		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float startLifetime, startSpeed, startSize;
		[NonSerialized] public bool IsPlaying;
		[NonSerialized] public int Emitted;

		public void Play() { IsPlaying = true; }
		public void Stop() { IsPlaying = false; }
		public void Emit(int count) { Emitted += count; }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness;
	}
}
