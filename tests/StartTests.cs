/*
 * Checks the game's first boot and how saved player data is restored. Each test starts from an
 * empty save through Play.Fresh, optionally writes PlayerPrefs keys, and then starts scene 0 with
 * Host.Start. Host.Run advances game time, so the assertions can follow the splash screen into the
 * menu scene. The single Main object carries the language, tips flag, currency, spells, talents,
 * runes, tips and staffs that later screens read.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootCreatesOneMainThatLoadsTheMenuAfterThreeSeconds()
	{
		// The locale passed here must be the reason Main picks the "Rus" language on a fresh save.
		Play.Fresh("ru-RU");
		Host.Start(0);
		// Exactly one Main is checked here and again after the scene change, so the load must not
		// duplicate it.
		Assert.Equal(1, Play.Count<Main>());
		Assert.Equal("Rus", Main.Language);
		Assert.Equal(1, PlayerPrefs.GetInt("ShowTips"));
		Assert.True(Play.Main.CanShowTips);
		Host.Run(2.9f);
		Assert.Equal(0, Application.loadedLevel);
		// At 2.9 seconds the camera's Damping overlay alpha must sit between 0.5 and 0.99, so the
		// fade is partway and scene 1 has not loaded yet.
		Assert.InRange(Camera.main.transform.Find("Damping").renderer.material.color.a, 0.5f, 0.99f);
		Host.Run(0.2f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Play.Count<Main>());
		SoundBox sound = Play.Main.GetComponent<SoundBox>();
		Assert.Equal("Music2", sound.SoundMusic.audio.clip.name);
		Assert.True(sound.SoundMusic.audio.isPlaying);
		Assert.Equal("ButtonsAppear", GameObject.Find("MainMenu/Buttons").animation.Playing);
	}

	[Fact]
	public void AwakeReadsTheSavedState()
	{
		// No locale is passed, so the language must come from the saved "Language" key.
		Play.Fresh();
		PlayerPrefs.SetString("Language", "Rus");
		PlayerPrefs.SetInt("ShowTips", 0);
		PlayerPrefs.SetInt("CrystalsCount", 50);
		PlayerPrefs.SetInt("CurAdventureLevel", 3);
		PlayerPrefs.SetInt("SpellAvilable4", 1);
		PlayerPrefs.SetInt("SpellLearned4", 1);
		PlayerPrefs.SetInt("SpellInSlotNow4", 2);
		PlayerPrefs.SetInt("TalentLearned2", 1);
		PlayerPrefs.SetInt("TalentUses2", 7);
		PlayerPrefs.SetInt("RuneAvilable1", 1);
		PlayerPrefs.SetInt("RuneBought1", 1);
		PlayerPrefs.SetInt("RuneInSlotNow1", 0);
		PlayerPrefs.SetInt("TipShown3", 1);
		PlayerPrefs.SetInt("StaffBought2", 1);
		PlayerPrefs.SetInt("CurrentStaff", 2);
		PlayerPrefs.SetInt("MainVolume", 4);
		Host.Start(0);
		Main main = Play.Main;
		Assert.Equal("Rus", Main.Language);
		Assert.False(main.CanShowTips);
		Assert.Equal(50, main.Crystals);
		Assert.Equal(3, main.CurAdventureLevel);
		// Spell 0 is expected to be learned and available although no key was saved for it.
		Assert.True(main.Spells[0].Learned && main.Spells[0].Avilable);
		Assert.True(main.Spells[4].Learned && main.Spells[4].Avilable);
		Assert.Equal(2, main.Spells[4].InSlotNow);
		// A spell with no saved slot key must report -1 for InSlotNow.
		Assert.Equal(-1, main.Spells[5].InSlotNow);
		Assert.True(Main.TalentLearned[2] && main.Talents[2].Learned);
		Assert.Equal(7, main.Talents[2].CurUses);
		Assert.True(main.Runes[1].Avilable && main.Runes[1].Bought && main.Runes[1].Selected);
		Assert.Equal(0, main.Runes[1].InSlotNow);
		Assert.True(main.Tips[3].Shown);
		Assert.False(main.Tips[4].Shown);
		Assert.True(main.Staffs[2].Bought);
		Assert.Equal(2, main.CurrentStaff);
		// A saved MainVolume of 4 must come out as a listener volume of 0.8, to three decimal
		// places.
		Assert.Equal(0.8f, AudioListener.volume, 3);
	}
}
