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
		UnityEngine.Random.seed = 7;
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

	/// <summary>Clicks the first object of that name that is not hidden behind another.</summary>
	public static bool ClickAny(string name)
	{
		return Object.FindSceneObjectsOfType(typeof(Transform)).Cast<Transform>().Any(t => t.name == name && Host.Click(t.gameObject));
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

static class Day
{
	/// <summary>From the respite, with spell 0 in slot 0, StartAdventure into the day's level.</summary>
	public static Level Enter(int day, bool tips = false, params (string key, int value)[] prefs)
	{
		Main main = Respite.Arrive(tips, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(prefs, new[] { ("SpellInSlotNow0", 0), ("CurAdventureLevel", day) })));
		if (tips)
			main.CloseTips();
		Respite.Open("StartAdventure");
		Host.Run(0.8f);
		return GameObject.Find("Monsters").GetComponent<Level>();
	}

	public static Enemy[] Spawned(Level level)
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(level.CurrentMonster, m => m.GetComponent<Enemy>()));
	}

	/// <summary>Kills each spawned monster once it is past x 38, where a death counts.</summary>
	public static void KillAll(Level level)
	{
		while (System.Linq.Enumerable.Any(level.CurrentMonster, m => m != null && !m.GetComponent<Enemy>().IsDead))
		{
			foreach (Enemy e in Spawned(level))
				if (e != null && e.transform.position.x > 38)
					e.TakeDamage(100000);
			Host.Step();
		}
	}
}

static class Battle
{
	/// <summary>Day 3 with the given spells learned and slotted in order, and three monsters out.</summary>
	public static Level Start(int[] spells, params (string key, int value)[] prefs)
	{
		var all = new System.Collections.Generic.List<(string, int)>(prefs);
		for (int i = 0; i < spells.Length; i++)
		{
			all.Add(("SpellAvilable" + spells[i], 1));
			all.Add(("SpellLearned" + spells[i], 1));
			all.Add(("SpellInSlotNow" + spells[i], i));
		}
		if (System.Array.IndexOf(spells, 0) < 0)
			all.Add(("SpellInSlotNow0", -1));
		Main main = Respite.Arrive(false, all.ToArray());
		main.StartButtonFunc("StartAdventure");
		Host.Run(0.8f);
		Level level = GameObject.Find("Monsters").GetComponent<Level>();
		Host.Run(7.5f);
		return level;
	}

	public static Player Player { get { return GameObject.Find("Player").GetComponent<Player>(); } }

	public static void Select(int slot) { Play.Click("MagicSlots(Clone)/Slot" + slot); }

	/// <summary>Taps a world point through GameCamera (the ground there, or what stands on it).</summary>
	public static void TapWorld(Vector3 p)
	{
		Host.Tap(GameObject.Find("GameCamera").GetComponent<Camera>().WorldToScreenPoint(p));
	}

	/// <summary>Stops the monsters and puts them where a test wants them.</summary>
	public static Enemy[] Place(Level level, params float[] xs)
	{
		Enemy[] e = Day.Spawned(level);
		for (int i = 0; i < xs.Length; i++)
		{
			e[i].transform.position = new Vector3(xs[i], -5, Scenes.Prefabs.Lanes[i]);
			e[i].Speed = 0;
			e[i].MaxSpeed = 0;
		}
		return e;
	}
}
