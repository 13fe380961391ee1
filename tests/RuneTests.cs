/*
 * Checks each rune's proc during a battle with one spell slotted. Start saves the rune as
 * available, bought and in rune slot 0, then keeps the level and three stopped monsters in static
 * fields. The tests read these fields, so they run one at a time. CastUntil repeats a cast up to
 * 60 times, clearing slot 0's cooldown and refilling mana before each one, until Shown sees the
 * rune icon animating with that rune's UVs. It then expects an Effect6 one-shot.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Slotted runes proc by chance: each test casts until its rune shows its icon, then reads the effect.</summary>
public class RuneTests : GameTest
{
	static Level level;
	static Enemy[] e;

	static Player Start(int rune, int spell)
	{
		level = Battle.Start(new[] { spell }, ("RuneAvilable" + rune, 1), ("RuneBought" + rune, 1), ("RuneInSlotNow" + rune, 0));
		// Stops the first three monsters at x 45, 48 and 50 in lanes 0, 1 and 2.
		e = Battle.Place(level, 45, 48, 50);
		Battle.Select(0);
		return Battle.Player;
	}

	static bool Shown(int rune)
	{
		GameObject icon = GameObject.Find("MpIndicator/RuneEffectTexture");
		return icon.animation.Playing != null && icon.GetComponent<MeshFilter>().mesh.uv[0].Equals(Play.Main.Runes[rune].AtlasUv[0]);
	}

	/// <summary>Casts (with the cooldown cleared in between) until the rune procs.</summary>
	static void CastUntil(int rune, Action cast, Action before = null)
	{
		for (int i = 0; i < 60 && !Shown(rune); i++)
		{
			GameObject.Find("MagicSlots(Clone)/Slot0").GetComponent<MagicSlot>().Cooldown = 0;
			Battle.Player.CurMana = Battle.Player.MaxMana;
			if (before != null)
				before();
			cast();
		}
		Assert.True(Shown(rune));
		Assert.Equal("Effect6", Play.Main.GetComponent<SoundBox>().SoundEffects.audio.OneShots.Last(c => c.name == "Effect6").name);
	}

	static void TapFirst() { Assert.True(Host.Click(e[0].gameObject)); }

	[Fact]
	public void PoisonTakesFivePercentOfMaxHpEachSecond()
	{
		Start(0, 9);
		CastUntil(0, TapFirst);
		Enemy poisoned = GameObject.Find("PoisonRune(Clone)").GetComponent<PoisonRune>().EnemyObj.GetComponent<Enemy>();
		int hp = poisoned.CurHp;
		Host.Run(3.85f);
		// 3.85 s holds four ticks of 5% of max hp, rounded; for max hp 200 that is 4 × 10 = 40.
		Assert.Equal(hp - 4 * Mathf.RoundToInt(poisoned.MaxHp * 0.05f), poisoned.CurHp);
	}

	[Fact]
	public void BelowHalfManaACastMayCostOne()
	{
		Player player = Start(1, 9);
		int before = 0;
		// Mana is set to 40 before each cast, and the proc makes the cast cost only 1.
		CastUntil(1, TapFirst, () => before = player.CurMana = 40);
		Assert.Equal(before - 1, player.CurMana);
	}

	[Fact]
	public void AnAttackOnTheGatesMayKnockTheMonsterBack()
	{
		Start(2, 0);
		// Moved to x 53.5, where it attacks the gates; seconds are run until the knockback rune
		// shows and the monster has moved back.
		e[0].transform.position = new Vector3(53.5f, -5, 5);
		for (int i = 0; i < 60 && !Shown(2); i++)
			Host.Run(1);
		Assert.True(Shown(2));
		Assert.Equal(e[0].MaxHp - 1, e[0].CurHp);
		Assert.True(e[0].transform.position.x < 53.5f);
	}

	[Fact]
	public void LateSpellsMaySendAVortexDownALane()
	{
		Player player = Start(3, 12);
		CastUntil(3, () => Assert.True(Host.Click(player.gameObject)));
		GameObject vortex = GameObject.Find("DarkVortexRune(Clone)");
		// The vortex's z is a lane value, and Lanes maps it back to the monster placed in that
		// lane.
		Enemy hit = e[Array.IndexOf(Scenes.Prefabs.Lanes, vortex.transform.position.z)];
		Host.Run(2);
		// After 2 s that monster has lost 20% of its max hp, rounded.
		Assert.Equal(hit.MaxHp - Mathf.RoundToInt(hit.MaxHp * 0.2f), hit.CurHp);
		Host.Run(3);
		Assert.Null(GameObject.Find("DarkVortexRune(Clone)"));
	}

	[Fact]
	public void DamageMayBeRaisedByAThird()
	{
		Start(4, 0);
		CastUntil(4, TapFirst, () =>
		{
			Host.Run(1.5f);
			// The wait lets the previous fireball land before hp is reset, so the next measurement
			// holds only the proc'd hit.
			e[0].CurHp = 10000;
		});
		int hp = e[0].CurHp;
		Host.Run(1.5f);
		Assert.Equal(hp - 52, e[0].CurHp);
	}

	[Fact]
	public void TheCooldownMayLastOneSecond()
	{
		Start(5, 11);
		CastUntil(5, () => Battle.TapWorld(new Vector3(45, -6, 6)));
		// With the proc, the cooldown is set to one second and is read a frame or so later.
		Assert.InRange(GameObject.Find("MagicSlots(Clone)/Slot0").GetComponent<MagicSlot>().Cooldown, 0.9f, 1);
	}
}
