/*
 * Tests the flow between scenes. Day.Enter loads an adventure day, and EnterSurvival reaches
 * survival from the respite. The tests drive Host.Run, Host.Key and Play.Click through waves,
 * wins, breaches, pause and options. They then check Application.loadedLevel, Time.timeScale,
 * level flags and saved PlayerPrefs. The scene numbers seen are 13 for day 3 and 4 for survival.
 * Scene 2 follows a finished day, an exit or a breach, and scene 1 is the menu after completion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void StartAdventureLoadsTheDayOrSurvival()
	{
		Day.Enter(3);
		Assert.Equal(13, Application.loadedLevel);
		Main main = Play.Main;
		main.StartButtonFunc("ExitGame");
		Host.Run(1);
		main.NextLevelIsSurvival = true;
		Respite.Open("StartAdventure");
		Host.Run(0.8f);
		// Setting NextLevelIsSurvival before StartAdventure sends the start to scene 4 instead of
		// a day scene, 0.8 seconds later.
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void ADaySpawnsItsWavesAndIsWonWhenAllAreDead()
	{
		Level level = Day.Enter(3, false, ("CrystalsCount", 10));
		Host.Run(0.1f);
		Enemy first = Day.Spawned(level).Single();
		Assert.InRange(first.transform.position.x, 30, 31);
		Assert.Equal(5, first.transform.position.z);
		Host.Run(6);
		// The second spawn's MaxHp is expected to match the Hp of entry 1 in Main's Monsters
		// table.
		Assert.Equal(Play.Main.Monsters[1].Hp, Day.Spawned(level)[1].MaxHp);
		Enemy grown = Day.Spawned(level)[2];
		Assert.InRange(grown.transform.position.x, 40, 47);
		// This third enemy emerges rooted between x 40 and 47; 1.5 seconds later it is free and at
		// full scale.
		Assert.True(grown.Roots);
		Host.Run(1.5f);
		Assert.False(grown.Roots);
		Assert.Equal(1f, grown.transform.localScale.x, 2);
		Assert.Equal(3, Day.Spawned(level).Sum(e => e.HaveCrystals));
		Host.Run(21);
		Assert.True(GameObject.Find("Gates").GetComponent<Gates>().Hp < 300);
		Day.KillAll(level);
		Assert.True(Play.ClickAny("Crystal(Clone)"));
		Host.Run(10.5f);
		Assert.True(level.LevelCompleted);
		Assert.Equal("PlayerWin", GameObject.Find("Player").animation.Playing);
		Assert.Equal("1", Play.Text("CollectedCrystals(Clone)/CrystalsCount"));
		Assert.Equal(4, PlayerPrefs.GetInt("CurAdventureLevel"));
		// The one collected crystal is added to the 10 saved, giving 11, and CurAdventureLevel
		// moves from 3 to 4.
		Assert.Equal(11, PlayerPrefs.GetInt("CrystalsCount"));
		Host.Run(4);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void RewardsComeForThreeLostCrystalsAndAWinWithTheGatesDown()
	{
		Level level = Day.Enter(3);
		GameObject.Find("Gates").GetComponent<Gates>().GatesDead();
		Host.Run(8);
		Day.KillAll(level);
		Host.Run(9.5f);
		Assert.True(level.LevelCompleted);
		Assert.Equal(1, PlayerPrefs.GetInt("RewardGranted0"));
		Assert.Equal(1, PlayerPrefs.GetInt("RewardGranted1"));
	}

	[Fact]
	public void APassingMonsterFailsTheLevelOnce()
	{
		Level level = Day.Enter(3);
		GameObject.Find("Gates").GetComponent<Gates>().Hp = 1;
		Host.Run(60);
		Assert.True(Level.LevelFailedNow);
		Assert.False(GameObject.Find("Player").GetComponent<Player>().CanCast);
		Assert.Single(Object.FindSceneObjectsOfType(typeof(Transform)), t => t.name == "LevelFailedWindow(Clone)");
		Assert.Null(GameObject.Find("LevelMenu/Buttons/LevelMenu"));
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Contains(Day.Spawned(level), e => e.Roots && e.transform.position.x > 60);
		Play.Click("LevelFailedWindow(Clone)/Restart");
		Play.Click("MessageWindowConfirm(Clone)/Ok");
		Host.Run(1);
		Assert.False(Level.LevelFailedNow);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseFreezesTheGameAndItsWindowLeadsOnOrBack()
	{
		Day.Enter(3);
		Play.Click("LevelMenu/Buttons/LevelMenu");
		Assert.True(Time.timeScale < 0.001f);
		Assert.False(GameObject.Find("Player").GetComponent<Player>().CanCast);
		Assert.Equal(0, Play.Main.GetComponent<SoundBox>().SoundMusic.audio.pitch);
		Play.Click("PauseWindow(Clone)/Options");
		Assert.Null(GameObject.Find("PauseWindow(Clone)"));
		Play.Click("OptionsWindow(Clone)/Close");
		Assert.NotNull(GameObject.Find("PauseWindow(Clone)"));
		Play.Click("PauseWindow(Clone)/ResumeGame");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, Play.Main.GetComponent<SoundBox>().SoundEffects.audio.pitch);
		// W sets timeScale to 4 and S sets it back to 1, after which Escape opens the pause window
		// again.
		Host.Key(KeyCode.W);
		Assert.Equal(4, Time.timeScale);
		Host.Key(KeyCode.S);
		Assert.Equal(1, Time.timeScale);
		Host.Key(KeyCode.Escape);
		Assert.NotNull(GameObject.Find("PauseWindow(Clone)"));
		Play.Click("PauseWindow(Clone)/ConfirmRestartGame");
		Play.Click("MessageWindowConfirm(Clone)/Ok");
		Host.Run(1);
		Assert.Equal(13, Application.loadedLevel);
		Play.Click("LevelMenu/Buttons/LevelMenu");
		Play.Click("PauseWindow(Clone)/ConfirmExitGame");
		Play.Click("MessageWindowConfirm(Clone)/Ok");
		Host.Run(1);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void EscapeOnOptionsInALevelClosesThemAsTheirButtonDoes()
	{
		Day.Enter(3);
		Host.Key(KeyCode.Escape);
		Play.Click("PauseWindow(Clone)/Options");
		Host.Key(KeyCode.Escape);
		Assert.Null(GameObject.Find("OptionsWindow(Clone)"));
		Assert.NotNull(GameObject.Find("PauseWindow(Clone)"));
		// Closing the options with Escape is expected to save MainVolume, as their Close button
		// does.
		Assert.True(PlayerPrefs.HasKey("MainVolume"));
		Host.Key(KeyCode.Escape);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("PauseWindow(Clone)"));
	}

	[Fact]
	public void AfterCompletionLeavingALevelGoesToTheMenu()
	{
		Day.Enter(3, false, ("AdventureCompleted", 1));
		Play.Main.StartButtonFunc("ExitGame");
		Host.Run(1);
		Assert.Equal(1, Application.loadedLevel);
	}

	/// <summary>Behind the trial lock: survival set as the next level, started from the respite.</summary>
	static Level EnterSurvival(params (string key, int value)[] prefs)
	{
		// LINQ Append returns a new sequence, so SpellInSlotNow0 = 0 joins the caller's prefs
		// without changing their array.
		Respite.Arrive(false, prefs.Append(("SpellInSlotNow0", 0)).ToArray());
		Play.Main.NextLevelIsSurvival = true;
		Respite.Open("StartAdventure");
		Host.Run(0.8f);
		return GameObject.Find("Monsters").GetComponent<Level>();
	}

	[Fact]
	public void WinningTheLastDayLeadsIntoSurvival()
	{
		Level level = Day.Enter(56);
		// The Time.time bound of 90 keeps the loop from running forever if the day never
		// completes.
		while (!level.LevelCompleted && Time.time < 90)
		{
			Day.KillAll(level);
			Host.Step();
		}
		Host.Run(6);
		Assert.Equal(4, Application.loadedLevel);
		level = GameObject.Find("Monsters").GetComponent<Level>();
		Assert.True(level.IsSurvival);
		Host.Run(1);
		Assert.NotEmpty(level.CurrentMonster);
	}

	[Fact]
	public void SurvivalSpawnsUntilABreachBanksTheCrystalsEachRun()
	{
		Level level = EnterSurvival(("CrystalsCount", 5));
		Assert.True(level.IsSurvival);
		GameObject.Find("Gates").GetComponent<Gates>().Hp = 100000;
		Host.Run(185);
		Assert.True(level.CurrentMonster.Count > 20);
		Assert.DoesNotContain(level.CurrentMonster, m => m.name == "Monster11(Clone)");
		Assert.Contains(level.CurrentMonster, m => m.GetComponent<Enemy>().HaveCrystals == 1);
		// 185 seconds is 3 minutes 5 seconds, so the timer's minute field reads "03".
		Assert.Equal("03", Play.Text("Timer/Min"));
		GameObject.Find("Gates").GetComponent<Gates>().Hp = 1;
		level.CurrentTakenCrystals = 2;
		Host.Run(40);
		Assert.True(Level.LevelFailedNow);
		// The 2 crystals taken this run are added to the 5 saved, giving 7, when the breach ends
		// the run.
		Assert.Equal(7, PlayerPrefs.GetInt("CrystalsCount"));
		Assert.Equal(2, Application.loadedLevel);
		Respite.Open("StartAdventure");
		Host.Run(0.8f);
		Assert.Equal(4, Application.loadedLevel);
		Assert.False(Level.LevelFailedNow);
		GameObject.Find("Gates").GetComponent<Gates>().Hp = 1;
		// A second run, started from the respite, begins with LevelFailedNow cleared and ends the
		// same way at scene 2.
		Host.Run(60);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void EscapePausesSurvivalAndItsOptionsHideThePauseWindow()
	{
		EnterSurvival();
		Host.Key(KeyCode.Escape);
		Assert.True(Time.timeScale < 0.001f);
		Play.Click("PauseWindow(Clone)/Options");
		Assert.Null(GameObject.Find("PauseWindow(Clone)"));
		Play.Click("OptionsWindow(Clone)/Close");
		Assert.NotNull(GameObject.Find("PauseWindow(Clone)"));
		Host.Key(KeyCode.Escape);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void BarrelsGiveCrystalsOrEndTheDay()
	{
		Level level = Day.Enter(Scenes.Game.BarrelsDay - 10, false, ("CrystalsCount", 3));
		Host.Step();
		Assert.True(level.CanBreakBarrel);
		Assert.InRange(level.BarrelBonus.Count(b => b == 2), 1, 4);
		Assert.All(level.BarrelBonus, b => Assert.InRange(b, 0, 2));
		// IndexOf gives -1 when no barrel holds value 1, and the crystal branch is then skipped.
		// end is the first barrel whose value 2 ends the day; the count check above guarantees
		// that one exists.
		int crystal = System.Array.IndexOf(level.BarrelBonus, 1), end = System.Array.IndexOf(level.BarrelBonus, 2);
		if (crystal >= 0)
		{
			Assert.True(Host.Click(GameObject.Find("Monsters/Barrels/Barrel" + crystal)));
			Host.Step();
			Assert.True(Play.ClickAny("Crystal(Clone)"));
		}
		Assert.True(Host.Click(GameObject.Find("Monsters/Barrels/Barrel" + end)));
		Host.Run(2);
		Assert.False(level.CanBreakBarrel);
		Transform barrel = level.transform.GetChild(0).GetChild(0);
		Assert.True(barrel.position.y > -5);
		Host.Run(4.5f);
		// The saved count rises from 3 to 4 only when a crystal barrel was broken and its crystal
		// tapped.
		Assert.Equal(crystal >= 0 ? 4 : 3, PlayerPrefs.GetInt("CrystalsCount"));
		Assert.Equal(Scenes.Game.BarrelsDay - 9, PlayerPrefs.GetInt("CurAdventureLevel"));
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void CompletionIsSavedAndItsTipLeadsToTheMenu()
	{
		Play.Fresh();
		Main main = Play.ToMenu();
		Application.LoadLevel(67);
		Host.Step();
		Assert.True(main.AdventureCompleted);
		Assert.Equal(1, PlayerPrefs.GetInt("AdventureCompleted"));
		Play.Click("TipsWindow(Clone)/Window/Next");
		Host.Run(1);
		Assert.Equal(1, Application.loadedLevel);
		Host.Run(10);
		Application.Quit();
		// The range 10 to 12 brackets the roughly 11 seconds run here (1 plus 10) before quitting.
		Assert.InRange(PlayerPrefs.GetFloat("timeToPlayBottles"), 10, 12);
	}
}
