/*
 * Checks spell casting in a battle through the test harness. Battle.Start sets up a level from a
 * slot array and optional preference pairs, and Battle.Select picks a slot. Host.Click taps an
 * object and Host.Run advances game time. The tests then assert mana, cooldowns, animations and
 * saved PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class CastingTests : GameTest
{
	[Fact]
	public void ATapOnAnEnemyCastsTheSelectedSlotsSpell()
	{
		Level level = Battle.Start(new[] { 0 });
		Enemy[] e = Battle.Place(level, 45);
		Player player = Battle.Player;
		Battle.Select(0);
		GameObject slot = GameObject.Find("MagicSlots(Clone)/Slot0");
		Assert.Equal(0.02f, slot.transform.localPosition.y, 3);
		Assert.True(Play.Main.MagicSlots.GetComponent<SlotsWindow>().SelectBorder.active);
		int mana = player.CurMana;
		Assert.True(Host.Click(e[0].gameObject));
		Assert.Equal(mana - 10, player.CurMana);
		Assert.InRange(slot.GetComponent<MagicSlot>().Cooldown, 1.9f, 2);
		Assert.Equal("PlayerCast0", player.animation.Playing);
		Assert.Equal(1, PlayerPrefs.GetInt("TalentUses0"));
		// This tap comes while the cooldown from the first cast is still running, so mana is
		// expected to stay at mana - 10.
		Assert.True(Host.Click(e[0].gameObject));
		Assert.Equal(mana - 10, player.CurMana);
		Host.Run(1.5f);
		Assert.Equal(e[0].MaxHp - 40, e[0].CurHp);
		Assert.Equal(mana, player.CurMana);
	}

	[Fact]
	public void ManaRegeneratesToItsMaximumAndItsBarBlinksWhenLowAndSlotsTurnGray()
	{
		Level level = Battle.Start(new[] { 0, 7 }, ("StaffBought1", 1), ("CurrentStaff", 1));
		Player player = Battle.Player;
		Assert.Equal(150, player.MaxMana);
		Assert.Equal(9, player.ManaReg);
		Assert.Equal(1.1f, player.DamageFactor, 3);
		player.CurMana = 12;
		Host.Run(0.5f);
		MeshFilter bar = GameObject.Find("MpIndicator/Line").transform.GetChild(0).GetComponent<MeshFilter>();
		Assert.True(bar.mesh.colors[0].a < 1);
		Assert.Equal(player.SlotMeshColorGray[0], GameObject.Find("MagicSlots(Clone)/Slot1/SpellTexture").GetComponent<MeshFilter>().mesh.colors[0]);
		Assert.Equal(player.SlotMeshColorDefault[0], GameObject.Find("MagicSlots(Clone)/Slot0/SpellTexture").GetComponent<MeshFilter>().mesh.colors[0]);
		Battle.Select(1);
		Assert.True(Host.Click(Day.Spawned(level)[0].gameObject));
		Assert.Equal("GUISound1", Play.Main.GetComponent<SoundBox>().SoundGUI.audio.OneShots[^1].name);
		// At ManaReg 9, twenty seconds add about 180, more than enough to fill from 12. Ending at
		// exactly 150 shows that mana stops at MaxMana.
		Host.Run(20);
		Assert.Equal(150, player.CurMana);
		Assert.Equal(1f, GameObject.Find("MpIndicator/Line").transform.localScale.x, 2);
		Assert.Equal(1f, bar.mesh.colors[0].a);
	}

	[Fact]
	public void ReachingTheUsesLearnsTheTalentAndAllSixteenGrantAReward()
	{
		// TalentUses0 starts at 19, so one cast reaches 20 and learns talent 0. Talents 1 to 15
		// are preset, so that learning completes all sixteen.
		var prefs = new System.Collections.Generic.List<(string, int)> { ("TalentUses0", 19) };
		for (int i = 1; i < 16; i++)
			prefs.Add(("TalentLearned" + i, 1));
		Level level = Battle.Start(new[] { 0 }, prefs.ToArray());
		Battle.Select(0);
		Host.Click(Battle.Place(level, 45)[0].gameObject);
		Assert.True(Main.TalentLearned[0]);
		Assert.Equal(1, PlayerPrefs.GetInt("TalentLearned0"));
		Assert.Equal(20, PlayerPrefs.GetInt("TalentUses0"));
		Assert.NotNull(GameObject.Find("LearnedTalent(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("RewardGranted5"));
		Host.Run(5.1f);
		Assert.Null(GameObject.Find("LearnedTalent(Clone)"));
	}
}
