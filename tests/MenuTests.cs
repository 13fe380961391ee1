/*
 * Exercises the main menu through clicks, taps and keys, and each test starts from a fresh boot
 * that waits in the menu scene (level 1). The private Menu helper calls Play.Fresh before
 * Play.ToMenu. Prefs a test needs must be written between those two calls, as the rewards test
 * does by hand. Assertions read back the scene hierarchy by path, PlayerPrefs, the addresses and
 * quit flag recorded on Host, and the loaded level index. The GameTest base checks after each test
 * that no script error was reported.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Returns the Main component found once the menu is up; most tests ignore it and reach it
	/// again through Play.Main.
	/// </summary>
	static Main Menu()
	{
		Play.Fresh();
		return Play.ToMenu();
	}

	[Fact]
	public void PlayShowsThePlayButtonsAndAdventureGoesToTheRespite()
	{
		Menu();
		Play.Click("MainMenu/Buttons/Play");
		// Opening the Play submenu removes the top-level button group from the scene, so Find on
		// its path returns null until PlayBack restores it.
		Assert.Null(GameObject.Find("MainMenu/Buttons"));
		Play.Click("MainMenu/ButtonsPlay/PlayBack");
		Assert.NotNull(GameObject.Find("MainMenu/Buttons"));
		// A later tap on empty space, where the menu camera finds no collider, does nothing.
		GameObject.Find("Backdrop").active = false;
		Host.Tap(Vector3.zero);
		// Checking for errors here ties any failure to the empty tap rather than to a later step.
		Play.NoErrors();
		Play.Click("MainMenu/Buttons/Play");
		// Inside the Play submenu, Escape acts as Back instead of raising the rate prompt that
		// Escape raises from the top level.
		Host.Key(KeyCode.Escape);
		Assert.NotNull(GameObject.Find("MainMenu/Buttons"));
		Play.Click("MainMenu/Buttons/Play");
		Play.Click("MainMenu/ButtonsPlay/PlayAdventure");
		Host.Run(1);
		// Level 2 is the respite scene, the same one Respite.Arrive reaches after 0.8 s.
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void SurvivalAndBottlesAreOnlyInTheFullGame()
	{
		Menu();
		Play.Click("MainMenu/Buttons/Play");
		Play.Click("MainMenu/ButtonsPlay/PlaySurvival");
		Assert.Equal("This mode is only available\nin the full game.", Play.Text("MessageWindow(Clone)/Text"));
		// The full-game notice is a cloned message window, and it is closed before the next click
		// because an open message blocks the buttons behind it.
		Play.Click("MessageWindow(Clone)/Close");
		Play.Click("MainMenu/ButtonsPlay/PlayBottles");
		Assert.NotNull(GameObject.Find("MessageWindow(Clone)"));
		// The index is still 1, so neither locked mode loaded a scene.
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void BuyFullAndFacebookOpenTheirAddresses()
	{
		Menu();
		Play.Click("MainMenu/Buttons/BuyFull");
		Play.Click("MainMenu/Buttons/GoFacebook");
		// Host.Urls keeps the opened addresses in call order, so index 0 belongs to BuyFull and
		// index 1 to the social page button.
		Assert.Equal(2, Host.Urls.Count);
		Assert.StartsWith("market://details?id=", Host.Urls[0]);
		Assert.StartsWith("http://www.facebook.com/", Host.Urls[1]);
	}

	[Fact]
	public void ExitAsksOnceToRateThenQuits()
	{
		Menu();
		Play.Click("MainMenu/Buttons/Exit");
		// The first Exit only shows a rate confirmation. After Cancel, a second Exit quits without
		// asking again.
		Assert.False(Host.Quit);
		Play.Click("MessageWindowConfirm(Clone)/Cancel");
		// The confirm window is gone only after the next frame, hence the Step before Find.
		Host.Step();
		Assert.Null(GameObject.Find("MessageWindowConfirm(Clone)"));
		Play.Click("MainMenu/Buttons/Exit");
		Assert.True(Host.Quit);
	}

	[Fact]
	public void RatingOpensTheStoreAndQuits()
	{
		Menu();
		// From the top-level menu, Escape raises the same rate prompt as Exit, and its Ok opens a
		// store address and quits.
		Host.Key(KeyCode.Escape);
		Play.Click("MessageWindowConfirm(Clone)/Ok");
		Assert.StartsWith("market://", Host.Urls[0]);
		Assert.True(Host.Quit);
	}

	[Fact]
	public void AMessageBlocksTheOtherButtonsUntilClosed()
	{
		Menu();
		Play.Main.ShowMessage("Hello");
		// The click is delivered, which Play.Click asserts, but with the message open it leaves
		// the top-level buttons in place.
		Play.Click("MainMenu/Buttons/Play");
		Assert.NotNull(GameObject.Find("MainMenu/Buttons"));
		Play.Click("MessageWindow(Clone)/Close");
		Host.Step();
		Assert.Null(GameObject.Find("MessageWindow(Clone)"));
		Play.Click("MainMenu/Buttons/Play");
		Assert.Null(GameObject.Find("MainMenu/Buttons"));
	}

	[Fact]
	public void OptionsMoveTheVolumeWithinItsBarsAndSaveOnClose()
	{
		Menu();
		Play.Click("MainMenu/Buttons/Options");
		Assert.Null(GameObject.Find("MainMenu/Buttons"));
		// Stick 3 is lit and stick 4 is dark, which matches a starting level of 3.
		Assert.True(GameObject.Find("OptionsWindow(Clone)/VolumeOptions/ValueStick3").renderer.enabled);
		Assert.False(GameObject.Find("OptionsWindow(Clone)/VolumeOptions/ValueStick4").renderer.enabled);
		// Four Right clicks from 3 would give 7, but the level stops at 5, the top bar.
		for (int i = 0; i < 4; i++)
			Play.Click("OptionsWindow(Clone)/Right");
		Assert.Equal(5, Play.Main.GetComponent<SoundBox>().MainVolume);
		// Level 5 maps to a listener volume of 1, and level 0 maps to 0 below.
		Assert.Equal(1f, AudioListener.volume, 3);
		Assert.True(GameObject.Find("OptionsWindow(Clone)/VolumeOptions/ValueStick5").renderer.enabled);
		// Six Left clicks from 5 would go below zero; the level stops at 0, and even stick 1 goes
		// dark.
		for (int i = 0; i < 6; i++)
			Play.Click("OptionsWindow(Clone)/Left");
		Assert.Equal(0, Play.Main.GetComponent<SoundBox>().MainVolume);
		Assert.Equal(0f, AudioListener.volume, 3);
		Assert.False(GameObject.Find("OptionsWindow(Clone)/VolumeOptions/ValueStick1").renderer.enabled);
		Play.Click("OptionsWindow(Clone)/Close");
		// The level is saved to PlayerPrefs when Close is clicked, before the window is destroyed
		// on the next frame.
		Assert.Equal(0, PlayerPrefs.GetInt("MainVolume"));
		Host.Step();
		Assert.NotNull(GameObject.Find("MainMenu/Buttons"));
		Assert.Null(GameObject.Find("OptionsWindow(Clone)"));
	}

	[Fact]
	public void TheTipsToggleSavesShowTipsAndTheWindowOpensInItsState()
	{
		Menu();
		Host.Key(KeyCode.Menu);
		// The toggle state is visible only through the UVs of its mesh, so the first UV pair taken
		// before and after the click tells on from off.
		Vector2[] on = GameObject.Find("OptionsWindow(Clone)/Tips").GetComponent<MeshFilter>().mesh.uv;
		Play.Click("OptionsWindow(Clone)/Tips");
		Assert.Equal(0, PlayerPrefs.GetInt("ShowTips"));
		Assert.False(Play.Main.CanShowTips);
		Vector2[] off = GameObject.Find("OptionsWindow(Clone)/Tips").GetComponent<MeshFilter>().mesh.uv;
		Assert.NotEqual(on[0], off[0]);
		// Escape closes the options window; reopening it must read ShowTips back and draw the off
		// UVs.
		Host.Key(KeyCode.Escape);
		Host.Step();
		Play.Click("MainMenu/Buttons/Options");
		Assert.Equal(off[0], GameObject.Find("OptionsWindow(Clone)/Tips").GetComponent<MeshFilter>().mesh.uv[0]);
		Play.Click("OptionsWindow(Clone)/Default");
		// In this test the Default button ends by setting Host.Quit.
		Assert.True(Host.Quit);
	}

	[Fact]
	public void LanguageSwitchesEveryTextInTheScene()
	{
		Menu();
		Assert.Equal("Play", Play.Text("MainMenu/Buttons/Play"));
		// The R key switches to Rus and rewrites the texts already in the scene, and it also
		// changes layout, as the 0.8 scale of BuyFull's first child shows.
		Host.Key(KeyCode.R);
		Assert.Equal("Rus", Main.Language);
		Assert.Equal("Играть", Play.Text("MainMenu/Buttons/Play"));
		Assert.Equal(0.8f, GameObject.Find("MainMenu/Buttons/BuyFull").transform.GetChild(0).localScale.x, 3);
		Play.Click("MainMenu/Buttons/Play");
		Assert.Equal("Приключение", Play.Text("MainMenu/ButtonsPlay/PlayAdventure"));
		Play.Click("MainMenu/ButtonsPlay/PlayBack");
		// ChangeLanguage toggles back to Eng, and the title's local x becomes 0.5.
		Play.Click("MainMenu/Buttons/ChangeLanguage");
		Assert.Equal("Eng", Main.Language);
		Assert.Equal("Magic defence", Play.Text("MainMenu/Title"));
		Assert.Equal(0.5f, GameObject.Find("MainMenu/Title").transform.localPosition.x, 3);
	}

	[Fact]
	public void RewardsMoveTheCameraAndShowAStarPerGrantedReward()
	{
		Play.Fresh();
		// The reward flag has to be saved before ToMenu builds the rewards window, so this test
		// skips the Menu helper.
		PlayerPrefs.SetInt("RewardGranted2", 1);
		Play.ToMenu();
		RewardsWindow rewards = GameObject.Find("Rewards").GetComponent<RewardsWindow>();
		// Star 2 differs from stars 1 and 3, which share their UVs, so the star whose index
		// matches the RewardGranted key is drawn differently.
		Assert.NotEqual(rewards.Stars[1].GetComponent<MeshFilter>().mesh.uv[0], rewards.Stars[2].GetComponent<MeshFilter>().mesh.uv[0]);
		Assert.Equal(rewards.Stars[1].GetComponent<MeshFilter>().mesh.uv[0], rewards.Stars[3].GetComponent<MeshFilter>().mesh.uv[0]);
		Play.Click("MainMenu/Buttons/ShowRewards");
		Assert.Equal("CameraShowRewards", Camera.main.animation.Playing);
		// Escape while the rewards are shown plays the closing camera animation and does not quit.
		Host.Key(KeyCode.Escape);
		Assert.Equal("CameraCloseRewards", Camera.main.animation.Playing);
		Assert.False(Host.Quit);
		Play.Click("MainMenu/Buttons/ShowRewards");
		Play.Click("Rewards/CloseRewards");
		Assert.Equal("CameraCloseRewards", Camera.main.animation.Playing);
	}
}
