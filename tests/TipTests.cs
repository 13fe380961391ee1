/*
 * Checks when tip windows appear, which tip each game event opens, and what closing a tip saves or
 * unlocks. Tests reach the shop scene with Respite.Arrive or a level with Day.Enter, passing the
 * tips flag and extra save keys. The Open helper finds the live tip window. Clicking the window's
 * Next button saves the current tip as shown. It can then close the window, chain to the next tip,
 * or unlock a level feature such as monsters or barrels.
 */
using UnityEngine;
using Xunit;

public class TipTests : GameTest
{
	const string Next = "TipsWindow(Clone)/Window/Next";

	/// <summary>
	/// Returns null when no window exists, which lets the tests assert that a tip has closed.
	/// </summary>
	static TipsWindow Open { get { GameObject go = GameObject.Find("TipsWindow(Clone)"); return go != null ? go.GetComponent<TipsWindow>() : null; } }

	[Fact]
	public void ATipShowsOnceAtItsPlaceAndNextTipSavesIt()
	{
		Main main = Respite.Arrive(true);
		Assert.Equal(0, Open.CurTip);
		Assert.Equal("Tip 0", Play.Text("TipsWindow(Clone)/Window/Text"));
		Assert.Equal(new Vector3(6, 0, 0.7f), Open.TipsWindowTransform.transform.position);
		Assert.Equal(new Vector3(-0.884f, 0.57f, -0.05f), Open.TipsPointer.transform.localPosition);
		Play.Click(Next);
		Assert.Equal(1, PlayerPrefs.GetInt("TipShown0"));
		Assert.True(main.Tips[0].Shown);
		// The window must still exist right after the click and is gone only after the next step.
		Host.Step();
		Assert.Null(Open);
		// Tip 0 is already marked shown, so asking for it again must open nothing.
		main.ShowTips(0);
		Assert.Null(Open);
		main.ShowTips(9);
		Host.Step();
		Assert.Equal(9, Open.CurTip);
		// Tip 9 is shown without its pointer arrow.
		Assert.False(Open.TipsPointer.active);
	}

	[Fact]
	public void ShopWindowsCloseTheOpenTipAndShowTheirs()
	{
		Main main = Respite.Arrive(true);
		Respite.Open("ShowSpells");
		Assert.True(main.Tips[0].Shown);
		Assert.Equal(1, Open.CurTip);
		// Tip 1's window button must have no collider.
		Assert.Null(Open.TipsWindowButton.collider);
		Play.Click("MagicWindow(Clone)/Spell0");
		Play.Click("MagicSlots(Clone)/Slot0");
		Host.Step();
		Assert.Equal(2, Open.CurTip);
		Respite.Open("ShowRunes");
		Assert.Equal(1, PlayerPrefs.GetInt("TipShown2"));
		// Opening the rune shop while tip 2 is up must save tip 2 and replace it with tip 14.
		Assert.Equal(14, Open.CurTip);
	}

	[Fact]
	public void ANewTipClosesTheOneStillOpen()
	{
		Main main = Respite.Arrive(true, ("CurAdventureLevel", 1));
		// At adventure level 1 only one window may exist, showing tip 8 while tip 0 counts as
		// shown.
		Assert.Equal(1, Play.Count<TipsWindow>());
		Assert.Equal(8, Open.CurTip);
		Assert.True(main.Tips[0].Shown);
		Play.Click(Next);
		Host.Step();
		Assert.Null(Open);
	}

	[Fact]
	public void TipsOffShowNothingAndTheLanguageIsFollowed()
	{
		Main main = Respite.Arrive(false);
		Assert.Null(Open);
		main.CanShowTips = true;
		main.ChangeLanguage();
		main.ShowTips(3);
		Host.Step();
		Assert.Equal("Подсказка 3", Play.Text("TipsWindow(Clone)/Window/Text"));
	}

	[Fact]
	public void TheFirstDayWaitsForTheIntroAndItsTipsBeforeTheMonstersCome()
	{
		Level level = Day.Enter(0, true, ("TipShown0", 1));
		Assert.Equal("FirstLevel", GameObject.Find("GameCamera").animation.Playing);
		Assert.Null(Open);
		// Tip 5 appears only after the three-second intro animation.
		Host.Run(3);
		Assert.Equal(5, Open.CurTip);
		Play.Click(Next);
		Assert.Equal("FirstLevel2", GameObject.Find("GameCamera").animation.Playing);
		Host.Run(2.5f);
		Assert.Equal(6, Open.CurTip);
		Play.Click(Next);
		Host.Step();
		Assert.Equal(7, Open.CurTip);
		// Monsters stay off while tip 7 is open and are enabled by its Next click; one appears
		// within half a second.
		Assert.False(level.EnableMonsters);
		Assert.Empty(level.CurrentMonster);
		Play.Click(Next);
		Assert.True(level.EnableMonsters);
		Host.Run(0.5f);
		Assert.Single(level.CurrentMonster);
	}

	[Fact]
	public void WithTheIntroSeenTheFirstDayStartsAtOnce()
	{
		Level level = Day.Enter(0, true, ("TipShown0", 1), ("TipShown5", 1));
		Assert.True(level.EnableMonsters);
	}

	[Fact]
	public void TheBarrelTipOpensTheBarrels()
	{
		// The Next click on tip 15 must set CanBreakBarrel to true, even after the test has
		// cleared it.
		Level level = Day.Enter(Scenes.Game.BarrelsDay - 10, true, ("TipShown0", 1));
		Host.Step();
		Assert.Equal(15, Open.CurTip);
		level.CanBreakBarrel = false;
		Play.Click(Next);
		Assert.True(level.CanBreakBarrel);
	}
}
