// Stand-in for the game's level scenes and their prefabs (not the game's own): monsters, the player,
// the gates, the ground, the level GUI, spell and rune effects, and the Resources the scripts load.
// The world is seen from above by GameCamera: x runs from the monsters' entry (30) to the gates
// (55), z across the four lanes. Names and numbers are placeholders.
using System.Collections.Generic;
using UnityEngine;
using static Scenes.Build;

namespace Scenes
{
	public static partial class Prefabs
	{
		public static readonly float[] Lanes = { 5, 8, 11, 14 };

		static GameObject Effect(string name, GameObject parent = null)
		{
			GameObject go = Obj(name, parent, 0, 0);
			go.Add<ParticleSystem>();
			return go;
		}

		/// <summary>A monster: Enemy, its TargetPivot, a collider tagged Enemy, its animations; id 5 carries an aura.</summary>
		public static GameObject Monster(int id)
		{
			GameObject go = Obj("Monster" + id, null, 0, 0);
			go.transform.rotation = Quaternion.Euler(0, 90, 0);
			go.tag = "Enemy";
			go.Add<SphereCollider>().center = new Vector3(0, 1, 0);
			go.GetComponent<SphereCollider>().radius = 0.8f;
			go.Clips("Idle", "Walk", "Attack", "Damaged", "Dead");
			Enemy e = go.Add<Enemy>();
			e.Id = id;
			e.Name = id < MonsterNames.Length ? MonsterNames[id] : "Monster " + id;
			e.CurHp = 100 + 20 * id;
			e.Speed = 2;
			e.Damage = 10;
			e.DamageDelay = 1.5f;
			e.GatedDamageDelay = 0.5f;
			e.DistanceToGates = 1.5f;
			e.IdleAnim = "Idle";
			e.WalkAnim = "Walk";
			e.AttackAnim = "Attack";
			e.DamagedAnim = "Damaged";
			e.DeadAnim = "Dead";
			e.TargetPivot = Obj("TargetPivot", go, 0, 1).transform;
			e.DeadEffect = Effect("DeadEffect", go);
			e.InstantiateByY = -5;
			e.CanMove = true;
			e.DefaultSoundId = id % 4;
			e.DeadSoundId = 4 + id % 4;
			e.HaveTrophie = id >= 1 && id <= 6 ? id - 1 : -1;
			if (id == 5)
			{
				GameObject aura = Obj("Aura", go, 0, 0);
				aura.layer = 2;
				CapsuleCollider c = aura.Add<CapsuleCollider>();
				c.isTrigger = true;
				c.radius = 3;
				WalkSpeedAura a = aura.Add<WalkSpeedAura>();
				a.SpeedAura = a.AttakAura = a.DefenceAura = true;
				a.Particles = Effect("Particles", aura);
			}
			return go;
		}

