/*
 * Tests enemy behaviour in a started battle. Out starts one with slot array {0} and places one
 * enemy per x value, and Spawn adds further monsters from the level's prefab list. Each test then
 * damages, moves or waits on enemies through Host.Step and Host.Run. It checks hp, drops, auras,
 * gates and saved rewards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	static Enemy[] Out(params float[] xs) { return Battle.Place(Battle.Start(new[] { 0 }), xs); }

	static Enemy Spawn(int id, float x, float z)
	{
		Level level = GameObject.Find("Monsters").GetComponent<Level>();
		// Instantiates prefab id at (x, -5, z), turned 90 degrees about y, and adds it to
		// CurrentMonster so the level tracks it like its own spawns.
		GameObject m = (GameObject)Object.Instantiate(level.Monsters[id], new Vector3(x, -5, z), Quaternion.Euler(0, 90, 0));
		level.CurrentMonster.Add(m);
		return m.GetComponent<Enemy>();
	}

	[Fact]
	public void DefenceLessensDamageButALethalHitKills()
	{
		Enemy[] e = Out(45, 40, 35);
		e[0].Defence = 0.5f;
		// Defence 0.5 halves the hit: 10 damage removes 5 HP.
		e[0].TakeDamage(10);
		Assert.Equal(e[0].MaxHp - 5, e[0].CurHp);
		e[0].TakeDamage(e[0].CurHp);
		Assert.True(e[0].IsDead);
		e[2].TakeDamage(100000);
		Assert.False(e[2].IsDead);
	}

	[Fact]
	public void ADeathDropsCrystalsAndATrophyOnceThenTheCorpseSinksAndGoes()
	{
		Enemy[] e = Out(45, 46);
		e[1].HaveCrystals = 2;
		e[1].TakeDamage(100000);
		Host.Step();
		Assert.Equal(2, Object.FindSceneObjectsOfType(typeof(CrystalDrop)).Length);
		Assert.Equal(1, PlayerPrefs.GetInt("TrophieOpen0"));
		Assert.True(GameObject.Find("Trophie0(Clone)").GetComponent<Trophie>().IsInLevel);
		Spawn(1, 47, 8).TakeDamage(100000);
		Host.Step();
		// The second death, of a spawned Monster1, must not add another trophy, so exactly one
		// Trophie remains.
		Assert.Single(Object.FindSceneObjectsOfType(typeof(Trophie)));
		Host.Run(6);
		Assert.True(e[1].transform.position.y < -5);
		Host.Run(2.1f);
		// Uses ==, whose Object operator treats the destroyed enemy as null.
		Assert.True(e[1] == null);
	}

	[Fact]
	public void SomeDeathsReleaseManaBubbles()
	{
		Out(45);
		Player player = Battle.Player;
		player.ManaReg = 0;
		for (int i = 0; i < 40 && GameObject.Find("ManaBubbles(Clone)") == null; i++)
		{
			// Regeneration is zeroed and mana is reset to 50 before each kill, so the expected 60
			// is credited to the released bubble.
			player.CurMana = 50;
			Spawn(0, 45, 5).TakeDamage(100000);
		}
		Assert.Equal(60, player.CurMana);
	}

	[Fact]
	public void RootsBreakOnSomeHitsUnlessTheirTalentIsLearned()
	{
		Enemy[] e = Out(45, 46);
		// Huge HP keeps both enemies alive through the hits. With talent 9 learned, 40 hits must
		// leave the roots in place. Without it, at most 40 hits must break them.
		e[0].CurHp = e[1].CurHp = 100000;
		e[0].Roots = e[1].Roots = true;
		Main.TalentLearned[9] = true;
		for (int i = 0; i < 40; i++)
			e[0].TakeDamage(1);
		Assert.True(e[0].Roots);
		Main.TalentLearned[9] = false;
		for (int i = 0; i < 40 && e[1].Roots; i++)
			e[1].TakeDamage(1);
		Assert.False(e[1].Roots);
	}

	[Fact]
	public void SixtySecondsInRootsGrantAReward()
	{
		// All three stand still, so the gates hold and time runs at full speed.
		Enemy[] e = Out(45, 40, 35);
		e[0].Roots = true;
		Host.Run(59);
		Assert.False(PlayerPrefs.HasKey("RewardGranted2"));
		Host.Run(1.5f);
		Assert.True(PlayerPrefs.HasKey("RewardGranted2"));
	}

	[Fact]
	public void AnAuraRaisesWhoEntersAndTakesItBackOnLeaving()
	{
		Enemy[] e = Out(40, 30);
		Spawn(5, 45, 5).Speed = 0;
		float speed = e[0].MaxSpeed = e[0].Speed = 1;
		e[1].Defence = 0.5f;
		Host.Step();
		Assert.Equal(speed, e[0].Speed);
		// Both are moved next to the aura monster, which is held at (45, -5, 5) by speed 0.
		// Inside, speed and damage rise 1.5 times and defence becomes 0.5.
		e[0].transform.position = e[1].transform.position = new Vector3(44, -5, 5);
		Host.Step();
		Assert.Equal(1.5f, e[0].Speed, 3);
		Assert.Equal(e[0].MaxDamage * 1.5f, e[0].Damage, 3);
		Assert.Equal(0.5f, e[0].Defence);
		e[0].transform.position = e[1].transform.position = new Vector3(30, -5, 5);
		Host.Step();
		Assert.Equal(1f, e[0].Speed, 3);
		Assert.Equal(0f, e[0].Defence);
		// Its own defence is not the aura's to take.
		Assert.Equal(0.5f, e[1].Defence);
	}

	[Fact]
	public void GatesLoseHpAndBreakAtZero()
	{
		Out(45);
		Gates gates = GameObject.Find("Gates").GetComponent<Gates>();
		gates.GatesDamaged(10, 0);
		// Hp starts at 300 here, so 10 damage leaves 290, and the next 290 bring it to zero.
		Assert.Equal(290, gates.Hp);
		Host.Step();
		Assert.Equal("GatesDamaged", gates.animation.Playing);
		gates.GatesDamaged(290, 0);
		Assert.True(gates.IsDead);
		Assert.Equal("GatesDead", gates.animation.Playing);
		Assert.Equal(20, gates.transform.Find("GatesDestroyed").GetComponent<ParticleSystem>().Emitted);
	}

	[Fact]
	public void ATappedCrystalIsCountedAndGoes()
	{
		Enemy[] e = Out(45);
		e[0].HaveCrystals = 1;
		e[0].TakeDamage(100000);
		Host.Step();
		Assert.True(Play.ClickAny("Crystal(Clone)"));
		Level level = GameObject.Find("Monsters").GetComponent<Level>();
		Assert.Equal(1, level.CurrentTakenCrystals);
		Assert.Equal("CrystalTaken", GameObject.Find("Crystal(Clone)").animation.Playing);
		Host.Run(1.1f);
		Assert.Null(GameObject.Find("Crystal(Clone)"));
	}

	[Fact]
	public void TakingTheLastTrophyGrantsTheReward()
	{
		Enemy[] e = Out(45, 46);
		for (int i = 1; i < 6; i++)
			PlayerPrefs.SetInt("TrophieOpen" + i, 1);
		e[1].TakeDamage(100000);
		Host.Step();
		Assert.True(Play.ClickAny("Trophie0(Clone)"));
		Assert.True(PlayerPrefs.HasKey("RewardGranted3"));
		Host.Run(1);
		Assert.Null(GameObject.Find("Trophie0(Clone)"));
	}
}
