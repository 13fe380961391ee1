/*
 * Checks the respite scene (level 2) reached through Respite.Arrive, which saves the given
 * PlayerPrefs after Play.Fresh and before booting. Each test therefore seeds its day, crystals,
 * unlocks and slots through prefs. Tests then drive the spell book and slots, staff shop, talents,
 * bestiary and rune windows by clicking child paths of their cloned windows. Results are read from
 * both the Main component's arrays and PlayerPrefs, which are expected to agree. Several tests
 * close a window and reopen it with Respite.Open, which gives it one frame to start, to check that
 * a selection or placement was restored from saved state.
 */
using UnityEngine;
using Xunit;

public class RespiteTests : GameTest
{
	[Fact]
	public void ArrivalShowsCrystalsAndDayAndUnlocksTheDaysSpells()
	{
		// CurAdventureLevel counts from zero, so a stored 1 is shown as Day 2.
		Main main = Respite.Arrive(false, ("CrystalsCount", 42), ("CurAdventureLevel", 1));
		Assert.Equal("42", Play.Text("Crystals/CrystalsCount"));
		Assert.Equal("Day 2", Play.Text("RespiteMenu/LevelText"));
		// Arriving on that day makes spells 4, 8 and 12 available and saves the flag as well,
		// while spell 1 stays locked.
		Assert.True(main.Spells[4].Avilable && main.Spells[8].Avilable && main.Spells[12].Avilable);
		Assert.Equal(1, PlayerPrefs.GetInt("SpellAvilable12"));
		Assert.False(main.Spells[1].Avilable);
		Assert.Equal("Music0", main.GetComponent<SoundBox>().SoundMusic.audio.clip.name);
	}

	/// <summary>
	/// Each row gives a day to arrive on, the pref that arrival must write and its value; for
	/// example, arriving on day 50 sets LastOpenedMonster to 6.
	/// </summary>
	[Theory]
	[InlineData(2, "LastOpenedMonster", 1)]
	[InlineData(5, "RuneAvilable0", 1)]
	[InlineData(30, "SpellAvilable14", 1)]
	[InlineData(50, "LastOpenedMonster", 6)]
	[InlineData(57, "RuneAvilable5", 1)]
	public void EachUnlockIsKeyedToTheDayReached(int day, string key, int value)
	{
		Respite.Arrive(false, ("CurAdventureLevel", day));
		Assert.Equal(value, PlayerPrefs.GetInt(key));
	}

	[Fact]
	public void DayNineThanksAndSendsProgressBackToDayOne()
	{
		// Day 9 shows a closing message and resets both the in-memory day and the saved day to 0.
		Main main = Respite.Arrive(false, ("CurAdventureLevel", 9));
		Assert.StartsWith("Thanks for playing!", Play.Text("MessageWindow(Clone)/Text"));
		Assert.Equal(0, main.CurAdventureLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("CurAdventureLevel"));
	}

	[Fact]
	public void FromDay57ThereIsNoStartButtonUnlessSurvivalComesNext()
	{
		// From day 57 the day label is a single space and there is no start button.
		Respite.Arrive(false, ("CurAdventureLevel", 57));
		Assert.Equal(" ", Play.Text("RespiteMenu/LevelText"));
		Assert.Null(GameObject.Find("RespiteMenu/Buttons/StartAdventure"));
		Main main = Play.Main;
		main.NextLevelIsSurvival = true;
		Respite.Open("MainMenu");
		Host.Run(1);
		Play.Click("MainMenu/Buttons/Play");
		Play.Click("MainMenu/ButtonsPlay/PlayAdventure");
		// The flag is set again after the click and before Host.Run, so the respite that loads
		// next sees it and offers Survival.
		main.NextLevelIsSurvival = true;
		Host.Run(0.8f);
		Assert.Equal("Survival", Play.Text("RespiteMenu/LevelText"));
		Assert.NotNull(GameObject.Find("RespiteMenu/Buttons/StartAdventure"));
	}

