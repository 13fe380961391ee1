// Stand-in for the game's scenes (not the game's own): registers with the engine stand-in's host a
// builder for every scene the game loads, and the Resources prefabs. Only what the scripts look up.
using UnityEngine;
using static Scenes.Build;

namespace Scenes
{
	public static partial class Game
	{
		/// <summary>The day (scene 10 + 4) whose level is the bonus barrels.</summary>
		public const int BarrelsDay = 14;

		/// <summary>Resets the engine, registers the scenes and Resources, and loads scene 0.</summary>
		public static void Boot()
		{
			Register();
			Host.Start(0);
		}

		public static void Register()
		{
			Host.Reset();
			GameObject main = Host.Asset(Prefabs.Main);
			Host.Scene(0, () => Common(main));
			Host.Scene(1, () => MainMenu(main));
			Host.Scene(2, () => Respite(main));
			GameObject[] monsters = new GameObject[14];
			for (int i = 0; i < monsters.Length; i++)
				monsters[i] = Host.Asset(() => Prefabs.Monster(i));
			GameObject border = Host.Asset(() => Obj("SelectMonsterBorder", null, 0, 0));
			border.Add<MeshFilter>();
			border.Add<SelectMonsterBorder>();
			Host.Asset(() => { Prefabs.Resources(); return null; });
			Host.Scene(4, () => Survival(main, monsters, border));
			for (int day = 0; day <= 56; day++)
			{
				int d = day;
				Host.Scene(10 + day, () => Day(main, monsters, border, d));
			}
			Host.Scene(BarrelsDay, () => Barrels(main, monsters, border));
			Host.Scene(67, () => Completion(main));
		}

		/// <summary>Scene 1: the menu's buttons, the play buttons, the rewards window and a title.</summary>
		static void MainMenu(GameObject main)
		{
			Common(main).Clips("CameraShowRewards", "CameraCloseRewards");
			GameObject menu = Obj("MainMenu", null, 0, 0);
			Language(Obj("Title", menu, 0, 4), "Magic defence", "Магическая защита").EngPosX = 0.5f;
			GameObject buttons = Obj("Buttons", menu, 0, 0);
			buttons.Clips("ButtonsAppear");
			Button("Play", "Play", buttons, 0, 2, "Play", "Играть");
			Button("Options", "Options", buttons, 0, 1, "Options", "Настройки");
			Button("Exit", "Exit", buttons, 0, 0, "Exit", "Выход");
			Button("BuyFull", "BuyFull", buttons, 0, -1, "Full version", "Полная версия").GetComponent<SetTextLanguage>().RusScaleX = 0.8f;
			Button("GoFacebook", "GoFacebook", buttons, 0, -2, "Facebook", "Facebook");
			Button("ChangeLanguage", "ChangeLanguage", buttons, -6, -4, "Русский", "English");
			Button("ShowRewards", "ShowRewards", buttons, 6, -4, "Rewards", "Награды");
			GameObject play = Obj("ButtonsPlay", menu, 0, 0);
			Button("PlayAdventure", "PlayAdventure", play, 0, 2, "Adventure", "Приключение");
			Button("PlaySurvival", "PlaySurvival", play, 0, 1, "Survival", "Выживание");
			Button("PlayBottles", "PlayBottles", play, 0, 0, "Bottles", "Бутылки");
			Button("PlayBack", "PlayBack", play, 0, -2, "Back", "Назад");
			play.SetActiveRecursively(false);
			GameObject rewards = Obj("Rewards", null, -6, 0);
			RewardsWindow window = rewards.Add<RewardsWindow>();
			window.Stars = new GameObject[6];
			for (int i = 0; i < 6; i++)
				window.Stars[i] = Quad("Star" + i, rewards, -1 + (i % 3), 3 - (i / 3));
			Button("CloseRewards", "CloseRewards", rewards, 0, -3, "Back", "Назад");
		}

		/// <summary>
		/// Scene 2, the respite: its buttons along the bottom, the crystal counter, the day label, and in
		/// the world that GameCamera shows the trophies, the staff and the reading mage.
		/// </summary>
		static void Respite(GameObject main)
		{
			Common(main);
			GameObject menu = Obj("RespiteMenu", null, 0, 0);
			Text("LevelText", menu, 0, 4.5f);
			GameObject buttons = Obj("Buttons", menu, 0, 0);
			string[] shops = { "ShowSpells", "ShowMageStaff", "ShowTalentsWindow", "ShowMonstersWindow", "ShowRunes", "StartAdventure", "MainMenu" };
			for (int i = 0; i < shops.Length; i++)
				Button(shops[i], shops[i], buttons, -7 + 2.3f * i, -4.4f);
			GameObject crystals = Obj("Crystals", null, -7, 4.5f);
			crystals.Clips("CrystalsCounter");
			Text("CrystalsCount", crystals, 0, 0);
			GameObject world = Obj("GameCamera", null, 100, 0, -10);
			world.Add<Camera>();
			TrophiesInit trophies = Obj("Trophies", null, 100, 2).Add<TrophiesInit>();
			trophies.Trophies = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				trophies.Trophies[i] = Obj("Trophie" + i, trophies.gameObject, -5 + 2 * i, 0).Box(1, 1);
				trophies.Trophies[i].tag = "Trophie";
				trophies.Trophies[i].Add<Trophie>();
				trophies.Trophies[i].Clips("TrophieTurn");
			}
			Obj("Staff0Respite", null, 104, -1).Box(0.5f, 2).Clips("StaffTakenAway");
			Obj("PlayerRespite", null, 97, -1).Add<PlayerRespiteAnim>().gameObject.Clips("PlayerReadBook0", "PlayerReadBook1");
		}
	}
}
