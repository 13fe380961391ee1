/*
 * Checks each spell by casting it from slot 0 in a battle and reading the result back. Cast starts
 * the battle with the spell and any extra prefs, places and stops monsters at the given x values,
 * selects slot 0 and runs the tap action. OnTarget clicks the first monster, and OnGround taps the
 * ground at y -6 and the given x and z through the game camera. Results are hp lost against MaxHp,
 * speed or flags, read after Host.Run calls whose lengths cover a set number of ticks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each spell cast through its slot and a tap, its result read back from the monsters, player or gates.</summary>
public class SpellTests : GameTest
{
	static Enemy[] Cast(int spell, float[] xs, System.Action<Level, Enemy[]> tap, params (string, int)[] prefs)
	{
		Level level = Battle.Start(new[] { spell }, prefs);
		Enemy[] e = Battle.Place(level, xs);
		Battle.Select(0);
		tap(level, e);
		return e;
	}

	static Enemy[] OnTarget(int spell, params float[] xs) { return Cast(spell, xs, (l, e) => Assert.True(Host.Click(e[0].gameObject))); }

	static Enemy[] OnGround(int spell, float x, float z, params float[] xs) { return Cast(spell, xs, (l, e) => Battle.TapWorld(new Vector3(x, -6, z))); }

	[Fact]
	public void WithItsTalentFireballSometimesHitsTwice()
	{
		// The tap is left to the loop, which resets hp and cooldown before each try until one cast
		// costs 80, the double hit; 20 tries bound the random proc.
		Enemy[] e = Cast(0, new float[] { 45 }, (l, m) => { }, ("TalentLearned0", 1));
		e[0].CurHp = 10000;
		for (int i = 0; i < 20 && e[0].CurHp != 10000 - 80; i++)
		{
			e[0].CurHp = 10000;
			GameObject.Find("MagicSlots(Clone)/Slot0").GetComponent<MagicSlot>().Cooldown = 0;
			Assert.True(Host.Click(e[0].gameObject));
			Host.Run(1.5f);
		}
		Assert.Equal(10000 - 80, e[0].CurHp);
		Assert.Equal("Effect13", Play.Main.GetComponent<SoundBox>().SoundEffects.audio.OneShots[^1].name);
	}

	[Fact]
	public void FrostBoltHurtsAndSlowsThenGivesTheSpeedBack()
	{
		Enemy[] e = OnTarget(4, 45);
		e[0].Speed = 2;
		Host.Run(1);
		Assert.Equal(e[0].MaxHp - 30, e[0].CurHp);
		// The slow halves speed 2 to 1, and speed 2 is given back once the effect ends.
		Assert.Equal(1f, e[0].Speed, 3);
		Host.Run(5);
		Assert.Equal(2f, e[0].Speed, 3);
	}

	[Fact]
	public void IceBlockHoldsTheTargetAndHurtsItEachSecond()
	{
		Enemy[] e = OnTarget(5, 45);
		Host.Run(1);
		Assert.False(e[0].CanMove);
		Host.Run(6.5f);
		Assert.True(e[0].CanMove);
		Host.Run(1);
		Assert.Equal(0, Play.Count<IceBlock>());
		// Six ticks of 10 before the block is gone.
		Assert.Equal(e[0].MaxHp - 6 * 10, e[0].CurHp);
	}

	[Fact]
	public void WithItsTalentIceBlockFreezesTheGates()
	{
		Level level = Battle.Start(new[] { 5 }, ("TalentLearned5", 1));
		Battle.Select(0);
		Gates gates = GameObject.Find("Gates").GetComponent<Gates>();
		// Tapping the gates freezes them: 10 damage becomes 5, and a blow above their remaining hp
		// does not kill them until the freeze ends after about 15 s.
		Battle.TapWorld(new Vector3(55, -3, 10));
		Assert.True(gates.DoubleDefence);
		int hp = gates.Hp;
		gates.GatesDamaged(10, 0);
		Assert.Equal(hp - 5, gates.Hp);
		gates.GatesDamaged(gates.Hp + 2, 0);
		Assert.False(gates.IsDead);
		Host.Run(15.1f);
		Assert.False(gates.DoubleDefence);
		Assert.Null(GameObject.Find("Gates/FrozenGates(Clone)"));
	}

	[Fact]
	public void RootsHoldTheTargetForFifteenSeconds()
	{
		Enemy[] e = OnTarget(9, 45);
		Host.Run(1);
		Assert.True(e[0].Roots);
		Host.Run(15);
		Assert.False(e[0].Roots);
	}

	[Fact]
	public void ChainLightningStrikesItsTargetOnceAndJumpsToTheOthersNearby()
	{
		// As deep into survival: 300 monsters came and went before these.
		Enemy[] e = Cast(10, new float[] { 45, 46, 52 }, (l, m) => { l.CurrentMonster.InsertRange(0, new GameObject[300]); Assert.True(Host.Click(m[0].gameObject)); });
		Host.Run(3);
		// e[1] at x 46 takes a jump, while e[2] at x 52 is too far away.
		Assert.Equal(e[0].MaxHp - 40, e[0].CurHp);
		Assert.Equal(e[1].MaxHp - 40, e[1].CurHp);
		Assert.Equal(e[2].MaxHp, e[2].CurHp);
	}

	[Fact]
	public void DarkVortexHurtsTheOthersAroundItsTarget()
	{
		Enemy[] e = OnTarget(13, 45, 45, 52);
		// e[1] moves next to the target at z 6; the target is unharmed and its neighbour takes
		// three ticks of 10.
		e[1].transform.position = new Vector3(46, -5, 6);
		Host.Run(2.05f);
		Assert.Equal(e[0].MaxHp, e[0].CurHp);
		Assert.Equal(e[1].MaxHp - 3 * 10, e[1].CurHp);
		Assert.Equal(e[2].MaxHp, e[2].CurHp);
	}

	[Fact]
	public void FireBlastHurtsEveryMonsterWithinItsRadius()
	{
		// Centred at x 45, z 6: monsters at 45 and 46 are inside the radius and the one at 52 is
		// outside.
		Enemy[] e = OnGround(1, 45, 6, 45, 46, 52);
		Host.Run(1);
		Assert.Equal(e[0].MaxHp - 50, e[0].CurHp);
		Assert.Equal(e[1].MaxHp - 50, e[1].CurHp);
		Assert.Equal(e[2].MaxHp, e[2].CurHp);
	}

	[Fact]
	public void PyroballZapsOneMonsterInReachEachSecond()
	{
		Enemy[] e = OnGround(2, 45, 6, 45, 52);
		// 3.65 s gives three zaps of 20 to the monster in reach, and none to the one at x 52.
		Host.Run(3.65f);
		Assert.Equal(e[0].MaxHp - 3 * 20, e[0].CurHp);
		Assert.Equal(e[1].MaxHp, e[1].CurHp);
	}

	[Fact]
	public void WithItsTalentPyroballZapsTwiceASecond()
	{
		Enemy[] e = Cast(2, new float[] { 45 }, (l, m) => Battle.TapWorld(new Vector3(45, -6, 6)), ("TalentLearned2", 1));
		// With the talent, 3.3 s gives four zaps.
		Host.Run(3.3f);
		Assert.Equal(e[0].MaxHp - 4 * 20, e[0].CurHp);
	}

	[Fact]
	public void WallOfFireHurtsWhoWalksInAndBurnsIt()
	{
		Enemy[] e = OnGround(3, 47, 8, 44, 44);
		// Both walk into the wall at x 47. e[1] is then killed so the test can check that its
		// burning effect is removed.
		e[0].Speed = e[1].Speed = 2;
		Host.Run(1.5f);
		Assert.Equal(e[0].MaxHp - 15, e[0].CurHp);
		e[1].TakeDamage(100000);
		Host.Run(5.5f);
		// e[0] takes five ticks of 15 in all.
		Assert.Equal(e[0].MaxHp - 5 * 15, e[0].CurHp);
		Assert.Null(e[1].transform.Find("Casting(Clone)"));
	}

	[Fact]
	public void IceCoverSlowsWhoIsInsideAndGivesItBack()
	{
		Enemy[] e = OnGround(6, 45, 5, 45, 45);
		e[0].MaxSpeed = e[0].Speed = 2;
		// e[1] shares e[0]'s spot and dies inside the cover, which must still give e[0] its speed
		// back and then vanish.
		e[1].transform.position = e[0].transform.position;
		Host.Run(1);
		Assert.Equal(1.5f, e[0].Speed, 3);
		e[1].TakeDamage(100000);
		Host.Run(10);
		Assert.Equal(2f, e[0].Speed, 3);
		Assert.Equal(0, Play.Count<IceCover>());
	}

	[Fact]
	public void BlizzardHurtsEveryMonster()
	{
		Enemy[] e = OnGround(7, 45, 6, 40, 52);
		Host.Run(6);
		// Both monsters, at x 40 and x 52, lose 35.
		Assert.All(e.Take(2), m => Assert.Equal(m.MaxHp - 35, m.CurHp));
	}

	[Fact]
	public void EarthQuakeHurtsEveryMonsterWithinDamageAndTwiceIt()
	{
		Enemy[] e = OnGround(11, 45, 6, 45, 50, 52);
		Host.Run(7);
		// Each of the three loses between 25 and 49.
		Assert.All(e, m => Assert.InRange(m.MaxHp - m.CurHp, 25, 49));
	}

	[Fact]
	public void DarkGuardianSeeksAMonsterAndHitsIt()
	{
		// The guardian lands at x 45 by e[0] and ends within 1.5 of it, while the monsters at 32
		// and 33 stay far off.
		Enemy[] e = OnGround(14, 45, 6, 45, 32, 33);
		Host.Run(8);
		Assert.True(e[0].CurHp <= e[0].MaxHp - 20);
		Assert.True(Vector3.Distance(GameObject.Find("DarkGuardian(Clone)").transform.position, e[0].transform.position) < 1.5f);
	}

	[Fact]
	public void SuperNovaFinishesWoundedMonstersWithItsTalent()
	{
		Enemy[] e = Cast(15, new float[] { 45, 50, 52 }, (l, m) => Battle.TapWorld(new Vector3(45, -6, 6)), ("TalentLearned15", 1));
		// At half hp, e[0] is finished off by the talent, while e[2] at full hp loses 150.
		e[0].CurHp = e[0].MaxHp / 2;
		Host.Run(4.5f);
		Assert.True(e[0].IsDead);
		Assert.Equal(e[2].MaxHp - 150, e[2].CurHp);
	}

	[Fact]
	public void MindPowerGivesManaEachSecond()
	{
		Player player = null;
		// An empty xs places no monsters, and clicking the player casts the spell on the player.
		Cast(8, new float[0], (l, e) => { player = Battle.Player; Assert.True(Host.Click(player.gameObject)); });
		// Regeneration is switched off, so 5.7 s adds exactly five ticks of 5.
		player.ManaReg = 0;
		player.CurMana = 50;
		Host.Run(5.7f);
		Assert.Equal(50 + 5 * 5, player.CurMana);
	}

	[Fact]
	public void MagicBoostRaisesTheDamageForFifteenSeconds()
	{
		Player player = null;
		// The menu camera finds nothing behind the player: the self-cast still happens.
		Cast(12, new float[0], (l, e) => { player = Battle.Player; GameObject.Find("Backdrop").active = false; Assert.True(Host.Click(player.gameObject)); });
		Host.Run(1);
		// The factor is 1.25 during the boost and back to 1 after 15 more seconds.
		Assert.Equal(1.25f, player.DamageFactor, 3);
		Host.Run(15);
		Assert.Equal(1f, player.DamageFactor, 3);
	}
}
