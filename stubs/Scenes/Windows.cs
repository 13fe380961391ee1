// Stand-in for the game's window prefabs (not the game's own): the shop windows, the slot bar, the
// tip window and the small windows of a level, each with the children and fields its script reads.
using UnityEngine;
using static Scenes.Build;

namespace Scenes
{
	public static partial class Prefabs
	{
		static GameObject Window(string name, string close)
		{
			GameObject go = Obj(name, null, 0, 0, -1);
			if (close != null)
				Button("Close", close, go, 4.5f, 3.5f, "Close", "Закрыть");
			return go;
		}

		static GameObject Pick(string name, string tag, int id, GameObject parent, float x, float y)
		{
			GameObject go = Quad(name, parent, x, y).Box(0.8f, 0.8f);
			go.tag = tag;
			go.Add<MagicButton>().Id = id;
			return go;
		}

		/// <summary>A price group: a parent object holding the "CrystalsPriceCount" text.</summary>
		static GameObject Price(GameObject parent)
		{
			GameObject go = Obj("Price", parent, 3.5f, -3);
			Text("CrystalsPriceCount", go, 0, 0);
			return go;
		}

		/// <summary>GUIElements[1]: the spell book, sixteen spells in a grid.</summary>
		static GameObject Spells()
		{
			GameObject go = Window("MagicWindow", "CloseMagicWindow");
			MagicWindow w = go.Add<MagicWindow>();
			for (int i = 0; i < 16; i++)
				w.Spells[i] = Pick("Spell" + i, "MagicButton", i, go, -4.5f + (i % 4), 3 - (i / 4));
			w.LearnButton = Button("Learn", "LearnSpell", go, 1.5f, -3, "Learn", "Изучить");
			w.LearnEffect = Obj("LearnEffect", go, 0, 0);
			w.LearnEffect.Add<ParticleSystem>();
			w.CrystalsPriceCount = Price(go);
			w.NameText = Text("Name", go, 2, 2.5f);
			w.InfoText = Text("Info", go, 2, 1);
			w.SelectBorder = Quad("SelectBorder", go, 0, 0);
			return go;
		}

		/// <summary>GUIElements[2]: five slots 0.3 apart, each with its spell icon and cooldown dial.</summary>
		static GameObject Slots()
		{
			GameObject go = Obj("MagicSlots", null, 0, 0);
			go.Clips("WindowOn", "SlotsInstantiatedInAdventure");
			SlotsWindow w = go.Add<SlotsWindow>();
			for (int i = 0; i < 5; i++)
			{
				GameObject slot = Obj("Slot" + i, go, 0.3f * i, 0).Box(0.28f, 0.28f);
				slot.tag = "MagicSlot";
				MagicSlot s = slot.Add<MagicSlot>();
				s.SlotId = i;
				s.SpellTexture = Quad("SpellTexture", slot, 0, 0);
				s.SpellTexture.renderer.enabled = false;
				s.SpellTexture.Clips("SpellInSlot");
				s.CooldownTexture = Quad("Cooldown", slot, 0, 0);
				s.CooldownTexture.Clips("SlotCooldownShow", "SlotCooldownHide");
				w.Slots[i] = slot;
			}
			w.SelectBorder = Quad("SelectBorder", go, 0, 0);
			return go;
		}

		/// <summary>GUIElements[3]: the staff shop.</summary>
		static GameObject Staffs()
		{
			GameObject go = Window("MagestaffWindow", "CloseMagestaffWindow");
			MagestaffWindow w = go.Add<MagestaffWindow>();
			GameObject staffs = Obj("Magestaffs", go, 0, 0);
			for (int i = 0; i < 4; i++)
				w.Staffs[i] = Pick("Staff" + i, "MagicStaffButton", i, staffs, -4.5f + i, 2);
			w.BuyButton = Button("Buy", "BuyStaff", go, 1.5f, -3, "Buy", "Купить");
			w.SelectButton = Button("Select", "SelectStaff", go, -1, -3, "Select", "Выбрать");
			w.CrystalsPriceCount = Price(go);
			w.NameText = Text("Name", go, 2, 2.5f);
			w.InfoText = Text("Info", go, 2, 1);
			w.SelectBorder = Quad("SelectBorder", go, 0, 0);
			return go;
		}