		/// <summary>The sixteen spell effects, each with the children and components its script reads.</summary>
		static void SpellEffects(Main main)
		{
			GameObject hit = Effect("DamageEffect");
			hit.Add<BlizzardDamageEffect>().LifeTime = 1;
			hit.Add<LensFlare>();
			GameObject[] fx = new GameObject[16];
			for (int i = 0; i < 16; i++)
				fx[i] = Obj(SpellNames[i].Replace(" ", ""), null, 0, 0);
			fx[0].Add<ParticleSystem>();
			fx[0].Add<Fireball>();
			fx[1].Add<ParticleSystem>();
			fx[1].Add<FireBlast>().Plane = Obj("Plane", fx[1], 0, 0);
			Pyroball pyro = fx[2].Add<Pyroball>();
			pyro.Sphere = Obj("Sphere", fx[2], 0, 0);
			pyro.Sphere.Clips("PyroballIdle", "PyroballDestroy");
			pyro.Sphere.Add<LineRenderer>();
			fx[3].Add<ParticleSystem>();
			Trigger(fx[3].Add<BoxCollider>()).size = new Vector3(1, 6, 14);
			WallOfFire wall = fx[3].Add<WallOfFire>();
			wall.Casting = Effect("Casting", fx[3]);
			wall.Casting.Add<LensFlare>();
			fx[4].Add<ParticleSystem>();
			FrostBolt frost = fx[4].Add<FrostBolt>();
			frost.Bolt = Obj("Bolt", fx[4], 0, 0);
			frost.TimedEffect = Effect("TimedEffect", fx[4]);
			fx[5].Add<ParticleSystem>();
			IceBlock ice = fx[5].Add<IceBlock>();
			ice.Block = Obj("Block", fx[5], 0, 0);
			ice.Block.Clips("IceBlockInstantiate", "IceBlockDestroy");
			ice.EndBlockEffect = Effect("EndBlockEffect", fx[5]);
			ice.FrozenGates = Obj("FrozenGates", fx[5], 0, 0);
			Trigger(fx[6].Add<SphereCollider>());
			IceCover cover = fx[6].Add<IceCover>();
			cover.Cover = Obj("Cover", fx[6], 0, 0);
			cover.Effect = Effect("Effect", fx[6]);
			fx[7].Add<LensFlare>();
			Blizzard blizzard = fx[7].Add<Blizzard>();
			blizzard.Snow = Effect("Snow", fx[7]);
			blizzard.Storm = Effect("Storm", fx[7]);
			blizzard.DamageEffect = hit;
			fx[8].Add<ParticleSystem>();
			fx[8].Add<MindPower>().Casting = Obj("Casting", fx[8], 0, 0);
			fx[9].Clips("Roots");
			Roots roots = fx[9].Add<Roots>();
			roots.Casting = Obj("Casting", fx[9], 0, 0);
			roots.Casting.Add<ParticleEmitter>();
			roots.Mesh = Obj("Mesh", fx[9], 0, 0);
			roots.Mesh.Add<SkinnedMeshRenderer>();
			fx[10].Add<LineRenderer>();
			fx[10].Add<ChainLightning>().DamageEffect = hit;
			EarthQuake quake = fx[11].Add<EarthQuake>();
			quake.Grass = Quad("Grass", fx[11], 0, 0);
			quake.Particles = Effect("Particles", fx[11]);
			fx[12].Add<ParticleSystem>();
			fx[12].Add<MagicBoost>();
			fx[13].Add<DarkVortex>().Effect = Obj("Effect", fx[13], 0, 0);
			fx[13].GetComponent<DarkVortex>().Effect.Add<TrailRenderer>();
			fx[14].tag = "Summon";
			fx[14].Box(1, 2, 1);
			DarkGuardian guardian = fx[14].Add<DarkGuardian>();
			guardian.Model = Obj("Model", fx[14], 0, 0);
			guardian.Model.Clips("DevilInstantiate", "DevilIdle", "DevilWalk", "DevilAttack", "DevilDead");
			guardian.Effect = Effect("Effect", fx[14]);
			fx[15].Add<LensFlare>();
			SuperNova nova = fx[15].Add<SuperNova>();
			nova.Sphere = Obj("Sphere", fx[15], 0, 0);
			nova.Sphere.Clips("SuperNovaGrow");
			nova.Flash = Effect("Flash", fx[15]);
			nova.Stars = Effect("Stars", fx[15]);
			nova.Casting = Effect("Casting", fx[15]);
			for (int i = 0; i < 16; i++)
				main.Spells[i].SpellEffect = fx[i];

			PoisonRune poison = Obj("PoisonRune", null, 0, 0).Add<PoisonRune>();
			poison.CastEffect1 = Effect("CastEffect1", poison.gameObject);
			poison.CastEffect2 = Effect("CastEffect2", poison.gameObject);
			poison.DamageEffect = Effect("DamageEffect", poison.gameObject);
			main.Runes[0].RuneEffect = poison.gameObject;
			main.Runes[2].RuneEffect = Effect("Spring");
			GameObject lane = Obj("DarkVortexRune", null, 0, 0);
			Trigger(lane.Add<SphereCollider>()).radius = 1;
			lane.Add<DarkVortexRune>().Effect = Obj("Effect", lane, 0, 0);
			main.Runes[3].RuneEffect = lane;
		}

