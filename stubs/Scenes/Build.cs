// Stand-in for the game's scenes and prefabs (not the game's own): helpers that lay out placeholder
// objects. GUI sits around the origin in front of the main camera; a level's world lies near x 30..60.
using UnityEngine;

namespace Scenes
{
	static class Build
	{
		public static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(this GameObject go) where T : Component, new() { return go.AddComponent<T>(); }

		public static GameObject Box(this GameObject go, float w, float h, float d = 0.2f)
		{
			go.Add<BoxCollider>().size = new Vector3(w, h, d);
			return go;
		}

		/// <summary>A tagged collider whose Button names the StartButtonFunc method.</summary>
		public static GameObject Button(string name, string method, GameObject parent, float x, float y, string eng = null, string rus = null)
		{
			GameObject go = Obj(name, parent, x, y).Box(1.6f, 0.6f);
			go.tag = "Button";
			go.Add<Button>().Method = method;
			if (eng != null)
			{
				Obj("Label", go, 0, 0);
				Language(go, eng, rus);
			}
			return go;
		}

		public static GameObject Text(string name, GameObject parent, float x, float y, string text = "")
		{
			GameObject go = Obj(name, parent, x, y);
			go.Add<TextMesh>().text = text;
			go.Add<Renderer>();
			return go;
		}

		public static SetTextLanguage Language(GameObject go, string eng, string rus)
		{
			if (go.GetComponent<TextMesh>() == null)
				go.Add<TextMesh>();
			SetTextLanguage l = go.Add<SetTextLanguage>();
			l.EngText = eng;
			l.RusText = rus;
			return l;
		}

		public static GameObject Quad(string name, GameObject parent, float x, float y)
		{
			GameObject go = Obj(name, parent, x, y);
			go.Add<MeshFilter>();
			go.Add<Renderer>();
			return go;
		}

		/// <summary>Named clips of one second, or "Name=seconds".</summary>
		public static Animation Clips(this GameObject go, params string[] clips)
		{
			Animation a = go.GetComponent<Animation>() ?? go.Add<Animation>();
			foreach (string clip in clips)
			{
				string[] p = clip.Split('=');
				a.States.Add(new AnimationState { name = p[0], length = p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1 });
			}
			return a;
		}

		/// <summary>The four corners of cell (col, row) of an 8 by 8 atlas.</summary>
		public static Vector2[] Cell(int col, int row)
		{
			float u = col * 0.125f, v = row * 0.125f;
			return new[] { new Vector2(u, v), new Vector2(u + 0.125f, v), new Vector2(u, v + 0.125f), new Vector2(u + 0.125f, v + 0.125f) };
		}

		/// <summary>Every scene's GameMaster, the main camera with its "Damping" overlay, and a backdrop collider.</summary>
		public static GameObject Common(GameObject main)
		{
			Obj("GameMaster", null, 0, 0).Add<GameMaster>().Main = main;
			GameObject cam = Obj("Main Camera", null, 0, 0, -10);
			cam.tag = "MainCamera";
			cam.Add<Camera>();
			Quad("Damping", cam, 0, 0).renderer.material.color = new Color(0, 0, 0, 0);
			Obj("Backdrop", null, 0, 0, 20).Box(60, 30);
			return cam;
		}
	}
}