		/// <summary>GUIElements[6]: the talents, sixteen in a grid.</summary>
		static GameObject Talents()
		{
			GameObject go = Window("TalentsWindow", "CloseTalentsWindow");
			TalentsWindow w = go.Add<TalentsWindow>();
			for (int i = 0; i < 16; i++)
				w.Talents[i] = Pick("Talent" + i, "TalentButton", i, go, -4.5f + (i % 4), 3 - (i / 4));
			w.NameText = Text("Name", go, 2, 2.5f);
			w.InfoText = Text("Info", go, 2, 1);
			w.SelectBorder = Quad("SelectBorder", go, 0, 0);
			return go;
		}

		/// <summary>GUIElements[7]: the talent just learned.</summary>
		static GameObject LearnedTalent()
		{
			GameObject go = Obj("LearnedTalent", null, 0, 3, -2);
			Quad("Talent", go, 0, 0).Add<SetAtlasUV>();
			return go;
		}

		/// <summary>GUIElements[11]: the bestiary.</summary>
		static GameObject Bestiary()
		{
			GameObject go = Window("MonstersWindow", "CloseMonstersWindow");
			MonstersWindow w = go.Add<MonstersWindow>();
			w.MonsterImage = Quad("Image", go, -3, 1);
			w.ValueLeft = Button("Left", "SelectMonsterLeft", go, -4.5f, -1);
			w.ValueRight = Button("Right", "SelectMonsterRight", go, -1.5f, -1);
			w.NameText = Text("Name", go, 2, 2.5f);
			w.InfoText = Text("Info", go, 2, 1);
			w.MonHp = Text("Hp", go, 2, -1);
			w.MonDmg = Text("Damage", go, 2, -1.5f);
			w.MonSpd = Text("Speed", go, 2, -2);
			return go;
		}

		/// <summary>GUIElements[14]: the rune shop with its two slots.</summary>
		static GameObject Runes()
		{
			GameObject go = Window("RunesWindow", "CloseRunesWindow");
			RunesWindow w = go.Add<RunesWindow>();
			w.Runes = new GameObject[6];
			for (int i = 0; i < 6; i++)
				w.Runes[i] = Pick("Rune" + i, "MagicRuneButton", i, go, -4.5f + (i % 3), 3 - (i / 3));
			for (int i = 0; i < 2; i++)
				w.RuneSlots[i] = Pick("RuneSlot" + i, "RuneSlot", -2, go, -4 + 1.5f * i, -1.5f);
			w.BuyButton = Button("Buy", "BuyRune", go, 1.5f, -3, "Buy", "Купить");
			w.CrystalsPriceCount = Price(go).transform.GetChild(0).gameObject;
			w.NameText = Text("Name", go, 2, 2.5f);
			w.InfoText = Text("Info", go, 2, 1);
			w.SelectBorder = Quad("SelectBorder", go, 0, 0);
			return go;
		}

		/// <summary>GUIElements[13]: a tip: its window part, pointer, text and the NextTip button.</summary>
		static GameObject Tip()
		{
			GameObject go = Obj("TipsWindow", null, 0, 0, 0.7f);
			TipsWindow w = go.Add<TipsWindow>();
			w.TipsWindowTransform = Obj("Window", go, 0, 0);
			w.TipsPointer = Quad("Pointer", w.TipsWindowTransform, 0, 0);
			w.TipsText = Text("Text", w.TipsWindowTransform, 0, 0.3f);
			w.TipsWindowButton = Button("Next", "NextTip", w.TipsWindowTransform, 0, -0.3f);
			return go;
		}
	}
}
