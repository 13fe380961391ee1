/*
 * Acts as the persistent game controller. It survives scene loads, restores saved progress from
 * PlayerPrefs in Awake, and reacts to each loaded scene in OnLevelWasLoaded: the main menu (1),
 * the respite screen (2), survival (4), adventure levels (10 to 66) and the completion scene (67).
 * Every frame, Update turns keys and mouse clicks into raycasts, and pressed buttons are routed by
 * their Button.Method string through StartButtonFunc. That method opens and closes the shop
 * windows, spends crystals and switches scenes with a fade. Spells, runes, staffs and tips keep
 * state in the serialized arrays here and in PlayerPrefs keys suffixed with the item index, and
 * purchases, slot changes and unlocks made here are written to both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Main : MonoBehaviour
{
	/// <summary>
	/// Result of the last mouse-down raycast. Update's mouse-up check compares its collider with
	/// HitObj, so the pair decides whether a release fires a button action.
	/// </summary>
	public RaycastHit HitMenu;
	/// <summary>
	/// Hit from the raycast made every frame while the left button is held; only
	/// SelectMagicSlotInGame reads it.
	/// </summary>
	public RaycastHit HitMenuForSlots;
	/// <summary>
	/// Static copy of Talents[x].Learned, filled in Awake, so static code such as
	/// CheckLearnedSpellsAndTalents and the spell description texts can test a talent by index; its
	/// 16 entries bound the talent indices that can be tracked.
	/// </summary>
	[System.NonSerialized]
	public static bool[] TalentLearned = new bool[16];
	/// <summary>
	/// Button collider hit on the last mouse-down; Update fires its Method on release only while
	/// this is still the object in HitMenu.
	/// </summary>
	[System.NonSerialized]
	public GameObject HitObj;

	public Ray RayMenu;

	/// <summary>
	/// Crystal counter text on the respite screen, found in OnLevelWasLoaded; purchases refresh it,
	/// and play its parent's animation when the player cannot pay.
	/// </summary>
	private GameObject _crystalsObj;
	/// <summary>
	/// Guard flags so the level-10 tutorial tips 5 and 6 are requested once while this object
	/// lives, rather than on every frame.
	/// </summary>
	private bool _checkFirstLevel;
	private bool _checkFirstLevel2;
	/// <summary>
	/// Scale the pressed button had before it was shrunk to 90%, restored on release.
	/// </summary>
	private Vector3 _lastButtonScale;

	/// <summary>
	/// Prefabs instantiated by index: 0 options, 1 spells, 2 spell slots, 3 staffs, 5 message, 6
	/// talents, 7 learned-talent popup, 8 pause, 9 confirm message, 11 monsters, 12 reward, 13 tip,
	/// 14 runes.
	/// </summary>
	public GameObject[] GUIElements;

	/// <summary>
	/// Gate for most StartButtonFunc actions; it is cleared while a message window is open or a
	/// scene switch is running.
	/// </summary>
	public bool CanPressButton;

	/// <summary>
	/// Slot raised to local y 0.02 as the in-game selection; it is lowered back to y 0 when another
	/// slot is chosen.
	/// </summary>
	private GameObject _lastSelectedSlotInGame;

	public bool AdventureCompleted;

	public bool NextLevelIsSurvival;

	/// <summary>
	/// Counts clicks on the respite staff object in scene 2, where ten or more play its animation,
	/// and counts down by frame time in scene 10; the value carries across scenes because this
	/// object persists.
	/// </summary>
	private float _takeStaffAwayTime;
	/// <summary>
	/// Seconds accumulated toward 600 once the adventure is completed; it is saved on quit and
	/// restored in Awake, so the wait spans sessions.
	/// </summary>
	private float _timeToPlayBottles;
	private bool _canPlayBottles;

	/// <summary>
	/// Crystal balance, written to the CrystalsCount key after every purchase.
	/// </summary>
	public int Crystals;

	public Spell[] Spells;
	public Monster[] Monsters;
	/// <summary>
	/// Highest monster index unlocked so far, raised at fixed CurAdventureLevel values in
	/// OnLevelWasLoaded.
	/// </summary>
	public int LastOpenedMonster;
	public Talent[] Talents;
	public Rune[] Runes;

	/// <summary>
	/// Window references are null while closed; the shop Show actions check their own reference, so
	/// a second press does not open a duplicate.
	/// </summary>
	private GameObject _messageWindow;
	private GameObject _messageWindowConfirm;

	private GameObject _optionsWindow;
	public GameObject[] Trophies;
	private GameObject _magicWindow;
	private GameObject _talentsWindow;
	private GameObject _monstersWindow;
	private GameObject _runesWindow;
	[System.NonSerialized]
	public GameObject MagicSlots;
	private GameObject _magestaffWindow;
	private GameObject _pauseWindow;
	/// <summary>
	/// Mirrors the ShowTips key; ShowTips does nothing while this is false.
	/// </summary>
	public bool CanShowTips;

	public Tip[] Tips;

	public Magestaff[] Staffs;

	/// <summary>
	/// Index into Staffs of the equipped staff; its AddDamageFactor scales the damage shown in
	/// spell descriptions.
	/// </summary>
	public int CurrentStaff;

	/// <summary>
	/// Set only inside the StartAdventure action when at least one spell has a slot, and cleared
	/// again before that action ends.
	/// </summary>
	private bool _canStartAdventure;

	/// <summary>
	/// Prefabs loaded from Resources in Awake and shared through static fields.
	/// </summary>
	public static GameObject CrystalDrop;
	public static GameObject ManaBubbles;

	private GameObject _gameCamera;

	/// <summary>
	/// Zero-based adventure progress; the respite screen shows it as Day n+1, and StartAdventure
	/// loads scene 10 plus this value.
	/// </summary>
	public int CurAdventureLevel;

	//The string which defines language
	public static string Language;

	[System.NonSerialized]
	public GameObject Player;
	/// <summary>
	/// True while the main-menu camera shows the rewards view; Escape then closes that view.
	/// </summary>
	private bool _cameraInRewardsNow;
	/// <summary>
	/// The tip window currently on screen, or null; CloseTips and NextTip mark its CurTip as shown
	/// before destroying it.
	/// </summary>
	private GameObject _tipsWindowTemp;

	/// <summary>
	/// Scratch buffer reused by both spell description builders.
	/// </summary>
	private string _text;
	/// <summary>
	/// Reward popup prefab taken from GUIElements[12] in Awake; it is static so ShowReward can run
	/// without an instance.
	/// </summary>
	private static GameObject _reward;

    public string ConfirmMethod;

	// Reward ids for ShowReward; each is granted once, under the key "RewardGranted" + id.
	public static class RewardId
	{
		public const int AutoShot = 0;
		public const int DoubleHealth = 1;
	}

	// Indices into GUIElements of the windows that Level opens.
	public enum GUI_Elements
	{
		LevelFailed = 4,
		CollectedCrystals = 10
	}

	// Scene numbers that Level loads: the respite (shop) screen is 2, survival is 4.
	public enum Locations
	{
		Adventure = 2,
		Shop = 2,
		Survival = 4
	}

	/// <summary>
	/// Restores all saved progress into fields and arrays, writes first-run defaults, and starts
	/// the intro when launched in scene 0.
	/// </summary>
	void Awake()
	{
		// Keeps this controller alive across scene loads, so OnLevelWasLoaded runs for every scene
		// and all fields here carry over.
		DontDestroyOnLoad(gameObject);

		// Must be set before any ShowReward call, which spawns this prefab.
		_reward = GUIElements[12];

		// Tips default to on the first time; afterwards only a stored 1 enables them.
		if(!PlayerPrefs.HasKey("ShowTips"))
		{
			PlayerPrefs.SetInt("ShowTips", 1);
			CanShowTips = true;
		}
		else if(PlayerPrefs.GetInt("ShowTips") == 1)
		{
			CanShowTips = true;
		}
		else
		{
			CanShowTips = false;
		}

		// Language defaults once from the device language, Rus for Russian and Eng otherwise;
		// later runs reuse the stored value.
		if(!PlayerPrefs.HasKey("Language"))
		{
			if(Application.systemLanguage == SystemLanguage.Russian)
				PlayerPrefs.SetString("Language", "Rus");
			else
				PlayerPrefs.SetString("Language", "Eng");
		}
		Language = PlayerPrefs.GetString("Language");

		CrystalDrop = (GameObject)Resources.Load("Crystal");
		ManaBubbles = (GameObject)Resources.Load("ManaBubbles");

		// GetFloat yields 0 when the key is absent, so the first session starts this timer from
		// zero.
		_timeToPlayBottles = PlayerPrefs.GetFloat("timeToPlayBottles");

		if(!PlayerPrefs.HasKey("LastOpenedMonster"))
		{
			PlayerPrefs.SetInt("LastOpenedMonster", 0);
			LastOpenedMonster = 0;
		}
		else
			LastOpenedMonster = PlayerPrefs.GetInt("LastOpenedMonster");

		if(!PlayerPrefs.HasKey("CrystalsCount"))
		{
			PlayerPrefs.SetInt("CrystalsCount", 0);
		}
		Crystals = PlayerPrefs.GetInt("CrystalsCount");

		// CurrentStaff defaults to 0 when never saved, matching staff 0, which is marked bought
		// below.
		CurrentStaff = PlayerPrefs.GetInt("CurrentStaff");

		if(!PlayerPrefs.HasKey("CurAdventureLevel"))
		{
			PlayerPrefs.SetInt("CurAdventureLevel", 0);
		}
		CurAdventureLevel = PlayerPrefs.GetInt("CurAdventureLevel");

		if(PlayerPrefs.GetInt("AdventureCompleted") == 1)
			AdventureCompleted = true;

		// Spell 0 is always available and learned, so a new player has at least one spell to place
		// in a slot.
		PlayerPrefs.SetInt("SpellAvilable0", 1);

		PlayerPrefs.SetInt("SpellLearned0", 1);

		// Talents and TalentLearned are indexed with the same x as Spells, so both need at least
		// Spells.Length entries, and TalentLearned holds 16. Spells default to no slot (-1) the
		// first time.
		for(int x = 0;x < Spells.Length;x ++)
		{
				if(!PlayerPrefs.HasKey("SpellInSlotNow" + x))
					PlayerPrefs.SetInt("SpellInSlotNow" + x, -1);

				if(PlayerPrefs.GetInt("SpellAvilable" + x) == 1)
					Spells[x].Avilable = true;
				else
					Spells[x].Avilable = false;

				if(PlayerPrefs.GetInt("SpellLearned" + x) == 1)
					Spells[x].Learned = true;

				// InSlotNow holds a slot index from 0 to 4, or -1 for none; InstantiateMagicSlots
				// uses it directly to index Slots.
				Spells[x].InSlotNow = PlayerPrefs.GetInt("SpellInSlotNow" + x);

			if(PlayerPrefs.GetInt("TalentLearned" + x) == 1)
			{
				TalentLearned[x] = true;
				Talents[x].Learned = true;
			}
			else
			{
				Talents[x].Learned = false;
				TalentLearned[x] = false;
			}
			Talents[x].CurUses = PlayerPrefs.GetInt("TalentUses" + x);
		}
		// Runes default to not bought, not available and in no slot. A stored slot of 0 or 1
		// restores the rune as placed and selected, and -1 restores it as free.
		for(int x = 0;x < Runes.Length;x ++)
		{
			if(!PlayerPrefs.HasKey("RuneBought" + x))
				PlayerPrefs.SetInt("RuneBought" + x, 0);

			if(!PlayerPrefs.HasKey("RuneAvilable" + x))
				PlayerPrefs.SetInt("RuneAvilable" + x, 0);

			if(PlayerPrefs.GetInt("RuneAvilable" + x) == 1)
				Runes[x].Avilable = true;

			if(PlayerPrefs.GetInt("RuneBought" + x) == 1)
				Runes[x].Bought = true;

			if(!PlayerPrefs.HasKey("RuneInSlotNow" + x))
				PlayerPrefs.SetInt("RuneInSlotNow" + x, -1);

			if(PlayerPrefs.GetInt("RuneInSlotNow" + x) == 0)
			{
				Runes[x].InSlotNow = 0;
				Runes[x].Selected = true;
			}
			if(PlayerPrefs.GetInt("RuneInSlotNow" + x) == 1)
			{
				Runes[x].InSlotNow = 1;
				Runes[x].Selected = true;
			}
			if(PlayerPrefs.GetInt("RuneInSlotNow" + x) == -1)
			{
				Runes[x].InSlotNow = -1;
				Runes[x].Selected = false;
			}
		}
		// A tip counts as shown as soon as its TipShown key exists, whatever its value.
		for(int x = 0;x < Tips.Length;x ++)
		{
			if(PlayerPrefs.HasKey("TipShown" + x))
				Tips[x].Shown = true;
		}
		// Staff 0 is always owned.
		PlayerPrefs.SetInt("StaffBought0", 1);
		for(int x = 0;x < Staffs.Length;x ++)
		{
			if(PlayerPrefs.GetInt("StaffBought" + x) == 1)
				Staffs[x].Bought = true;
		}

		CanPressButton = true;

		// Scene 0 fades in and moves to the main menu: SwitchToLevel waits 2.5 s, fades out over
		// 0.5 s, then loads scene 1.
		if(Application.loadedLevel == 0)
		{
			StartCoroutine(ScreenAppearance());
			StartCoroutine(SwitchToLevel(1, 3, true));
		}
		// OnLevelWasLoaded does not run for the scene the game starts in, so when play starts
		// directly in a level, the player is looked up here.
		if(Application.loadedLevel >= 10)
		{
			if(GameObject.Find("Player") != null)
				this.Player = GameObject.Find("Player");
		}
	}

	/// <summary>
	/// Runs after each scene load. Scene 1 starts the menu sound and the button animation. Scene 2
	/// sets up the respite screen and applies unlocks tied to CurAdventureLevel. Scenes 4 and 10 to
	/// 66 reset the time scale and find the camera and player. Some levels play an intro camera
	/// animation, and scene 67 records the completed adventure.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if(Application.loadedLevel == 1)
		{
			SoundBox.PlayMonsterSound(7);
				gameObject.GetComponent<SoundBox>().PlayMusic(2, true);
			GameObject.Find("MainMenu/Buttons").animation.Play();
		}

		if(Application.loadedLevel == 2)
		{
			SoundBox.StopMusicStat();
			_gameCamera = GameObject.Find("GameCamera");
			gameObject.GetComponent<SoundBox>().PlayMusic(0, false);
			StartCoroutine(ScreenAppearance());

			// The counter exists only in this scene; the purchase actions rely on it having been
			// found here.
			_crystalsObj = GameObject.Find("Crystals/CrystalsCount");
			_crystalsObj.GetComponent<TextMesh>().text = Crystals.ToString();

			// Below 57 the label shows the day, so CurAdventureLevel 0 shows Day 1. From 57 on,
			// the label is blank and the adventure button hidden, unless survival is next, in
			// which case the label reads Survival.
			if(CurAdventureLevel < 57)
			{
			if(!NextLevelIsSurvival)
			{
				if(Language == "Rus")
				{
					GameObject.Find("RespiteMenu/LevelText").GetComponent<TextMesh>().text = "День "+(CurAdventureLevel + 1);
				}
				else if(Language == "Eng")
				{
					GameObject.Find("RespiteMenu/LevelText").GetComponent<TextMesh>().text = "Day "+(CurAdventureLevel + 1);
				}
			}
			}
			else if(CurAdventureLevel >= 57)
			{
				if(!NextLevelIsSurvival)
				{
					GameObject.Find("RespiteMenu/LevelText").GetComponent<TextMesh>().text = " ";
					GameObject.Find("RespiteMenu/Buttons/StartAdventure").SetActiveRecursively(false);
				}
				else
				{
					if(Language == "Rus")
						GameObject.Find("RespiteMenu/LevelText").GetComponent<TextMesh>().text = "Выживание";
					else if(Language == "Eng")
						GameObject.Find("RespiteMenu/LevelText").GetComponent<TextMesh>().text = "Survival";
				}
			}

			// Tip 0 is offered on every respite visit; ShowTips ignores it once it has been shown.
			ShowTips(0);
			// Unlocks keyed to the current level run on every respite visit at that level. Apart
			// from case 9, they only store fixed values, so repeats change nothing. Example: at
			// level 11, spells 1, 5, 9 and 13 become available and tip 9 is offered.
			switch(CurAdventureLevel)
			{
				case 1:
					ShowTips(8);
					PlayerPrefs.SetInt("SpellAvilable4", 1);
					PlayerPrefs.SetInt("SpellAvilable8", 1);
					PlayerPrefs.SetInt("SpellAvilable12", 1);
					Spells[4].Avilable = true;
					Spells[8].Avilable = true;
					Spells[12].Avilable = true;
				break;

				case 2:
					PlayerPrefs.SetInt("LastOpenedMonster", 1);
					LastOpenedMonster = 1;
					ShowTips(13);
				break;

				case 5:
					ShowTips(16);
					PlayerPrefs.SetInt("RuneAvilable0", 1);
					Runes[0].Avilable = true;
				break;

				// Level 9 shows a message and resets progress to 0 both in memory and in
				// PlayerPrefs, so the next adventure starts at Day 1.
				case 9:
					if(Language == "Eng")
					{
						ShowMessage("Thanks for playing! Please rate the game\nand make a decision about\nbuying the full version.");
					}
					else if(Language == "Rus")
					{
						ShowMessage("Спасибо за игру!\nПожалуйста, оцените приложение и примите\nрешение о покупке полной версии.");
					}
					CurAdventureLevel = 0;
					PlayerPrefs.SetInt("CurAdventureLevel", 0);
				break;

				case 11:
					ShowTips(9);
					PlayerPrefs.SetInt("SpellAvilable1", 1);
					PlayerPrefs.SetInt("SpellAvilable5", 1);
					PlayerPrefs.SetInt("SpellAvilable9", 1);
					PlayerPrefs.SetInt("SpellAvilable13", 1);
					Spells[1].Avilable = true;
					Spells[5].Avilable = true;
					Spells[9].Avilable = true;
					Spells[13].Avilable = true;
				break;

				case 14:
					ShowTips(17);
					PlayerPrefs.SetInt("RuneAvilable1", 1);
					Runes[1].Avilable = true;
				break;

				case 15:
					PlayerPrefs.SetInt("LastOpenedMonster", 2);
					LastOpenedMonster = 2;
				break;

				case 21:
					ShowTips(18);
					PlayerPrefs.SetInt("RuneAvilable2", 1);
					Runes[2].Avilable = true;
				break;

				case 23:
					PlayerPrefs.SetInt("LastOpenedMonster", 3);
					LastOpenedMonster = 3;
				break;

				case 30:
					ShowTips(10);
					PlayerPrefs.SetInt("SpellAvilable2", 1);
					PlayerPrefs.SetInt("SpellAvilable6", 1);
					PlayerPrefs.SetInt("SpellAvilable10", 1);
					PlayerPrefs.SetInt("SpellAvilable14", 1);
					Spells[2].Avilable = true;
					Spells[6].Avilable = true;
					Spells[10].Avilable = true;
					Spells[14].Avilable = true;
				break;

				case 33:
					PlayerPrefs.SetInt("LastOpenedMonster", 4);
					LastOpenedMonster = 4;
				break;

				case 41:
					ShowTips(19);
					PlayerPrefs.SetInt("RuneAvilable3", 1);
					Runes[3].Avilable = true;
				break;

				case 43:
					PlayerPrefs.SetInt("LastOpenedMonster", 5);
					LastOpenedMonster = 5;
				break;

				case 48:
					ShowTips(20);
					PlayerPrefs.SetInt("RuneAvilable4", 1);
					Runes[4].Avilable = true;
				break;

				case 49:
					ShowTips(11);
					PlayerPrefs.SetInt("SpellAvilable3", 1);
					PlayerPrefs.SetInt("SpellAvilable7", 1);
					PlayerPrefs.SetInt("SpellAvilable11", 1);
					PlayerPrefs.SetInt("SpellAvilable15", 1);
					Spells[3].Avilable = true;
					Spells[7].Avilable = true;
					Spells[11].Avilable = true;
					Spells[15].Avilable = true;
				break;

				case 50:
					PlayerPrefs.SetInt("LastOpenedMonster", 6);
					LastOpenedMonster = 6;
				break;				

				case 57:
					ShowTips(21);
					PlayerPrefs.SetInt("RuneAvilable5", 1);
					Runes[5].Avilable = true;
				break;
			}
		}
		// && binds tighter than ||, so this matches levels 10 to 66 or scene 4. These scenes run
		// at normal speed, which undoes a paused time scale, and need the camera and player found
		// again in the new scene.
		if(Application.loadedLevel >= 10 && Application.loadedLevel <= 66 || Application.loadedLevel == 4)
		{
			Time.timeScale = 1;
			_gameCamera = GameObject.Find("GameCamera");
			this.Player = GameObject.Find("Player");
			StartCoroutine(ScreenAppearance());
		}
		// In the first level, the intro camera animation plays only while tips are on and tip 5 is
		// unseen; Update then shows tip 5 once the animation stops. Otherwise monsters are enabled
		// at once; on the tutorial path they are enabled when tip 7 is closed in NextTip.
		if(Application.loadedLevel == 10)
		{
			if(CanShowTips)
			{
				if(!Tips[5].Shown)
					_gameCamera.animation.Play("FirstLevel");
				else
					GameObject.Find("Monsters").GetComponent<Level>().EnableMonsters = true;
			}
			else
			{
				GameObject.Find("Monsters").GetComponent<Level>().EnableMonsters = true;
			}
		}
		if(Application.loadedLevel == 30)
			_gameCamera.animation.Play("SecondLevel");

		if(Application.loadedLevel == 50)
			_gameCamera.animation.Play("ThirdLevel");

		if(Application.loadedLevel == 66)
			_gameCamera.animation.Play("LastLevel");

		// Scene 67 marks the adventure completed, which starts the bottles timer in Update;
		// closing tip 22 here leads back to the menu through NextTip.
		if(Application.loadedLevel == 67)
		{
			AdventureCompleted = true;
			PlayerPrefs.SetInt("AdventureCompleted", 1);

			ShowTips(22);
			SoundBox.PlaySoundEffectStat(1);
		}
	}

	/// <summary>
	/// Persists the bottles timer, which Awake reads back.
	/// </summary>
	void OnApplicationQuit()
	{
		PlayerPrefs.SetFloat("timeToPlayBottles", _timeToPlayBottles);
	}
	/// <summary>
	/// Per-frame input. Keys are handled first, then the bottles timer and tutorial checks, then
	/// mouse raycasts. Mouse-down records the hit and handles shop and slot selections; mouse-up
	/// after a button press calls that button's action.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.R))
			ChangeLanguage();
		// Holding W runs the game at four times speed, and S sets normal speed; releasing W leaves
		// the scale as it was.
		if(Input.GetKey(KeyCode.W))
		{
			Time.timeScale = 4;
		}
		else if(Input.GetKey(KeyCode.S))
		{
			Time.timeScale = 1;
		}

		// After completion, scaled frame time is added until 600 s are reached; the counter then
		// resets to 0 and raises _canPlayBottles, after which it stops counting.
		if(AdventureCompleted)
		{
			if(!_canPlayBottles)
			{
				if(_timeToPlayBottles < 600)
					_timeToPlayBottles += Time.deltaTime;
				else
				{
					_timeToPlayBottles = 0;
					_canPlayBottles = true;
				}
			}
		}

		if(Application.loadedLevel == 10)
		{
			// Tip 5 waits for the intro camera animation to end. Tip 6 waits for tip 5 to be shown
			// and for the FirstLevel2 animation, which NextTip starts, to end.
			if(!Tips[5].Shown && !_gameCamera.animation.isPlaying && _checkFirstLevel == false)
			{
				ShowTips(5);
				_checkFirstLevel = true;
			}
			if(!Tips[6].Shown && Tips[5].Shown && !_gameCamera.animation.isPlaying && _checkFirstLevel2 == false)
			{
				ShowTips(6);
				_checkFirstLevel2 = true;
			}
			if(_takeStaffAwayTime >= 0)
			{
				_takeStaffAwayTime -= Time.deltaTime;
			}
		}
		
		// Escape maps to the same action names the buttons use. On the menu it closes options or
		// rewards, goes back from the play submenu, or exits. On the respite screen it returns to
		// the menu. In levels it closes options or toggles pause.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(Application.loadedLevel == 1)
			{
				if(_optionsWindow != null)
				{
					StartButtonFunc("CloseOptions");
				}
				else
				{
					if(GameObject.Find("MainMenu/Buttons") && !_cameraInRewardsNow)
					{
						StartButtonFunc("Exit");
					}
					else
					{
						StartButtonFunc("PlayBack");
					}
					if(_cameraInRewardsNow)
						StartButtonFunc("CloseRewards");
				}
			}
			else if(Application.loadedLevel == 2)
			{
				StartButtonFunc("MainMenu");
			}
			else if(Application.loadedLevel >= 10 || Application.loadedLevel == 4)
			{
				if(_optionsWindow != null)
				{
					StartButtonFunc("CloseOptions");
				}
				else if(GameObject.Find("PauseWindow(Clone)"))
				{
					StartButtonFunc("ResumeGame");
				}
				else
				{
					StartButtonFunc("ShowPauseWindow");
				}
			}
		}
		// The menu key opens options only on the main menu while its main buttons are showing.
		if(Input.GetKeyDown(KeyCode.Menu))
		{
			if(Application.loadedLevel == 1 && GameObject.Find("MainMenu/Buttons"))
				StartButtonFunc("Options");
		}

		// While the left button is held in any scene, the ray from the main camera can select an
		// in-game spell slot; SelectMagicSlotInGame filters by tag and scene.
		if(Input.GetMouseButton(0))
		{
			RayMenu = Camera.main.ScreenPointToRay(Input.mousePosition);

			if(Physics.Raycast(RayMenu, out HitMenuForSlots))
			{
				SelectMagicSlotInGame();
			}
		}

		if(Input.GetMouseButtonDown(0))
		{
			// On the respite screen, a separate ray from the game camera handles trophies and the
			// staff object. HitMenu is then overwritten by the main-camera ray below, which drives
			// all button handling.
			if(Application.loadedLevel == 2)
			{
				RayMenu = _gameCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

				if(Physics.Raycast(RayMenu, out HitMenu))
				{
					if(HitMenu.collider.tag == "Trophie")
					{
						HitMenu.collider.GetComponent<Trophie>().PlayAnim();
					}
					if(HitMenu.collider.gameObject.name == "Staff0Respite")
					{
						_takeStaffAwayTime ++;
						if(_takeStaffAwayTime >= 10)
						{
							HitMenu.collider.gameObject.animation.Play();
						}
					}
				}
			}
			RayMenu = Camera.main.ScreenPointToRay(Input.mousePosition);

			if(Physics.Raycast(RayMenu, out HitMenu))
			{
				// A Button shrinks to 90% only while presses are allowed, but HitObj and the old
				// scale are recorded in both cases, so release restores the same scale.
				if(HitMenu.collider.tag == "Button")
				{
					gameObject.GetComponent<SoundBox>().PlayGUISound(0);
					HitObj = HitMenu.collider.gameObject;
					_lastButtonScale = HitMenu.collider.transform.localScale;
					if(CanPressButton)
						HitMenu.collider.transform.localScale = HitMenu.collider.transform.localScale * 0.9f;
				}
				// A spell button is selectable only if that spell is available. The border moves
				// to the button's x and y but keeps its own depth, the text comes from the
				// description builders, and the learn button with its price shows only for spells
				// not yet learned.
				if(HitMenu.collider.tag == "MagicButton" && _magicWindow != null && Spells[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].Avilable)
				{
					_magicWindow.GetComponent<MagicWindow>().SelectBorder.SetActiveRecursively(true);
					_magicWindow.GetComponent<MagicWindow>().SelectedMagic = HitMenu.collider.gameObject;
					_magicWindow.GetComponent<MagicWindow>().SelectBorder.transform.position = new Vector3(_magicWindow.GetComponent<MagicWindow>().SelectedMagic.transform.position.x,
					   _magicWindow.GetComponent<MagicWindow>().SelectedMagic.transform.position.y, _magicWindow.GetComponent<MagicWindow>().SelectBorder.transform.position.z);

					if(Language == "Eng")
					{
						_magicWindow.GetComponent<MagicWindow>().InfoText.GetComponent<TextMesh>().text = GetSpellDescriptionEng(HitMenu.collider.gameObject.GetComponent<MagicButton>().Id);
						_magicWindow.GetComponent<MagicWindow>().NameText.GetComponent<TextMesh>().text = Spells[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameEng;
					}
					else
					{
						_magicWindow.GetComponent<MagicWindow>().InfoText.GetComponent<TextMesh>().text = GetSpellDescriptionRus(HitMenu.collider.gameObject.GetComponent<MagicButton>().Id);
						_magicWindow.GetComponent<MagicWindow>().NameText.GetComponent<TextMesh>().text = Spells[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameRus;
					}

					if(!Spells[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].Learned)
					{
						_magicWindow.GetComponent<MagicWindow>().LearnButton.SetActiveRecursively(true);
						_magicWindow.GetComponent<MagicWindow>().CrystalsPriceCount.SetActiveRecursively(true);
						_magicWindow.GetComponent<MagicWindow>().CrystalsPriceCount.transform.Find("CrystalsPriceCount").GetComponent<TextMesh>().text = 
						Spells[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].CrystalsCost.ToString();
					}
					else
					{
						_magicWindow.GetComponent<MagicWindow>().LearnButton.SetActiveRecursively(false);
						_magicWindow.GetComponent<MagicWindow>().CrystalsPriceCount.SetActiveRecursively(false);
					}

				}
				// Talent buttons carry a MagicButton whose Id indexes Talents; only learned
				// talents can be selected, and the choice is saved as LastSelectedTalent.
				if(HitMenu.collider.tag == "TalentButton" && _talentsWindow != null && Talents[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].Learned)
				{
					_talentsWindow.GetComponent<TalentsWindow>().SelectBorder.SetActiveRecursively(true);
					_talentsWindow.GetComponent<TalentsWindow>().SelectedTalent = HitMenu.collider.gameObject;
					_talentsWindow.GetComponent<TalentsWindow>().SelectBorder.transform.position = new Vector3(_talentsWindow.GetComponent<TalentsWindow>().SelectedTalent.transform.position.x,
					   _talentsWindow.GetComponent<TalentsWindow>().SelectedTalent.transform.position.y, _talentsWindow.GetComponent<TalentsWindow>().SelectBorder.transform.position.z);

					if(Language == "Eng")
					{
						_talentsWindow.GetComponent<TalentsWindow>().NameText.GetComponent<TextMesh>().text = Talents[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameEng;
						_talentsWindow.GetComponent<TalentsWindow>().InfoText.GetComponent<TextMesh>().text = Talents[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].DescriptionEng;
					}
					else if(Language == "Rus")
					{
						_talentsWindow.GetComponent<TalentsWindow>().NameText.GetComponent<TextMesh>().text = Talents[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameRus;
						_talentsWindow.GetComponent<TalentsWindow>().InfoText.GetComponent<TextMesh>().text = Talents[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].DescriptionRus;
					}

					_talentsWindow.GetComponent<TalentsWindow>().LastSelected = HitMenu.collider.gameObject.GetComponent<MagicButton>().Id;
					PlayerPrefs.SetInt("LastSelectedTalent", HitMenu.collider.gameObject.GetComponent<MagicButton>().Id);
				}
				// Staff selection shows Buy with the price for staffs not owned; for owned staffs,
				// Select appears unless that staff is already CurrentStaff.
				if(HitMenu.collider.tag == "MagicStaffButton" && _magestaffWindow != null)
				{
					if(_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff != null)
						_magestaffWindow.GetComponent<MagestaffWindow>().SelectBorder.SetActiveRecursively(true);

					_magestaffWindow.GetComponent<MagestaffWindow>().SelectBorder.SetActiveRecursively(true);
					_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff = HitMenu.collider.gameObject;
					_magestaffWindow.GetComponent<MagestaffWindow>().SelectBorder.transform.position = new Vector3(_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.transform.position.x,
						_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.transform.position.y, _magestaffWindow.GetComponent<MagestaffWindow>().SelectBorder.transform.position.z);

					if(Language == "Eng")
					{
						_magestaffWindow.GetComponent<MagestaffWindow>().NameText.GetComponent<TextMesh>().text = Staffs[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameEng;
						_magestaffWindow.GetComponent<MagestaffWindow>().InfoText.GetComponent<TextMesh>().text = GetStaffDescriptionEng(HitMenu.collider.gameObject.GetComponent<MagicButton>().Id);
					}
					else
					{
						_magestaffWindow.GetComponent<MagestaffWindow>().NameText.GetComponent<TextMesh>().text = Staffs[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameRus;
						_magestaffWindow.GetComponent<MagestaffWindow>().InfoText.GetComponent<TextMesh>().text = GetStaffDescriptionRus(HitMenu.collider.gameObject.GetComponent<MagicButton>().Id);
					}

					if(!Staffs[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].Bought)
					{
						_magestaffWindow.GetComponent<MagestaffWindow>().SelectButton.SetActiveRecursively(false);
						_magestaffWindow.GetComponent<MagestaffWindow>().BuyButton.SetActiveRecursively(true);
						_magestaffWindow.GetComponent<MagestaffWindow>().CrystalsPriceCount.SetActiveRecursively(true);
						_magestaffWindow.GetComponent<MagestaffWindow>().CrystalsPriceCount.transform.Find("CrystalsPriceCount").GetComponent<TextMesh>().text = 
						Staffs[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].CrystalsCost.ToString();
					}
					else
					{
						if(_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id == CurrentStaff)
						{
							_magestaffWindow.GetComponent<MagestaffWindow>().SelectButton.SetActiveRecursively(false);
						}
						else
						{
							_magestaffWindow.GetComponent<MagestaffWindow>().SelectButton.SetActiveRecursively(true);
						}
						_magestaffWindow.GetComponent<MagestaffWindow>().BuyButton.SetActiveRecursively(false);
						_magestaffWindow.GetComponent<MagestaffWindow>().CrystalsPriceCount.SetActiveRecursively(false);
					}
				}
				// Spell slots can be edited only below scene 10, while the spells window is open,
				// and only with a learned spell selected; otherwise the error sound plays.
				if(HitMenu.collider.tag == "MagicSlot" && Application.loadedLevel < 10 && _magicWindow != null)
				{
					if(_magicWindow.GetComponent<MagicWindow>().SelectedMagic != null && Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].Learned)
					{
						// While tip 1 is still unseen, the first slot edit closes the current tip
						// and offers tip 2.
						if(!Tips[1].Shown)
						{
							CloseTips();
							ShowTips(2);
						}

						// Clicking the slot that already holds the selected spell removes the
						// spell from that slot.
						if(Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].InSlotNow == HitMenu.collider.gameObject.GetComponent<MagicSlot>().SlotId)
						{
							PlayerPrefs.SetInt("SpellInSlotNow" + HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellId, -1);
							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellId = -1;

							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellTexture.renderer.enabled = false;

							Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].InSlotNow = -1;
						}
						else
						{
							// Otherwise the spell moves: its old slot is emptied, any spell in the
							// target slot is unassigned, and the selected spell is placed.
							// Example: with spell 4 in slot 1 and spell 8 in slot 3, clicking slot
							// 3 empties slot 1, sets spell 8 to -1 and puts spell 4 into slot 3.
							if(Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].InSlotNow != -1)
							{
								GameObject GO = MagicSlots.GetComponent<SlotsWindow>().Slots[Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].InSlotNow];

								PlayerPrefs.SetInt("SpellInSlotNow" + GO.GetComponent<MagicSlot>().SpellId, -1);
								Spells[GO.GetComponent<MagicSlot>().SpellId].InSlotNow = -1;

								GO.GetComponent<MagicSlot>().SpellId = -1;
								GO.GetComponent<MagicSlot>().SpellTexture.renderer.enabled = false;
							}
							
							if(HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellId != -1)
							{
								Spells[HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellId].InSlotNow = -1;
								// The array entry is reached through the slot's SpellId while the
								// PlayerPrefs key uses the spell's Id field, so the two must
								// agree.
								PlayerPrefs.SetInt("SpellInSlotNow" + Spells[HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellId].Id, -1);
							}
							PlayerPrefs.SetInt("SpellInSlotNow" + _magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id,
							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SlotId);
							
							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellId = _magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id;
							
							// The slot icon shows the spell by copying its atlas UVs onto the
							// slot's mesh.
							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellTexture.GetComponent<MeshFilter>().mesh.uv =
							Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].AtlasUv;
							
							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellTexture.renderer.enabled = true;

							HitMenu.collider.gameObject.GetComponent<MagicSlot>().SpellTexture.animation.Play();

							Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].InSlotNow = HitMenu.collider.gameObject.GetComponent<MagicSlot>().SlotId;
						}
					}
					else
					{
						gameObject.GetComponent<SoundBox>().PlayGUISound(1);
					}
				}
				// Rune selection mirrors spell selection, with Buy and the price shown for runes
				// not yet bought. _runesWindow is used without a null check, so this tag must only
				// be hit while the runes window is open.
				if(HitMenu.collider.tag == "MagicRuneButton")
				{
					_runesWindow.GetComponent<RunesWindow>().SelectBorder.SetActiveRecursively(true);
					_runesWindow.GetComponent<RunesWindow>().SelectedRune = HitMenu.collider.gameObject;
					_runesWindow.GetComponent<RunesWindow>().SelectBorder.transform.position = new Vector3(_runesWindow.GetComponent<RunesWindow>().SelectedRune.transform.position.x,
					   _runesWindow.GetComponent<RunesWindow>().SelectedRune.transform.position.y, _runesWindow.GetComponent<RunesWindow>().SelectBorder.transform.position.z);
					if(Language == "Eng")
					{
						_runesWindow.GetComponent<RunesWindow>().InfoText.GetComponent<TextMesh>().text = Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].DescriptionEng;
						_runesWindow.GetComponent<RunesWindow>().NameText.GetComponent<TextMesh>().text = Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameEng;
					}
					else
					{
						_runesWindow.GetComponent<RunesWindow>().InfoText.GetComponent<TextMesh>().text = Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].DescriptionRus;
						_runesWindow.GetComponent<RunesWindow>().NameText.GetComponent<TextMesh>().text = Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].NameRus;
					}

					if(!Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].Bought)
					{
						_runesWindow.GetComponent<RunesWindow>().BuyButton.SetActiveRecursively(true);
						_runesWindow.GetComponent<RunesWindow>().CrystalsPriceCount.transform.parent.gameObject.SetActiveRecursively(true);
						_runesWindow.GetComponent<RunesWindow>().CrystalsPriceCount.GetComponent<TextMesh>().text = 
						Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].CrystalCost.ToString();
					}
					else
					{
						_runesWindow.GetComponent<RunesWindow>().BuyButton.SetActiveRecursively(false);
						_runesWindow.GetComponent<RunesWindow>().CrystalsPriceCount.transform.parent.gameObject.SetActiveRecursively(false);
					}
				}
				// Rune slots are told apart by the last character of their name, so only one-digit
				// slot numbers parse. A slot's MagicButton.Id names the rune it holds, with -2
				// meaning empty, and its first child is the placed rune icon.
				if(HitMenu.collider.tag == "RuneSlot")
				{
					if(_runesWindow.GetComponent<RunesWindow>().SelectedRune != null && Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].Bought)
					{
						int runeSlot = int.Parse(HitMenu.collider.gameObject.name.Substring(HitMenu.collider.gameObject.name.Length - 1));

						// Clicking the slot that holds the selected rune removes the rune and
						// destroys its icon.
						if(Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow == runeSlot)
						{
							PlayerPrefs.SetInt("RuneInSlotNow" + _runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id, -1);
							Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].Selected = false;
							HitMenu.collider.gameObject.GetComponent<MagicButton>().Id = -2;
							Destroy(HitMenu.collider.gameObject.transform.GetChild(0).gameObject);
							Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow = -1;
						}
						else
						{
							// Moving a rune from another slot marks the old slot empty, destroys
							// its icon, unassigns any rune in the target slot, and sets the target
							// slot's Id to the moved rune.
							if(Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow != -1)
							{
								GameObject GO = _runesWindow.GetComponent<RunesWindow>().RuneSlots[Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow].transform.GetChild(0).gameObject;
								_runesWindow.GetComponent<RunesWindow>().RuneSlots[Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow].GetComponent<MagicButton>().Id = -2;

								if(HitMenu.collider.gameObject.transform.childCount != 0)
								{
									Runes[HitMenu.collider.gameObject.transform.GetChild(0).GetComponent<MagicButton>().Id].InSlotNow = -1;
									PlayerPrefs.SetInt("RuneInSlotNow" + HitMenu.collider.gameObject.transform.GetChild(0).GetComponent<MagicButton>().Id, -1);
									Runes[HitMenu.collider.gameObject.transform.GetChild(0).GetComponent<MagicButton>().Id].Selected = false;
								}
								Destroy(GO);

								Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow = runeSlot;
								PlayerPrefs.SetInt("RuneInSlotNow" + _runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id, Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow); 
								Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].Selected = true;
								_runesWindow.GetComponent<RunesWindow>().RuneSlots[Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow].GetComponent<MagicButton>().Id = _runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id;
							}
							// When the target slot names a rune, that rune is unassigned and the
							// icon under the slot is removed. After a move above, the slot already
							// names the selected rune, so this clears it and the lines below set
							// it again.
							if(HitMenu.collider.gameObject.GetComponent<MagicButton>().Id != -2)
							{
								Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].InSlotNow = -1;
								PlayerPrefs.SetInt("RuneInSlotNow" + HitMenu.collider.gameObject.GetComponent<MagicButton>().Id, -1);
								Runes[HitMenu.collider.gameObject.GetComponent<MagicButton>().Id].Selected = false;
								if(HitMenu.collider.gameObject.transform.childCount != 0)
								{
									Destroy(HitMenu.collider.gameObject.transform.GetChild(0).gameObject);
								}
							}
							PlayerPrefs.SetInt("RuneInSlotNow" + _runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id, runeSlot);
							Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].Selected = true;

							HitMenu.collider.gameObject.GetComponent<MagicButton>().Id = _runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id;
							// The icon is a copy of the rune button, placed at the slot's x and y
							// and the rune button's depth and turned 180 degrees about y. Its
							// collider is removed so later clicks reach the slot, and it is
							// parented to the slot so GetChild(0) finds it.
							GameObject runeIcon = Instantiate(_runesWindow.GetComponent<RunesWindow>().SelectedRune, 
							new Vector3(HitMenu.collider.gameObject.transform.position.x, HitMenu.collider.gameObject.transform.position.y,
							_runesWindow.GetComponent<RunesWindow>().Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].transform.position.z),
							Quaternion.Euler(0, 180, 0)) as GameObject;
							gameObject.GetComponent<SoundBox>().PlayGUISound(2);
							Destroy(runeIcon.collider);
							runeIcon.transform.parent = HitMenu.collider.gameObject.transform;

							Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].InSlotNow = runeSlot;
						}
					}
					else
					{
						gameObject.GetComponent<SoundBox>().PlayGUISound(1);
					}
				}
			}
		}
		// Release fires the action without a new raycast; it only requires that the last press hit
		// the button stored in HitObj.
		if(Input.GetMouseButtonUp(0) && HitObj != null && HitMenu.collider != null && HitObj == HitMenu.collider.gameObject)
		{
			HitMenu.collider.transform.localScale = _lastButtonScale;
			StartButtonFunc(HitObj.GetComponent<Button>().Method);
		}
	}

	/// <summary>
	/// Picks a spell slot in a level. It lowers the previous slot to local y 0, raises the chosen
	/// one to 0.02, gives the player its SpellId (-1 for an empty slot) and moves the selection
	/// border over it. MagicSlots and Player must already be set for this scene.
	/// </summary>
	void SelectMagicSlotInGame()
	{
		if(HitMenuForSlots.collider != null && HitMenuForSlots.collider.tag == "MagicSlot")
		{
			if(Application.loadedLevel >= 10 && Application.loadedLevel <= 66 || Application.loadedLevel == 4)
			{
				if(MagicSlots != null)
				{
					if(_lastSelectedSlotInGame != null)
						_lastSelectedSlotInGame.transform.localPosition = new Vector3(_lastSelectedSlotInGame.transform.localPosition.x, 0, _lastSelectedSlotInGame.transform.localPosition.z);

					_lastSelectedSlotInGame = HitMenuForSlots.collider.gameObject;

					this.Player.GetComponent<Player>().SelectedSpell = HitMenuForSlots.collider.GetComponent<MagicSlot>().SpellId;
					this.Player.GetComponent<Player>().SelectedSlot = HitMenuForSlots.collider.gameObject;

					HitMenuForSlots.collider.gameObject.transform.localPosition = new Vector3(HitMenuForSlots.collider.gameObject.transform.localPosition.x, 0.02f, HitMenuForSlots.collider.gameObject.transform.localPosition.z);

					MagicSlots.GetComponent<SlotsWindow>().SelectBorder.SetActiveRecursively(true);
					MagicSlots.GetComponent<SlotsWindow>().SelectBorder.transform.position = new Vector3(HitMenuForSlots.collider.transform.position.x, HitMenuForSlots.collider.transform.position.y,
						MagicSlots.GetComponent<SlotsWindow>().SelectBorder.transform.position.z);
				}
			}
		}
	}

	/// <summary>
	/// Loads a scene after a delay. Music stops and buttons are blocked. With damping, it waits the
	/// delay minus 0.5 s, then raises the alpha of the camera's Damping overlay from 0 toward 1 as
	/// Timer*2 in 0.01 steps before loading. Example: a delay of 3 waits 2.5 s and fades over the
	/// last 0.5 s. After the load call, buttons are enabled and music pitch is reset.
	/// </summary>
	public IEnumerator SwitchToLevel(int levelId, float timeDelay, bool damping)
	{
		StartCoroutine(gameObject.GetComponent<SoundBox>().StopMusic());
		CanPressButton = false;
		if(timeDelay > 0.5f || damping)
		{
			// All calls in this class pass damping true, so this branch is the one they take.
			yield return new WaitForSeconds(timeDelay - 0.5f);
			float Timer = 0;
			while(Timer < 0.5f)
			{
				yield return new WaitForSeconds(0.01f);
				Camera.main.transform.Find("Damping").renderer.material.color = new Color(0, 0, 0, Timer*2);
				Timer += 0.01f;
			}
			Camera.main.transform.Find("Damping").renderer.material.color = new Color(0, 0, 0, 1);
		}
		else
		{
			yield return new WaitForSeconds(timeDelay);
		}
		Application.LoadLevel(levelId);
		gameObject.GetComponent<SoundBox>().SoundMusic.GetComponent<AudioSource>().pitch = 1;
		CanPressButton = true;
	}

	/// <summary>
	/// Fades the Damping overlay from opaque toward clear: alpha starts at 1 and drops by 0.02 per
	/// 0.01 s step over 50 steps. It is static, so any instance can start it through
	/// StartCoroutine.
	/// </summary>
	public static IEnumerator ScreenAppearance()
	{
		float Timer = 0.5f;
		while(Timer > 0)
		{
			Camera.main.transform.Find("Damping").renderer.material.color = new Color(0, 0, 0, Timer*2);
			yield return new WaitForSeconds(0.01f);
			Timer -= 0.01f;
		}
	}

	/// <summary>
	/// Opens an info window and blocks other buttons until CloseMessage, which StartButtonFunc
	/// handles outside the CanPressButton gate.
	/// </summary>
	public void ShowMessage(string text)
	{
		_messageWindow = Instantiate(GUIElements[5]) as GameObject;
		_messageWindow.transform.Find("Text").GetComponent<TextMesh>().text = text;
		CanPressButton = false;
	}
	/// <summary>
	/// Opens a confirm window whose Ok button is rewired to confirmMethod, so confirming runs that
	/// action through the normal release path. freezeTime slows time to 0.0001 rather than stopping
	/// it.
	/// </summary>
	public void ShowMessageConfirm(string text, string confirmMethod, bool freezeTime)
	{
		if(freezeTime)
			Time.timeScale = 0.0001f;
		_messageWindowConfirm = Instantiate(GUIElements[9]) as GameObject;
		_messageWindowConfirm.transform.Find("Text").GetComponent<TextMesh>().text = text;
		_messageWindowConfirm.transform.Find("Ok").GetComponent<Button>().Method = confirmMethod;
		CanPressButton = false;
	}
	/// <summary>
	/// Dispatches a button action by name. Most actions run only while CanPressButton is true. The
	/// message, rating, exit and restart actions at the end run regardless, since a message window
	/// clears the flag and its own buttons must still work. Unmatched names do nothing.
	/// </summary>
	public void StartButtonFunc(string method)
	{
		if(CanPressButton)
		{
			if(method == "Play")
			{
				GameObject.Find("MainMenu").transform.Find("Buttons").gameObject.SetActiveRecursively(false);
				GameObject.Find("MainMenu").transform.Find("ButtonsPlay").gameObject.SetActiveRecursively(true);
			}
			if(method == "BuyFull")
			{
				Application.OpenURL(@"market://details?id=com.example.game.full");
			}
			if(method == "PlayAdventure")
			{
				NextLevelIsSurvival = false;
				StartCoroutine(SwitchToLevel(2, 0.2f, true));
			}
			if(method == "PlaySurvival")
			{
				if(Language == "Eng")
				{
					ShowMessage("This mode is only available\nin the full game.");
				}
				else if(Language == "Rus")
				{
					ShowMessage("Этот режим доступен\nтолько в полной версии игры.");
				}
			}
			if(method == "PlayBottles")
			{
				if(Language == "Eng")
				{
					ShowMessage("This mode is only available\nin the full game.");
				}
				else if(Language == "Rus")
				{
					ShowMessage("Этот режим доступен\nтолько в полной версии игры.");
				}
			}
			if(method == "PlayBack")
			{
				GameObject.Find("MainMenu").transform.Find("Buttons").gameObject.SetActiveRecursively(true);
				GameObject.Find("MainMenu").transform.Find("ButtonsPlay").gameObject.SetActiveRecursively(false);
			}
			// The first Exit stores GameRated and offers rating instead of quitting; confirming
			// runs RateGame, which quits. Later Exits quit directly.
			if(method == "Exit")
			{
				if(!PlayerPrefs.HasKey("GameRated"))
				{
					PlayerPrefs.SetInt("GameRated", 1);
					if(Language == "Eng")
					{
						ShowMessageConfirm("Thanks for playing!\nWould you like to rate this game\non Google Play Market?", "RateGame", false);
					}
					else if(Language == "Rus")
					{
						ShowMessageConfirm("Спасибо за игру!\n Вы бы хотели оценить приложение\nна странице Google Play Market?", "RateGame", false);
					}
				}
				else
					Application.Quit();
			}
			
			if(method == "MainMenu")
			{
				StartCoroutine(gameObject.GetComponent<SoundBox>().StopMusic());
				StartCoroutine(SwitchToLevel(1, 0.3f, true));
			}
			// Pause mutes every source by setting its pitch to 0, blocks casting and slows time to
			// 0.00001; ResumeGame reverses each step.
			if(method == "ShowPauseWindow")
			{
				PitchAllSound(true);
				if(GameObject.Find("Player") != null)
					GameObject.Find("Player").GetComponent<Player>().CanCast = false;
				Time.timeScale = 0.00001f;
				_pauseWindow = Instantiate(GUIElements[8]) as GameObject;
			}
			if(method == "ResumeGame")
			{
				PitchAllSound(false);
				if(GameObject.Find("Player") != null)
					GameObject.Find("Player").GetComponent<Player>().CanCast = true;
				Time.timeScale = 1;
				Destroy(_pauseWindow);
			}
			// A spell in any slot allows starting. Adventure loads scene 10 plus
			// CurAdventureLevel, so level 3 loads scene 13; survival loads scene 4.
			if(method == "StartAdventure")
			{
				for(int x = 0;x < Spells.Length;x ++)
				{
					if(Spells[x].InSlotNow > -1)
						_canStartAdventure = true;
				}
				if(_canStartAdventure)
				{
					StartCoroutine(gameObject.GetComponent<SoundBox>().StopMusic());
					if(!NextLevelIsSurvival)
						StartCoroutine(SwitchToLevel(10 + CurAdventureLevel, 0.3f, true));
					else
						StartCoroutine(SwitchToLevel(4, 0.3f, true));
				}
				else if(Language == "Eng")
				{
					ShowMessage("Please select at least one magical spell");
				}
				else if(Language == "Rus")
				{
					ShowMessage("Вам необходимо выбрать хотя бы \nодну магическую способность");
				}
				_canStartAdventure = false;
			}
			// Toggles tips and swaps the options checkbox to the matching atlas rectangle: u 0.75
			// to 0.875 and v 0.5 to 0.625 when on, u 0.25 to 0.375 and v 0.875 to 1 when off. The
			// Options action uses the same two rectangles.
			if(method == "Tips")
			{
				if(_optionsWindow != null)
				{
					if(!CanShowTips)
					{
						Vector2[] uvArray = new Vector2[4];
						uvArray[0] = new Vector2(0.75f, 0.5f);
						uvArray[1] = new Vector2(0.875f, 0.5f);
						uvArray[2] = new Vector2(0.75f, 0.625f);
						uvArray[3] = new Vector2(0.875f, 0.625f);

						_optionsWindow.transform.Find("Tips").GetComponent<MeshFilter>().mesh.uv = uvArray;
						PlayerPrefs.SetInt("ShowTips", 1);
						CanShowTips = true;
					}
					else
					{
						Vector2[] uvArray = new Vector2[4];
						uvArray[0] = new Vector2(0.25f, 0.875f);
						uvArray[1] = new Vector2(0.375f, 0.875f);
						uvArray[2] = new Vector2(0.25f, 1);
						uvArray[3] = new Vector2(0.375f, 1);

						_optionsWindow.transform.Find("Tips").GetComponent<MeshFilter>().mesh.uv = uvArray;
						PlayerPrefs.SetInt("ShowTips", 0);
						CanShowTips = false;
					}
				}
			}
			if(method == "Options")
			{
				_optionsWindow = Instantiate(GUIElements[0]) as GameObject;

				// Volume sticks 1 to 5 show when their number is at most MainVolume; with
				// MainVolume 3, sticks 1 to 3 show and sticks 4 and 5 hide.
				for(int x = 5;x > 0;x --)
				{
					if(x > gameObject.GetComponent<SoundBox>().MainVolume)
						_optionsWindow.transform.Find("VolumeOptions/ValueStick" + x).renderer.enabled = false;
					else
						_optionsWindow.transform.Find("VolumeOptions/ValueStick" + x).renderer.enabled = true;
				}

				if(CanShowTips)
				{
					Vector2[] uvArray = new Vector2[4];
					uvArray[0] = new Vector2(0.75f, 0.5f);
					uvArray[1] = new Vector2(0.875f, 0.5f);
					uvArray[2] = new Vector2(0.75f, 0.625f);
					uvArray[3] = new Vector2(0.875f, 0.625f);
					
					_optionsWindow.transform.Find("Tips").GetComponent<MeshFilter>().mesh.uv = uvArray;
				}
				else
				{
					Vector2[] uvArray = new Vector2[4];
					uvArray[0] = new Vector2(0.25f, 0.875f);
					uvArray[1] = new Vector2(0.375f, 0.875f);
					uvArray[2] = new Vector2(0.25f, 1);
					uvArray[3] = new Vector2(0.375f, 1);
					
					_optionsWindow.transform.Find("Tips").GetComponent<MeshFilter>().mesh.uv = uvArray;
				}

				if(Application.loadedLevel == 1)
				{
					GameObject.Find("MainMenu").transform.Find("Buttons").gameObject.SetActiveRecursively(false);
				}
				// In a level, the pause window hides while options are open and returns on
				// CloseOptions.
				if((Application.loadedLevel >= 10 || Application.loadedLevel == 4) && _pauseWindow != null)
				{
					_pauseWindow.SetActiveRecursively(false);
				}
			}
			if(method == "SetOptionsToDefault")
			{
				Application.Quit();
			}
			if(method == "ChangeLanguage")
				ChangeLanguage();

			// Volume moves in 0.2 steps across MainVolume 0 to 5. Left hides the stick of the
			// current value before decrementing, so 3 hides stick 3 and leaves 2. Right increments
			// first, then shows the new stick.
			if(method == "LeftSoundValueChange")
			{
				if(gameObject.GetComponent<SoundBox>().MainVolume > 0)
				{
					AudioListener.volume -= 0.2f;
					_optionsWindow.transform.Find("VolumeOptions/ValueStick" + gameObject.GetComponent<SoundBox>().MainVolume).renderer.enabled = false;
					gameObject.GetComponent<SoundBox>().MainVolume --;
				}
			}
			if(method == "RightSoundValueChange")
			{
				if(gameObject.GetComponent<SoundBox>().MainVolume < 5)
				{
					AudioListener.volume += 0.2f;
					gameObject.GetComponent<SoundBox>().MainVolume ++;
					_optionsWindow.transform.Find("VolumeOptions/ValueStick" + gameObject.GetComponent<SoundBox>().MainVolume).renderer.enabled = true;
				}
			}
			if(method == "CloseOptions")
			{
				if(Application.loadedLevel == 1)
				{
					GameObject.Find("MainMenu").transform.Find("Buttons").gameObject.SetActiveRecursively(true);
				}
				if((Application.loadedLevel >= 10 || Application.loadedLevel == 4) && _pauseWindow != null)
				{
					_pauseWindow.SetActiveRecursively(true);
				}

				// Volume is saved only when options close.
				PlayerPrefs.SetInt("MainVolume", gameObject.GetComponent<SoundBox>().MainVolume);
				Destroy(_optionsWindow);
			}
			// The shop windows are exclusive: opening one destroys the others, and the spell slot
			// bar too unless the spells window is the one opening. Each open is skipped when its
			// own window already exists.
			if(method == "ShowSpells")
			{
				if(_magicWindow == null)
				{
					if(_magestaffWindow != null || _talentsWindow != null || _monstersWindow != null || _runesWindow != null)
					{
						Destroy(_magestaffWindow);
						Destroy(_talentsWindow);
						Destroy(_monstersWindow);
						Destroy(_runesWindow);
					}
					_magicWindow = Instantiate(GUIElements[1]) as GameObject;

					// The spells window comes with the slot bar at a fixed position, filled from
					// each spell's saved slot.
					InstantiateMagicSlots(new Vector3(-0.36f, 0.9f, 0), "Respite");
					if(!Tips[0].Shown)
					{
						CloseTips();
						ShowTips(1);
					}
				}
			}
			if(method == "CloseMagicWindow")
			{
				Destroy(_magicWindow);
				Destroy(MagicSlots);
			}
			// Learning needs a selected spell and at least its cost in crystals; the cost is then
			// subtracted, saved and shown. With too few crystals, the counter's animation plays
			// instead. Learning spell 8 or 12 offers tip 12.
			if(method == "LearnSpell")
			{
				if(Crystals >= Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].CrystalsCost)
				{
					SoundBox.PlaySoundEffectStat(0);

					_magicWindow.GetComponent<MagicWindow>().LearnEffect.GetComponent<ParticleSystem>().Play();
					Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].Learned = true;
					PlayerPrefs.SetInt("SpellLearned" + _magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id, 1);
					_magicWindow.GetComponent<MagicWindow>().LearnButton.SetActiveRecursively(false);
					_magicWindow.GetComponent<MagicWindow>().CrystalsPriceCount.SetActiveRecursively(false);

					Crystals -= Spells[_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id].CrystalsCost;
					PlayerPrefs.SetInt("CrystalsCount", Crystals);
					_crystalsObj.GetComponent<TextMesh>().text = Crystals.ToString();

					if(!Tips[12].Shown)
					{
						if(_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id == 8 ||
						_magicWindow.GetComponent<MagicWindow>().SelectedMagic.GetComponent<MagicButton>().Id == 12)
							ShowTips(12);
					}

				}
				else
				{
					_crystalsObj.transform.parent.animation.Play();
				}
			}
			// The staff window offers tip 4 the first time, closing any tip already open.
			if(method == "ShowMageStaff")
			{
				if(_magestaffWindow == null)
				{
					if(!Tips[4].Shown)
					{
						CloseTips();
						ShowTips(4);
					}

					if(_magicWindow != null || _talentsWindow != null || _monstersWindow != null || _runesWindow != null)
					{
						Destroy(_magicWindow);
						Destroy(_talentsWindow);
						Destroy(MagicSlots);
						Destroy(_monstersWindow);
						Destroy(_runesWindow);
					}
					_magestaffWindow = Instantiate(GUIElements[3]) as GameObject;
				}
			}
			// Buying a staff follows the LearnSpell payment pattern and shows Select, so the new
			// staff can be equipped.
			if(method == "BuyStaff")
			{
				if(Crystals >= Staffs[_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id].CrystalsCost)
				{
					SoundBox.PlaySoundEffectStat(0);

					Staffs[_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id].Bought = true;
					PlayerPrefs.SetInt("StaffBought" + _magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id, 1);
					_magestaffWindow.GetComponent<MagestaffWindow>().BuyButton.SetActiveRecursively(false);
					_magestaffWindow.GetComponent<MagestaffWindow>().SelectButton.SetActiveRecursively(true);
					_magestaffWindow.GetComponent<MagestaffWindow>().CrystalsPriceCount.SetActiveRecursively(false);

					Crystals -= Staffs[_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id].CrystalsCost;
					PlayerPrefs.SetInt("CrystalsCount", Crystals);
					_crystalsObj.GetComponent<TextMesh>().text = Crystals.ToString();
				}
				else
				{
					_crystalsObj.transform.parent.animation.Play();
				}
			}
			// The old staff icon returns to its plain UVs, and the chosen one takes its selected
			// UVs, before CurrentStaff changes, because the first line finds the icon by the old
			// index.
			if(method == "SelectStaff")
			{
				_magestaffWindow.transform.Find("Magestaffs/Staff" + CurrentStaff).GetComponent<MeshFilter>().mesh.uv = Staffs[CurrentStaff].AtlasUv;
				_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MeshFilter>().mesh.uv = Staffs[_magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id].AtlasUvSelected;

				CurrentStaff = _magestaffWindow.GetComponent<MagestaffWindow>().SelectedStaff.GetComponent<MagicButton>().Id;
				_magestaffWindow.GetComponent<MagestaffWindow>().SelectButton.SetActiveRecursively(false);
				PlayerPrefs.SetInt("CurrentStaff", CurrentStaff);
			}
			if(method == "CloseMagestaffWindow")
			{
				Destroy(_magestaffWindow);
			}
			// The talents window offers tip 3 the first time.
			if(method == "ShowTalentsWindow")
			{
				if(_talentsWindow == null)
				{
					if(!Tips[3].Shown)
					{
						CloseTips();
						ShowTips(3);
					}

					if(_magicWindow != null || _magestaffWindow != null || _monstersWindow != null || _runesWindow != null)
					{
						Destroy(_magicWindow);
						Destroy(MagicSlots);
						Destroy(_magestaffWindow);
						Destroy(_monstersWindow);
						Destroy(_runesWindow);
					}
					_talentsWindow = Instantiate(GUIElements[6]) as GameObject;
				}
			}
			if(method == "CloseTalentsWindow")
			{
				Destroy(_talentsWindow);
			}
			if(method == "ShowMonstersWindow")
			{
				if(_monstersWindow == null)
				{
					if(_magicWindow != null || _magestaffWindow != null || _talentsWindow != null || _runesWindow != null)
					{
						Destroy(_magicWindow);
						Destroy(MagicSlots);
						Destroy(_magestaffWindow);
						Destroy(_talentsWindow);
						Destroy(_runesWindow);
					}
					_monstersWindow = Instantiate(GUIElements[11]) as GameObject;
				}
			}
			if(method == "CloseMonstersWindow")
			{
				// The last monster shown is saved when the window closes.
				PlayerPrefs.SetInt("LastSelectedMonster", _monstersWindow.GetComponent<MonstersWindow>().SelectedMonster);
				
				Destroy(_monstersWindow);
			}
			if(method == "SelectMonsterLeft")
			{
				_monstersWindow.GetComponent<MonstersWindow>().ShowMonster("Left");
			}
			if(method == "SelectMonsterRight")
			{
				_monstersWindow.GetComponent<MonstersWindow>().ShowMonster("Right");
			}
			// The runes window offers tip 14 the first time, after the window exists.
			if(method == "ShowRunes")
			{
				if(_runesWindow == null)
				{
					if(_magestaffWindow != null || _talentsWindow != null || _monstersWindow != null || _magicWindow != null)
					{
						Destroy(_magestaffWindow);
						Destroy(_talentsWindow);
						Destroy(_monstersWindow);
						Destroy(_magicWindow);
						Destroy(MagicSlots);
					}
					_runesWindow = Instantiate(GUIElements[14]) as GameObject;
					if(!Tips[14].Shown)
					{
						CloseTips();
						ShowTips(14);
					}
				}
			}
			// Same payment pattern as LearnSpell, using the rune's CrystalCost.
			if(method == "BuyRune")
			{
				if(Crystals >= Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].CrystalCost)
				{
					SoundBox.PlaySoundEffectStat(0);

					Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].Bought = true;
					PlayerPrefs.SetInt("RuneBought" + _runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id, 1);
					_runesWindow.GetComponent<RunesWindow>().BuyButton.SetActiveRecursively(false);
					_runesWindow.GetComponent<RunesWindow>().CrystalsPriceCount.SetActiveRecursively(false);

					Crystals -= Runes[_runesWindow.GetComponent<RunesWindow>().SelectedRune.GetComponent<MagicButton>().Id].CrystalCost;
					PlayerPrefs.SetInt("CrystalsCount", Crystals);
					_crystalsObj.GetComponent<TextMesh>().text = Crystals.ToString();
				}
				else
					_crystalsObj.transform.parent.animation.Play();

			}
			if(method == "CloseRunesWindow")
			{
				Destroy(_runesWindow);
			}
			// Leaving or restarting a level asks first; Ok then runs ExitGame or RestartGame.
			if(method == "ConfirmExitGame")
			{
				if(Language == "Eng")
					ShowMessageConfirm("Do you really want to exit the game? \n All level progress will be lost!", "ExitGame", false);
				else
					ShowMessageConfirm("Вы действительно хотите выйти? \nВесь прогресс уровня будет утерян!", "ExitGame", false);

			}
			if(method == "ConfirmRestartGame")
			{
				if(Language == "Eng")
					ShowMessageConfirm("Do you really want to restart the game?", "RestartGame", false);
				else
					ShowMessageConfirm("Вы действительно хотите начать заново?", "RestartGame", false);
			}
			if(method == "GoFacebook")
			{
				Application.OpenURL(@"http://www.facebook.com/pages/Example-Game/000000000000000?ref=hl");
			}
			// _cameraInRewardsNow tracks the camera view so Escape can close it.
			if(method == "ShowRewards")
			{
				_cameraInRewardsNow = true;
				Camera.main.animation.Play("CameraShowRewards");
			}
			if(method == "CloseRewards")
			{
				_cameraInRewardsNow = false;
				Camera.main.animation.Play("CameraCloseRewards");
			}
			// Closing a tip marks it shown and saved, then opens its NextTip; 0 means no
			// follow-up, so tip 0 cannot be chained. Destroy takes effect at the end of the frame,
			// so the window can still be read below. Tip 7 enables monsters, tip 5 starts the
			// second intro animation, tip 15 allows breaking barrels, and any tip in scene 67
			// returns to the menu.
			if(method == "NextTip")
			{
				if(_tipsWindowTemp != null)
				{
					if(Application.loadedLevel == 67)
						StartCoroutine(SwitchToLevel(1, 0.3f, true));

					if(_tipsWindowTemp.GetComponent<TipsWindow>().CurTip == 7)
						GameObject.Find("Monsters").GetComponent<Level>().EnableMonsters = true;
					int nextTipId = _tipsWindowTemp.GetComponent<TipsWindow>().NextTip;
					Tips[_tipsWindowTemp.GetComponent<TipsWindow>().CurTip].Shown = true;
					PlayerPrefs.SetInt("TipShown" + _tipsWindowTemp.GetComponent<TipsWindow>().CurTip, 1);
					Destroy(_tipsWindowTemp);
					if(_tipsWindowTemp.GetComponent<TipsWindow>().NextTip != 0)
						ShowTips(nextTipId);
					
					// ShowTips may have replaced _tipsWindowTemp with the next tip's window, so
					// these checks read the CurTip of whichever window the field holds now.
					if(_tipsWindowTemp.GetComponent<TipsWindow>().CurTip == 5)
						_gameCamera.animation.Play("FirstLevel2");
					if(_tipsWindowTemp.GetComponent<TipsWindow>().CurTip == 15)
						GameObject.Find("Monsters").GetComponent<Level>().CanBreakBarrel = true;
				}
			}
		}
		// Runs regardless of CanPressButton and re-enables buttons.
		if(method == "CloseMessage")
		{
			CanPressButton = true;
			Destroy(_messageWindow);
		}
		if(method == "CloseMessageConfirm")
		{
			CanPressButton = true;
			Destroy(_messageWindowConfirm);
		}
		if(method == "RateGame")
		{
			Application.OpenURL(@"market://details?id=com.example.game.free");
			Application.Quit();
		}
		// Leaving a level tears down the confirm and pause windows and restores sound and time. It
		// then goes to the respite screen, or to the menu once the adventure is completed.
		if(method == "ExitGame")
		{
			Destroy(_messageWindowConfirm);
			gameObject.GetComponent<SoundBox>().StopAmbientMusic();
			Destroy(_pauseWindow);
			CanPressButton = false;

			PitchAllSound(false);

			Time.timeScale = 1;
			if(!AdventureCompleted)
			{
				StartCoroutine(SwitchToLevel(2, 0.3f, true));
			}
			else
			{
				StartCoroutine(SwitchToLevel(1, 0.3f, true));
			}
		}
		// Restart does the same cleanup, also stops music and effects, then reloads the current
		// scene.
		if(method == "RestartGame")
		{
			Destroy(_messageWindowConfirm);
			
			Destroy(_pauseWindow);
			
			Time.timeScale = 1;

			PitchAllSound(false);
			
			StartCoroutine(gameObject.GetComponent<SoundBox>().StopMusic());

			gameObject.GetComponent<SoundBox>().SoundEffects.audio.Stop();

			StartCoroutine(SwitchToLevel(Application.loadedLevel, 0.3f, true));
		}
	}

	/// <summary>
	/// Shows tip id only if it is unseen and tips are on, closing any open tip first, which counts
	/// it as shown. The window goes to the tip's WindowPosition at depth 0.7. It loses its button
	/// collider when the tip's Collider is false, and it points its arrow to one of four corners or
	/// hides it.
	/// </summary>
	public void ShowTips(int id)
	{
		if(!Tips[id].Shown && CanShowTips)
		{
			CloseTips();

			_tipsWindowTemp = Instantiate(GUIElements[13]) as GameObject;
			
			_tipsWindowTemp.GetComponent<TipsWindow>().TipsWindowTransform.transform.position = new Vector3(Tips[id].WindowPosition.x, Tips[id].WindowPosition.y, 0.7f);
			
			if(!Tips[id].Collider)
			{
				Destroy(_tipsWindowTemp.GetComponent<TipsWindow>().TipsWindowButton.collider);
			}
			
			switch(Tips[id].PointerDirection)
			{
				case Tip.PointerDir.TopLeft:
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.localPosition = new Vector3(-0.884f, 0.57f, -0.05f);
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.rotation = Quaternion.Euler(0, 180, 225);
				break;
				case Tip.PointerDir.TopRight:
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.localPosition = new Vector3(0.875f, 0.6f, -0.05f);
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.rotation = Quaternion.Euler(0, 180, 315);
				break;
				case Tip.PointerDir.DownLeft:
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.localPosition = new Vector3(-0.86f, -0.6f, -0.05f);
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.rotation = Quaternion.Euler(0, 180, 135);
				break;
				case Tip.PointerDir.DownRight:
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.localPosition = new Vector3(0.915f, -0.55f, -0.05f);
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.transform.rotation = Quaternion.Euler(0, 180, 45);
				break;
				case Tip.PointerDir.None:
					_tipsWindowTemp.GetComponent<TipsWindow>().TipsPointer.active = false;
				break;
			}

			// CurTip and NextTip travel with the window, so NextTip and CloseTips know which tip
			// to mark and which to open next.
			_tipsWindowTemp.GetComponent<TipsWindow>().NextTip = Tips[id].NextTip;
			_tipsWindowTemp.GetComponent<TipsWindow>().CurTip = id;
			if(Language == "Eng")
			{
				_tipsWindowTemp.GetComponent<TipsWindow>().TipsText.GetComponent<TextMesh>().text = Tips[id].EngText;
			}
			else if(Language == "Rus")
			{
				_tipsWindowTemp.GetComponent<TipsWindow>().TipsText.GetComponent<TextMesh>().text = Tips[id].RusText;
			}
		}
	}

	/// <summary>
	/// Dismissing a tip by any path counts it as shown, both in memory and in PlayerPrefs.
	/// </summary>
	public void CloseTips()
	{
		if(_tipsWindowTemp != null)
		{
			Tips[_tipsWindowTemp.GetComponent<TipsWindow>().CurTip].Shown = true;
			PlayerPrefs.SetInt("TipShown" + _tipsWindowTemp.GetComponent<TipsWindow>().CurTip, 1);
			Destroy(_tipsWindowTemp);
		}
	}

	/// <summary>
	/// Grants reward 5 once talents 0 to 15 are all learned. The loop stops at the first unlearned
	/// index, so reaching x == 15 proves all earlier ones true; with talent 3 unlearned, it stops
	/// at 3. The RewardGranted5 key stops later grants.
	/// </summary>
	public static void CheckLearnedSpellsAndTalents()
	{
		if(!PlayerPrefs.HasKey("RewardGranted5"))
		{
			for(int x = 0;x < TalentLearned.Length;x ++)
			{
				if(TalentLearned[x])
				{
					if(x == 15)
					{
						ShowReward(5);
					}
				}
				else
					break;
			}
		}
	}

	/// <summary>
	/// Pitch 0 silences the four sound sources for pause; pitch 1 restores normal playback.
	/// </summary>
	public void PitchAllSound(bool pitch)
	{
		if(pitch)
		{
			gameObject.GetComponent<SoundBox>().SoundEffects.audio.pitch = 0;
			gameObject.GetComponent<SoundBox>().SoundAmbient.audio.pitch = 0;
			gameObject.GetComponent<SoundBox>().SoundMonsters.audio.pitch = 0;
			gameObject.GetComponent<SoundBox>().SoundMusic.audio.pitch = 0;
		}
		else
		{
			gameObject.GetComponent<SoundBox>().SoundEffects.audio.pitch = 1;
			gameObject.GetComponent<SoundBox>().SoundAmbient.audio.pitch = 1;
			gameObject.GetComponent<SoundBox>().SoundMonsters.audio.pitch = 1;
			gameObject.GetComponent<SoundBox>().SoundMusic.audio.pitch = 1;
		}
	}

	/// <summary>
	/// Flips between Rus and Eng and tells every SetTextLanguage in the scene to update. Only the
	/// static field changes; this method does not write the Language key, which Awake reads at the
	/// next launch.
	/// </summary>
	public void ChangeLanguage()
	{
		if(Language == "Rus")
			Language = "Eng";
		else
			Language = "Rus";

		SetTextLanguage[] texts = (SetTextLanguage[])FindSceneObjectsOfType(typeof(SetTextLanguage));
		
		foreach(SetTextLanguage text in texts)
		{
			text.ChangeLanguage();
		}
	}

	/// <summary>
	/// Shows the learned talent's icon for 5 seconds of scaled time, then removes it.
	/// </summary>
	public IEnumerator ShowLearnedTalent(int id)
	{
		GameObject talent = Instantiate(GUIElements[7]) as GameObject;

		talent.transform.Find("Talent").GetComponent<SetAtlasUV>().SetTextureFromAtlas(Talents[id].AtlasUv);
		yield return new WaitForSeconds(5);
		Destroy(talent);
	}

	/// <summary>
	/// Builds the slot bar. All five slots start empty, then each spell with a slot fills that
	/// slot's icon and SpellId, so slot indices must lie between 0 and 4. In Adventure mode, empty
	/// slots are destroyed and filled ones are packed to the right.
	/// </summary>
	public void InstantiateMagicSlots(Vector3 position, string level)
	{
		MagicSlots = Instantiate(GUIElements[2], position, Quaternion.identity) as GameObject;

		MagicSlots.GetComponent<SlotsWindow>().SelectBorder.SetActiveRecursively(false);

		if(level == "Respite")
		{
			MagicSlots.animation.Play("WindowOn");
		}
		for(int x = 0;x < 5;x ++)
		{
			MagicSlots.GetComponent<SlotsWindow>().Slots[x].GetComponent<MagicSlot>().SpellId = -1;
		}
		for(int x = 0;x < Spells.Length;x ++)
		{
			if(Spells[x].InSlotNow != -1)
			{
				GameObject GO = MagicSlots.GetComponent<SlotsWindow>().Slots[Spells[x].InSlotNow];

				GO.GetComponent<MagicSlot>().SpellTexture.GetComponent<MeshFilter>().mesh.uv = Spells[x].AtlasUv;
				GO.GetComponent<MagicSlot>().SpellTexture.renderer.enabled = true;
				GO.GetComponent<MagicSlot>().SpellId = x;
			}
		}

		if(level == "Adventure")
		{
			MagicSlots.animation.Play("SlotsInstantiatedInAdventure");
			bool []positionTaken = new bool[]{false, false, false, false, false};
			// Slots are visited from 4 down, and each filled slot takes the highest free position
			// q at x = q*0.3. Example: spells in slots 0 and 3 put slot 3 at q 4 (x 1.2) and slot
			// 0 at q 3 (x 0.9), while slots 1, 2 and 4 are destroyed.
			for(int x = 4;x >= 0;x --)
			{
				GameObject slotGO = MagicSlots.GetComponent<SlotsWindow>().Slots[x].gameObject;

				if(slotGO.GetComponent<MagicSlot>().SpellId != -1)
				{
					for(int q = 4;q >= 0;q--)
					{
						if(!positionTaken[q])
						{
							slotGO.transform.localPosition = new Vector3(q * 0.3f, slotGO.transform.localPosition.y, slotGO.transform.localPosition.z);
							positionTaken[q] = true;
							break;
						}
					}
				}
				else
				{
					Destroy(slotGO);
					// Destroy lands at the end of the frame; the entry is cleared now so that readers
					// of Slots skip the empty slot in this frame too.
					MagicSlots.GetComponent<SlotsWindow>().Slots[x] = null;
				}
			}
		}
	}

	/// <summary>
	/// Builds the English spell text: a sentence for each id with the staff-adjusted damage,
	/// followed by mana cost, cooldown and use type.
	/// </summary>
	public string GetSpellDescriptionEng(int id)
	{
		// Damage includes the equipped staff's bonus, rounded: base 40 with factor 0.25 gives 40 +
		// 10 = 50.
		int damage = Spells[id].Damage + Mathf.RoundToInt(Spells[id].Damage * Staffs[CurrentStaff].AddDamageFactor);


		_text = string.Empty;
		switch(id)
		{
			case 0:
				_text = "Causes the selected \nenemy " + damage + " fire damage.";
			break;

			case 1:
				_text = "Deals " + damage + " damage to all\nenemies within range.";
			break;

			case 2:
				_text = "Raises creature\nattacking enemies by " + damage + "\n damage over 15 seconds.";
			break;

			case 3:
				if(TalentLearned[3])
				{
					_text = "Creates a line of fire,\n burning enemies to " + damage + "\n damage over 10 seconds.";
				}
				else
				{
					_text = "Creates a line of fire,\n burning enemies to " + damage + "\n damage over 5 seconds.";
				}
			break;
			
			// For ids 4, 7 and 14, a learned talent also writes the adjusted Cooldown or ManaCost
			// into Spells here, so the lines added after the switch show the new value; the
			// Russian builder does the same.
			case 4:
				_text = "Inflicts " + damage + " damage and\nslows movement by 50%.";
			if(TalentLearned[4])
				Spells[4].Cooldown = 3;
			break;
			
			case 5:
				_text = "Freezes target and\ninflicts " + damage + " damage\nover 6 seconds";
			break;

			case 6:
				_text = "Creates an ice sheet\nthat slows enemies by\n25% within 10 seconds.";
			break;
			
			case 7:
				_text = "Calls a blizzard that\nattacks all enemies\nfor " + damage + " damage";
			if(TalentLearned[7])
				Spells[7].ManaCost = 60;
			break;

			case 8:
				if(TalentLearned[8])
				{
					_text = "Restores 50% of mana\nover 5 seconds.";
				}
				else
				{
					_text = "Restores 25% of mana\nover 5 seconds.";
				}
			break;
			
			case 9:
				_text = "Immobilizes an enemy\nfor 15 seconds.";
			break;
			
			case 10:
				_text = "Drops lightning that\ndeals " + damage + " damage to\nall nearby enemies.";
			break;
			
			case 11:
				if(TalentLearned[11])
				{
					_text = "Deals " + damage + " damage to\nall enemies and stuns\nthem for 6 seconds.";
				}
				else
				{
					_text = "Deals " + damage + " damage to\nall enemies and stuns\nthem for 2 seconds.";
				}
			break;
			
			case 12:
				if(TalentLearned[12])
				{
					_text = "Increases the damage\nof any magic by 50%\nwithin 15 seconds.";
				}
				else
				{
					_text = "Increases the damage\nof any magic by 25%\nwithin 15 seconds.";
				}
			break;

			case 13:
				_text = "Deals for " + damage + " damage\nover 8 seconds to\nall enemies in range.";
			break;
			
			case 14:
				_text = "Calls a strong\ncreature that attacks\nall enemies for " + damage + "\ndamage per second.";
				if(TalentLearned[14])
					Spells[14].Cooldown = 10;
			break;
			
			case 15:
				_text = "Deals " + damage + " damage\nto all enemies.";
			break;
		}

		// Ids without a case keep the empty text, so only the cost lines appear.
		_text += 	"\n\nManacost: " + Spells[id].ManaCost +
					"\nCooldown: " + Spells[id].Cooldown + " sec";

		if(Spells[id].SkillType == Spell.Type.OnTarget)
				_text += 	"\nUse: On target";
			else if(Spells[id].SkillType == Spell.Type.OnArea)
				_text += 	"\nUse: On area";
			else if(Spells[id].SkillType == Spell.Type.OnPlayer)
				_text += 	"\nUse: On player";

		return _text;
	}

	/// <summary>
	/// Russian counterpart of GetSpellDescriptionEng, with the same damage formula, talent variants
	/// and stat writes.
	/// </summary>
	public string GetSpellDescriptionRus(int id)
	{
		int damage = Spells[id].Damage + Mathf.RoundToInt(Spells[id].Damage * Staffs[CurrentStaff].AddDamageFactor);


		_text = string.Empty;
		switch(id)
		{
			case 0:
				_text = "Наносит выбранному \nпротивнику " + damage + " ед. \nурона огнем.";
			break;
			
			case 1:
				_text = "Наносит " + damage + " ед. урона\nвсем противникам\n в радиусе поражения.";
			break;
			
			case 2:
				_text = "Вызывает неподвижное\nсущество, атакующее\n врагов по " + damage + " ед. урона\n в течение 15 сек.";
			break;
			
			case 3:
				if(TalentLearned[3])
				{
					_text = "Создает линию огня,\n обжигающую врагов по\n " + damage + "ед.  урона\nв течение 10 сек.";
				}
				else
				{
					_text = "Создает линию огня,\n обжигающую врагов по\n " + damage + "ед.  урона\nв течение 5 сек.";
				}
			break;
			
			case 4:
				_text = "Наносит врагу " + damage + " ед.\nурона и замедляет\nего движение на 50%";
			if(TalentLearned[4])
				Spells[4].Cooldown = 3;
			break;
			
			case 5:
				_text = "Замораживает цель и\nнаносит по " + damage + " ед. урона\nв течение 6 секунд.";
			break;
			
			case 6:
				_text = "Создает ледяное\n полотно, замедляющее\n" + "врагов на 25%\n" + "в течение 10 секунд.";
			break;
			
			case 7:
				_text = "Призывает снежную\nбурю, которая наносит\n" + damage + " ед. урона\n всем врагам.";
			if(TalentLearned[7])
				Spells[7].ManaCost = 60;
			break;

			case 8:
				if(TalentLearned[8])
				{
					_text = "Восстанавливает 50%\nманы в течение\n5 секунд.";
				}
				else
				{
					_text = "Восстанавливает 25%\nманы в течение\n5 секунд.";
				}
			break;
			
			case 9:
				_text = "Обездвиживает врага\nна 15 секунд.";
			break;
			
			case 10:
				_text = "Создает молнию,\nнаносящую по " + damage + " ед.\nурона всем ближайшим\nпротивникам.";
			break;
			
			case 11:
				if(TalentLearned[11])
				{
					_text = "Наносит " + damage + " ед. урона\nвсем врагам и оглушает\nих на 6 секунд.";
				}
				else
				{
					_text = "Наносит " + damage + " ед. урона\nвсем врагам и оглушает\nих на 2 секунды.";
				}
			break;
			
			case 12:
				if(TalentLearned[12])
				{
					_text = "Повышает урон от\nмагии на 50% в\nтечение 15 секунд.";
				}
				else
				{
					_text = "Повышает урон от\nмагии на 25% в\nтечение 15 секунд.";
				}
			break;

			case 13:
				_text = "Наносит по " + damage + " ед.\nурона в течение 8\nсекунд всем врагам\nв радиусе действия.";
			break;
			
			case 14:
				_text = "Призывает сильное\nсущество, атакующее\nвсех врагов по " + damage + "\nед. урона в секунду.";
			if(TalentLearned[14])
				Spells[14].Cooldown = 10;
			break;
			
			case 15:
				_text = "Наносит " + damage + " ед.\nурона всем\nпротивникам.";
			break;
		}

		_text += 	"\n\nЗатраты маны: " + Spells[id].ManaCost +
					"\nПерезарядка: " + Spells[id].Cooldown + " сек.";

		if(Spells[id].SkillType == Spell.Type.OnTarget)
				_text += 	"\nПрим.: На цель";
			else if(Spells[id].SkillType == Spell.Type.OnArea)
				_text += 	"\nПрим.: На область";
			else if(Spells[id].SkillType == Spell.Type.OnPlayer)
				_text += 	"\nПрим.: На игрока";
		
		
		return _text;
	}

	/// <summary>
	/// Staff stats as text; factors show as percentages, so 0.25 reads 25%.
	/// </summary>
	public string GetStaffDescriptionEng(int id)
	{
		return "Magic power: " + Staffs[id].AddDamageFactor*100 +"% \n\n" +
 		"Mana: " + Staffs[id].AddMana +"\n\n" +
		"Mana \nrecovery: " + Staffs[id].AddManaRegFactor*100 +"% / sec";
	}

	public string GetStaffDescriptionRus(int id)
	{
		return "Сила магии: " + Staffs[id].AddDamageFactor*100 +"% \n\n" +
		"Мана: " + Staffs[id].AddMana +"\n\n" +
		"Восстановление \nманы: " + Staffs[id].AddManaRegFactor*100 +"% / сек.";
	}

	/// <summary>
	/// Plays the reward sound, spawns the reward popup and records the id. It does not check the
	/// key itself; CheckLearnedSpellsAndTalents tests it before calling.
	/// </summary>
	public static void ShowReward(int rewardId)
	{
		SoundBox.PlaySoundEffectStat(5);
		Instantiate(_reward);
		PlayerPrefs.SetInt("RewardGranted" + rewardId, 1);
	}
}
