using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test ends with no script exception reported.</summary>
public abstract class GameTest : System.IDisposable
{
	public void Dispose() { Play.NoErrors(); }
}

/// <summary>Drives the game as a player would, through the engine stand-in's frame loop.</summary>
static class Play
{
	/// <summary>A fresh engine with the scenes registered; prefs may be set before Start.</summary>
	public static void Fresh(string culture = "en-US")
	{
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		Scenes.Game.Register();
	}

	/// <summary>Boots from scene 0 and waits for the main menu.</summary>
	public static Main ToMenu()
	{
		Host.Start(0);
		Host.Run(3.2f);
		Assert.Equal(1, Application.loadedLevel);
		return Main;
	}

	public static Main Main { get { return GameObject.Find("Main").GetComponent<Main>(); } }

	public static void Click(string path)
	{
		Assert.True(Host.Click(GameObject.Find(path)), "cannot click " + path);
	}

	public static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }

	public static int Count<T>() where T : Component { return Object.FindSceneObjectsOfType(typeof(T)).Length; }

	public static void NoErrors() { Assert.Empty(Host.Errors.Select(e => e.ToString())); }
}

static class Respite
{
	/// <summary>Boots with tips off (unless asked) and the given prefs, then loads the respite from the menu.</summary>
	public static Main Arrive(bool tips = false, params (string key, int value)[] prefs)
	{
		Play.Fresh();
		PlayerPrefs.SetInt("ShowTips", tips ? 1 : 0);
		foreach ((string key, int value) in prefs)
			PlayerPrefs.SetInt(key, value);
		Main main = Play.ToMenu();
		Play.Click("MainMenu/Buttons/Play");
		Play.Click("MainMenu/ButtonsPlay/PlayAdventure");
		Host.Run(0.8f);
		Assert.Equal(2, Application.loadedLevel);
		return main;
	}

	/// <summary>Clicks a shop button and lets the window start.</summary>
	public static void Open(string shop)
	{
		Play.Click("RespiteMenu/Buttons/" + shop);
		Host.Step();
	}

	public static Vector2 Uv(string path) { return GameObject.Find(path).GetComponent<MeshFilter>().mesh.uv[0]; }
}