	[Fact]
	public void FoundTrophiesShowAndPlayWhenClickedAndTenStaffClicksPlayIt()
	{
		// A trophy exists in the scene only when its TrophieOpen pref is set, so trophy 1 is
		// absent.
		Respite.Arrive(false, ("TrophieOpen2", 1));
		Assert.Null(GameObject.Find("Trophies/Trophie1"));
		Play.Click("Trophies/Trophie2");
		Assert.True(GameObject.Find("Trophies/Trophie2").animation.isPlaying);
		// Nine clicks on the staff play no animation; the tenth plays StaffTakenAway.
		for (int i = 0; i < 9; i++)
			Play.Click("Staff0Respite");
		Assert.Null(GameObject.Find("Staff0Respite").animation.Playing);
		Play.Click("Staff0Respite");
		Assert.Equal("StaffTakenAway", GameObject.Find("Staff0Respite").animation.Playing);
		// Escape from the respite leads back to the menu scene within one second.
		Host.Key(KeyCode.Escape);
		Host.Run(1);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TheSpellBookDescribesAndLearnsSpells()
	{
		// With 20 crystals, spell 4 is affordable (it leaves 5, so it costs 15) but spell 1 at 25
		// is not. Staff 2 is bought and equipped.
		Main main = Respite.Arrive(false, ("CrystalsCount", 20), ("SpellAvilable4", 1), ("SpellAvilable1", 1), ("CurrentStaff", 2), ("StaffBought2", 1));
		Respite.Open("ShowSpells");
		// Opening the spell book also brings in the slots window, which plays WindowOn.
		Assert.Equal("WindowOn", GameObject.Find("MagicSlots(Clone)").animation.Playing);
		Play.Click("MagicWindow(Clone)/Spell0");
		Assert.Equal("Fireball", Play.Text("MagicWindow(Clone)/Name"));
		Assert.StartsWith("Causes the selected \nenemy 48 fire damage.\n\nManacost: 10\nCooldown: 2 sec\nUse: On target", Play.Text("MagicWindow(Clone)/Info"));
		// Spell 0 is shown without a Learn button.
		Assert.Null(GameObject.Find("MagicWindow(Clone)/Learn"));
		Play.Click("MagicWindow(Clone)/Spell2");
		// Clicking Spell2 leaves the Fireball page in place.
		Assert.Equal("Fireball", Play.Text("MagicWindow(Clone)/Name"));
		Play.Click("MagicWindow(Clone)/Spell1");
		Assert.Equal("25", Play.Text("MagicWindow(Clone)/Price/CrystalsPriceCount"));
		// Learning without enough crystals does not learn the spell; it flashes the crystal
		// counter instead.
		Play.Click("MagicWindow(Clone)/Learn");
		Assert.False(main.Spells[1].Learned);
		Assert.Equal("CrystalsCounter", GameObject.Find("Crystals").animation.Playing);
		Play.Click("MagicWindow(Clone)/Spell4");
		Play.Click("MagicWindow(Clone)/Learn");
		Assert.True(main.Spells[4].Learned);
		Assert.Equal(1, PlayerPrefs.GetInt("SpellLearned4"));
		// The cost is taken from the saved count and the shown count alike: 20 - 15 = 5.
		Assert.Equal(5, PlayerPrefs.GetInt("CrystalsCount"));
		Assert.Equal("5", Play.Text("Crystals/CrystalsCount"));
		Assert.Null(GameObject.Find("MagicWindow(Clone)/Learn"));
		Play.Click("MagicWindow(Clone)/Close");
		// Close destroys both the book and the slots window on the next frame.
		Host.Step();
		Assert.Null(GameObject.Find("MagicWindow(Clone)"));
		Assert.Null(GameObject.Find("MagicSlots(Clone)"));
	}

	[Fact]
	public void SlotsTakeMoveEvictAndReleaseSpells()
	{
		// Spell 0 goes into slot 1 and then moves to slot 3, which empties slot 1 (SpellId -1,
		// icon hidden). SpellInSlotNow is keyed by spell id and holds the slot index.
		Main main = Respite.Arrive(false, ("SpellAvilable4", 1), ("SpellLearned4", 1), ("SpellAvilable8", 1));
		Respite.Open("ShowSpells");
		Play.Click("MagicWindow(Clone)/Spell0");
		Play.Click("MagicSlots(Clone)/Slot1");
		Assert.Equal(1, PlayerPrefs.GetInt("SpellInSlotNow0"));
		Play.Click("MagicSlots(Clone)/Slot3");
		Assert.Equal(3, main.Spells[0].InSlotNow);
		Assert.Equal(-1, GameObject.Find("MagicSlots(Clone)/Slot1").GetComponent<MagicSlot>().SpellId);
		Assert.False(GameObject.Find("MagicSlots(Clone)/Slot1/SpellTexture").renderer.enabled);
		Play.Click("MagicWindow(Clone)/Spell4");
		// Putting learned spell 4 into occupied slot 3 evicts spell 0, whose saved slot becomes
		// -1.
		Play.Click("MagicSlots(Clone)/Slot3");
		Assert.Equal(-1, PlayerPrefs.GetInt("SpellInSlotNow0"));
		Assert.Equal(4, GameObject.Find("MagicSlots(Clone)/Slot3").GetComponent<MagicSlot>().SpellId);
		// Clicking the slot that holds the selected spell takes the spell out.
		Play.Click("MagicSlots(Clone)/Slot3");
		Assert.Equal(-1, PlayerPrefs.GetInt("SpellInSlotNow4"));
		// Spell 4 is still selected, so slot 0 takes it.
		Play.Click("MagicSlots(Clone)/Slot0");
		Play.Click("MagicWindow(Clone)/Spell8");
		// Spell 8 is available but not learned, so slot 2 refuses it and a GUISound1 one-shot
		// plays.
		Play.Click("MagicSlots(Clone)/Slot2");
		Assert.Equal(-1, main.Spells[8].InSlotNow);
		Assert.Equal("GUISound1", main.GetComponent<SoundBox>().SoundGUI.audio.OneShots[^1].name);
		Play.Click("MagicWindow(Clone)/Close");
		// Reopening the book rebuilds the slots from saved state.
		Respite.Open("ShowSpells");
		Assert.Equal(4, GameObject.Find("MagicSlots(Clone)/Slot0").GetComponent<MagicSlot>().SpellId);
	}

	[Fact]
	public void TheStaffShopBuysAndEquipsStaffs()
	{
		// With 150 crystals staff 2 is too dear, while staff 1 costs 100 and leaves 50.
		Main main = Respite.Arrive(false, ("CrystalsCount", 150));
		Respite.Open("ShowMageStaff");
		Play.Click("MagestaffWindow(Clone)/Magestaffs/Staff2");
		Play.Click("MagestaffWindow(Clone)/Buy");
		Assert.False(main.Staffs[2].Bought);
		Assert.Equal("CrystalsCounter", GameObject.Find("Crystals").animation.Playing);
		Play.Click("MagestaffWindow(Clone)/Magestaffs/Staff1");
		// Staffs are indexed from 0 in the window but named from 1, so Staff1 reads Staff 2.
		Assert.Equal("Staff 2", Play.Text("MagestaffWindow(Clone)/Name"));
		Assert.Equal("Magic power: 10% \n\nMana: 150\n\nMana \nrecovery: 6% / sec", Play.Text("MagestaffWindow(Clone)/Info"));
		Play.Click("MagestaffWindow(Clone)/Buy");
		Assert.Equal(50, main.Crystals);
		Assert.Equal(1, PlayerPrefs.GetInt("StaffBought1"));
		// Select equips the bought staff; the equipped one is drawn with its selected atlas UVs
		// and the others with their normal ones.
		Play.Click("MagestaffWindow(Clone)/Select");
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentStaff"));
		Assert.Equal(main.Staffs[1].AtlasUvSelected[0], Respite.Uv("MagestaffWindow(Clone)/Magestaffs/Staff1"));
		Assert.Equal(main.Staffs[0].AtlasUv[0], Respite.Uv("MagestaffWindow(Clone)/Magestaffs/Staff0"));
	}

	[Fact]
	public void OnlyLearnedTalentsCanBeSelected()
	{
		// The window opens on talent 0, which is learned here.
		Main main = Respite.Arrive(false, ("TalentLearned0", 1), ("TalentLearned3", 1));
		Respite.Open("ShowTalentsWindow");
		Assert.Equal("Fireball mastery", Play.Text("TalentsWindow(Clone)/Name"));
		Play.Click("TalentsWindow(Clone)/Talent3");
		Assert.Equal("Wall of Fire mastery", Play.Text("TalentsWindow(Clone)/Name"));
		Assert.Equal(3, PlayerPrefs.GetInt("LastSelectedTalent"));
		// Talent 5 is not learned, so the click keeps the previous page, and the talent is drawn
		// with UVs other than its normal ones.
		Play.Click("TalentsWindow(Clone)/Talent5");
		Assert.Equal("Wall of Fire mastery", Play.Text("TalentsWindow(Clone)/Name"));
		Assert.NotEqual(main.Talents[5].AtlasUv[0], Respite.Uv("TalentsWindow(Clone)/Talent5"));
		Play.Click("TalentsWindow(Clone)/Close");
		// Reopening restores talent 3 from LastSelectedTalent.
		Respite.Open("ShowTalentsWindow");
		Assert.Equal("Wall of Fire mastery", Play.Text("TalentsWindow(Clone)/Name"));
	}

	[Fact]
	public void TheBestiaryStaysWithinTheOpenedMonsters()
	{
		// Monsters up to 2 are opened and 1 is preselected, so the window opens on it.
		Respite.Arrive(false, ("LastOpenedMonster", 2), ("LastSelectedMonster", 1));
		Respite.Open("ShowMonstersWindow");
		Assert.Equal("Slug", Play.Text("MonstersWindow(Clone)/Name"));
		Play.Click("MonstersWindow(Clone)/Right");
		Assert.Equal("Swift bat", Play.Text("MonstersWindow(Clone)/Name"));
		Assert.Equal("200", Play.Text("MonstersWindow(Clone)/Hp"));
		// At the last opened monster the Right button is removed, and at monster 0 the Left button
		// is removed.
		Assert.Null(GameObject.Find("MonstersWindow(Clone)/Right"));
		Play.Click("MonstersWindow(Clone)/Left");
		Play.Click("MonstersWindow(Clone)/Left");
		Assert.Equal("Goblin", Play.Text("MonstersWindow(Clone)/Name"));
		Assert.Null(GameObject.Find("MonstersWindow(Clone)/Left"));
		Play.Click("MonstersWindow(Clone)/Close");
		// Close saves the index of the monster last shown.
		Assert.Equal(0, PlayerPrefs.GetInt("LastSelectedMonster"));
	}

	[Fact]
	public void RunesAreBoughtAndPlacedInTheirTwoSlots()
	{
		// Rune 0 is bought, rune 1 is available but not bought, and rune 2 is unavailable, so it
		// has no button.
		Main main = Respite.Arrive(false, ("CrystalsCount", 45), ("RuneAvilable0", 1), ("RuneAvilable1", 1), ("RuneBought0", 1));
		Respite.Open("ShowRunes");
		Assert.Null(GameObject.Find("RunesWindow(Clone)/Rune2"));
		Play.Click("RunesWindow(Clone)/Rune1");
		Play.Click("RunesWindow(Clone)/RuneSlot0");
		// An unbought rune cannot be placed in a slot.
		Assert.Equal(-1, main.Runes[1].InSlotNow);
		Assert.Equal("40", Play.Text("RunesWindow(Clone)/Price/CrystalsPriceCount"));
		Play.Click("RunesWindow(Clone)/Buy");
		Assert.True(main.Runes[1].Bought);
		// Rune 1 costs 40, so 45 - 40 = 5 crystals remain.
		Assert.Equal(5, PlayerPrefs.GetInt("CrystalsCount"));
		Play.Click("RunesWindow(Clone)/Rune0");
		Play.Click("RunesWindow(Clone)/RuneSlot0");
		// RuneInSlotNow is keyed by rune id and holds the slot index.
		Assert.Equal(0, PlayerPrefs.GetInt("RuneInSlotNow0"));
		Play.Click("RunesWindow(Clone)/Rune1");
		Play.Click("RunesWindow(Clone)/RuneSlot0");
		// Clicking occupied slot 0 with rune 1 selected only takes rune 0 out; rune 1 is not
		// swapped in, and slot 0 is left with no child.
		Assert.Equal(-1, PlayerPrefs.GetInt("RuneInSlotNow0"));
		Assert.False(main.Runes[0].Selected);
		Play.Click("RunesWindow(Clone)/RuneSlot1");
		Assert.Equal(1, PlayerPrefs.GetInt("RuneInSlotNow1"));
		Assert.Equal(0, GameObject.Find("RunesWindow(Clone)/RuneSlot0").transform.childCount);
		Assert.Equal(1, GameObject.Find("RunesWindow(Clone)/RuneSlot1").transform.childCount);
		Play.Click("RunesWindow(Clone)/Close");
		Respite.Open("ShowRunes");
		// After reopening, slot 1's Id holds the placed rune.
		Assert.Equal(1, GameObject.Find("RunesWindow(Clone)/RuneSlot1").GetComponent<MagicButton>().Id);
		Play.Click("RunesWindow(Clone)/Rune1");
		// Clicking the slot that holds the selected rune takes it out again.
		Play.Click("RunesWindow(Clone)/RuneSlot1");
		Assert.Equal(-1, PlayerPrefs.GetInt("RuneInSlotNow1"));
		Assert.False(main.Runes[1].Selected);
	}

	[Fact]
	public void AdventureNeedsASpellInASlot()
	{
		// Unlike Day.Enter, this arrival saves no SpellInSlotNow0, and starting shows a notice
		// instead of loading a level.
		Respite.Arrive(false, ("CurAdventureLevel", 3));
		Respite.Open("StartAdventure");
		Assert.Equal("Please select at least one magical spell", Play.Text("MessageWindow(Clone)/Text"));
	}
}
