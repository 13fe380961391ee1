// The start: does the host's part of the engine stand-in. It registers the scene stand-ins, loads
// scene 0 (whose GameMaster creates Main), runs frames, takes one typed command a line on standard
// input and prints what a player would see or hear change.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Scenes.Game.Register();
		Host.Report = what => Console.WriteLine("  " + what);
		float fade = 0;
		bool fading = false;
		Host.AfterFrame = () =>
		{
			Transform damping = Camera.main != null ? Camera.main.transform.Find("Damping") : null;
			float alpha = damping != null ? damping.renderer.material.color.a : 0;
			if (alpha != fade && (alpha < fade) != fading)
			{
				fading = alpha < fade;
				Console.WriteLine(fading ? "  screen fades in" : "  screen fades out");
			}
			fade = alpha;
		};
		Host.Start(0);
		Console.WriteLine("commands: click PATH | tap X Y | key NAME | wait SECONDS | texts | buttons | quit");
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			string[] p = line.Trim().Split(new[] { ' ' }, 2);
			Console.WriteLine("> " + line.Trim());
			switch (p[0])
			{
				case "click":
					if (p.Length < 2 || !Host.Click(GameObject.Find(p[1])))
						Console.WriteLine("  nothing to click at " + (p.Length < 2 ? "" : p[1]));
					break;
				case "tap":
					string[] xy = p[1].Split(' ');
					Host.Tap(new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0));
					break;
				case "key":
					Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true));
					break;
				case "wait":
					Host.Run(float.Parse(p[1], CultureInfo.InvariantCulture));
					break;
				case "texts":
					foreach (TextMesh t in UnityEngine.Object.FindSceneObjectsOfType(typeof(TextMesh)).Cast<TextMesh>())
						if (t.renderer == null || t.renderer.enabled)
							Console.WriteLine("  " + PathOf(t.transform) + ": " + t.text.Replace("\n", " / "));
					break;
				case "buttons":
					foreach (Button b in UnityEngine.Object.FindSceneObjectsOfType(typeof(Button)).Cast<Button>())
						Console.WriteLine("  " + PathOf(b.transform) + " -> " + b.Method);
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("  unknown command");
					break;
			}
		}
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