		static T Trigger<T>(T c) where T : Collider
		{
			c.isTrigger = true;
			return c;
		}

		/// <summary>GUIElements 4 (level failed), 8 (pause) and 10 (collected crystals).</summary>
		static void LevelWindows(Main main)
		{
			GameObject failed = Window("LevelFailedWindow", null);
			Language(Obj("Title", failed, 0, 0.5f), "Level failed", "Уровень провален");
			Button("Restart", "ConfirmRestartGame", failed, -3, -1, "Restart", "Заново");
			Button("Exit", "ConfirmExitGame", failed, -3, -2, "Exit", "Выход");
			main.GUIElements[4] = failed;
			GameObject pause = Window("PauseWindow", null);
			string[] methods = { "ResumeGame", "Options", "ConfirmRestartGame", "ConfirmExitGame" };
			for (int i = 0; i < methods.Length; i++)
				Button(methods[i], methods[i], pause, -3, 0.5f - i);
			main.GUIElements[8] = pause;
			GameObject collected = Obj("CollectedCrystals", null, -4, 0.5f, -1);
			collected.Clips("CrystalsTakenAnimText");
			Text("CrystalsCount", collected, 0, 0);
			main.GUIElements[10] = collected;
		}

		/// <summary>The Resources that the scripts load by name.</summary>
		public static void Resources()
		{
			GameObject crystal = Obj("Crystal", null, 0, 0).Box(0.6f, 0.6f, 0.6f);
			crystal.tag = "Crystal";
			crystal.Clips("CrystalTaken");
			crystal.Add<ParticleSystem>();
			crystal.Add<CrystalDrop>().Crystal = Obj("Mesh", crystal, 0, 0);
			Host.Resource("Crystal", crystal);
			Host.Resource("ManaBubbles", Effect("ManaBubbles"));
			foreach (string name in new[] { "BarrelBreaked", "BarrelExplosion", "InstEffect", "TrophieTaken" })
				Host.Resource(name, Obj(name, null, 0, 0));
		}
	}

	public static partial class Game
	{
		/// <summary>Day d (scene 10 + d): 3 + d / 8 monsters three seconds apart, the third grows in place.</summary>
		static LevelMonsters[] Waves(int day)
		{
			LevelMonsters[] waves = new LevelMonsters[3 + day / 8];
			for (int i = 0; i < waves.Length; i++)
				waves[i] = new LevelMonsters { Id = i % 3, StartTime = 3 * i, Line = i % 4, Instantly = i == 2 };
			return waves;
		}

		/// <summary>
		/// A level: the GUI (mana bar, rune icon, pause button) before the main camera, the world before
		/// GameCamera: the Monsters with Level, the gates, the player and the ground on layer 10.
		/// </summary>
		static Level Level(GameObject main, GameObject[] monsters, GameObject border)
		{
			Common(main).transform.position = new Vector3(0, -3.5f, -10);
			GameObject mp = Obj("MpIndicator", null, -6, 0.5f);
			Quad("Bar", Obj("Line", mp, 0, 0), 0, 0);
			Quad("RuneEffectTexture", mp, 1, 0).Clips("RuneEffectShow");
			Button("LevelMenu", "ShowPauseWindow", Obj("Buttons", Obj("LevelMenu", null, 0, 0), 0, 0), 6.5f, 0.8f);

			GameObject cam = Obj("GameCamera", null, 45, 10, 11);
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);
			cam.Add<Camera>().orthographicSize = 9;
			cam.Clips("FirstLevel=3", "FirstLevel2=2", "SecondLevel", "ThirdLevel", "LastLevel", "LevelFailed", "EndLevel",
				"CameraStartBonusBottlesLevel", "CameraShakeLevelBonusBottlesLevel", "CameraShakeLevelOnce");
			Level level = Obj("Monsters", null, 0, 0).Add<Level>();
			level.Monsters = monsters;
			level.LinesPosZ = Prefabs.Lanes;
			level.CurrentMonster = new List<GameObject>();
			level.LevelMusicId = 1;
			level.LevelAmbientId = 3;
			level.LoopMusic = true;

			GameObject gates = Obj("Gates", null, 55, -5, 10).Box(1, 4, 16);
			gates.tag = "Gates";
			gates.Add<Gates>().Hp = 300;
			gates.Clips("GatesDamaged", "GatesDead");
			Obj("GatesDestroyed", gates, 0, 0).Add<ParticleSystem>();
			GameObject ground = Obj("AreaCollider", null, 45, -6.5f, 8.5f).Box(40, 1, 13);
			ground.layer = 10;

			GameObject player = Obj("Player", null, 57, -5, 11);
			player.tag = "Player";
			player.Add<SphereCollider>().center = new Vector3(0, 1, 0);
			player.Clips("PlayerIdle", "PlayerCast0", "PlayerCast1", "PlayerCast2", "PlayerCast3", "PlayerCast4", "PlayerWin");
			GameObject bone = player;
			foreach (string b in new[] { "Bip001", "Bip001 Pelvis", "Bip001 Spine", "Bip001 Spine1", "Bip001 Neck", "Bip001 L Clavicle",
				"Bip001 L UpperArm", "Bip001 L Forearm", "Bip001 L Hand", "PlayerLHand" })
				bone = Obj(b, bone, 0, b == "Bip001" ? 1 : 0.1f);
			Player p = player.Add<Player>();
			p.SelectMonsterBorder = border;
			for (int i = 0; i < 4; i++)
			{
				p.SlotMeshColorGray[i] = new Color(0.5f, 0.5f, 0.5f, 1);
				p.SlotMeshColorDefault[i] = Color.white;
			}
			return level;
		}

		static void Day(GameObject main, GameObject[] monsters, GameObject border, int day)
		{
			Level level = Level(main, monsters, border);
			level.LevMonsters = Waves(day);
			level.RandomCrystalSet = true;
			level.CrystalsOnLevel = 3;
			level.EnableMonsters = day != 0;
		}

		/// <summary>Scene 4: survival, with its timer.</summary>
		static void Survival(GameObject main, GameObject[] monsters, GameObject border)
		{
			Level(main, monsters, border).EnableMonsters = true;
			Timer timer = Obj("Timer", null, 0, 0.8f).Add<Timer>();
			timer.Min = Text("Min", timer.gameObject, -0.3f, 0);
			timer.Sec = Text("Sec", timer.gameObject, 0.3f, 0);
		}

		/// <summary>The bonus-barrels day: sixteen barrels tagged Barrel under the Monsters' first child.</summary>
		static void Barrels(GameObject main, GameObject[] monsters, GameObject border)
		{
			Level level = Level(main, monsters, border);
			level.BonusBottlesLevel = true;
			GameObject barrels = Obj("Barrels", level.gameObject, 0, 0);
			for (int i = 0; i < 16; i++)
			{
				GameObject barrel = Obj("Barrel" + i, barrels, 38 + 3 * (i % 4), -5, 5 + 3 * (i / 4)).Box(1, 1.5f, 1);
				barrel.tag = "Barrel";
				barrel.Add<MagicButton>().Id = i;
			}
		}

		/// <summary>Scene 67: the adventure completed.</summary>
		static void Completion(GameObject main)
		{
			Common(main);
			Language(Obj("Title", null, 0, 2), "The end", "Конец");
		}
	}
}
