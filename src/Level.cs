/*
 * Drives one gameplay level: it spawns monsters, decides when the level is won or lost, and hands
 * crystal totals and progress to the shared Main object. Start reads Main and SoundBox, then sets
 * up one of three modes: scripted adventure waves, endless survival spawning, or a bonus level of
 * breakable barrels. Update spawns monsters into CurrentMonster over time, and the CheckLevel
 * coroutine polls that list to detect a win. The failure methods and EndBonusBottlesLevel are the
 * other exits, and each of them starts ShowTakenCrystals to count up the collected crystals before
 * scenes switch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Level : MonoBehaviour {


	public bool EnableMonsters;
	public bool BonusBottlesLevel;
	public GameObject[] Monsters;
	/// <summary>
	/// The scripted wave list for adventure levels. An entry's index also selects its slot in
	/// _crystalsOnMonster.
	/// </summary>
	public LevelMonsters[] LevMonsters;
	public List<GameObject> CurrentMonster;

	/// <summary>
	/// Static, so it survives scene loads. OnLevelWasLoaded clears it.
	/// </summary>
	public static bool LevelFailedNow;
	public bool RandomCrystalSet;
	public int CrystalsOnLevel;
	/// <summary>
	/// Crystal count per LevMonsters entry, filled only when RandomCrystalSet is true.
	/// </summary>
	private int[] _crystalsOnMonster;
	public int CurrentTakenCrystals;
	public int LevelMusicId;
	public int LevelAmbientId;
	public bool LoopMusic;
	public bool LevelCompleted;

	/// <summary>
	/// Used two ways: in normal levels it holds the time the spawn clock started, and in the bonus
	/// level it is a countdown in seconds before the barrels fly away.
	/// </summary>
	private float _lastTime;
	private GameObject _main;

	/// <summary>
	/// Z positions of the four lanes. Monster Line values and survival's Range(0, 4) index into
	/// this array.
	/// </summary>
	public float[] LinesPosZ = new float[4];

	[NonSerialized]
	public bool CanBreakBarrel;
	/// <summary>
	/// One entry per barrel, 16 in total. Start fills each entry with 0, 1 or 2.
	/// </summary>
	public int[] BarrelBonus = new int[4*4];

	private GameObject _curInstMonster;

	private bool _checkLastTime;

	public bool IsSurvival;

	private float _timeToSpawn;

	/// <summary>
	/// The survival difficulty value. It bounds the random spawn delay and sets the 1-in-N chances
	/// of an instant spawn and of a crystal carrier.
	/// </summary>
	private int _lastRange;

	private int _instCount;

	// Use this for initialization
	void Start () {
		_main = GameObject.Find("Main");
		if(_main.GetComponent<Main>().NextLevelIsSurvival)
		{
			IsSurvival = true;
			_lastRange = 16;
		}
		_lastTime = Time.time;

		if(LevelMusicId!=0)
			_main.GetComponent<SoundBox>().PlayMusic(LevelMusicId, LoopMusic);
		if(LevelAmbientId!=0)
			_main.GetComponent<SoundBox>().PlayAmbientMusic(LevelAmbientId, true);

		if(!BonusBottlesLevel)
		{
			_main.GetComponent<Main>().InstantiateMagicSlots(new Vector3(0.3434585f, -0.9760144f, 0), "Adventure");

			// Copies Hp, Damage and Speed from Main's table onto the matching Monsters entries.
			// The loop length comes from Main, so Monsters must have at least that many slots, and
			// null slots are skipped.
			for(int i=0;i<_main.GetComponent<Main>().Monsters.Length;i++)
			{
				if(Monsters[i] != null)
				{
					Monsters[i].GetComponent<Enemy>().CurHp = _main.GetComponent<Main>().Monsters[i].Hp;
					Monsters[i].GetComponent<Enemy>().Damage = _main.GetComponent<Main>().Monsters[i].Damage;
					Monsters[i].GetComponent<Enemy>().Speed = _main.GetComponent<Main>().Monsters[i].Speed;
				}
			}

			if(!IsSurvival)
			{
				if(RandomCrystalSet)
				{
					_crystalsOnMonster = new int[LevMonsters.Length];
					// Drops each crystal on a random wave entry, so one entry can get several. For
					// example, 3 crystals over 5 entries might give [1,0,2,0,0].
					for(int i=0;i<CrystalsOnLevel;i++)
					{
						_crystalsOnMonster[UnityEngine.Random.Range(0, _crystalsOnMonster.Length)]++;
					}
				}
				StartCoroutine(CheckLevel());
			}
		}
		else
		{
			if(!_main.GetComponent<Main>().Tips[15].Shown)
				_main.GetComponent<Main>().ShowTips(15);
			GameObject.Find("GameCamera").animation.Play("CameraStartBonusBottlesLevel");

			_lastTime = 0.8f;
			CanBreakBarrel = true;

			// Entries are random 0 or 1. After the last entry is set, four random indices become
			// 2. Indices can repeat, so between one and four barrels end up as 2.
			for(int i=0;i<BarrelBonus.Length;i++)
			{
				BarrelBonus[i] = UnityEngine.Random.Range(0, 2); //1 is crystal
				if(i==BarrelBonus.Length-1)
				{
					for(int u=0;u<4;u++)
					{
						BarrelBonus[UnityEngine.Random.Range(0, BarrelBonus.Length)] = 2; //2 is the explosion
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(EnableMonsters && !IsSurvival)
		{
			// Resets the clock on the first frame monsters are enabled, so each StartTime is
			// measured from that moment rather than from Start.
			if(!_checkLastTime)
			{
				_lastTime=Time.time;
				_checkLastTime=true;
			}
			for(int i=0;i<LevMonsters.Length;i++)
			{
				if((Time.time - _lastTime >= LevMonsters[i].StartTime) && !LevMonsters[i].Instantiated)
				{
					if(LevMonsters[i].Instantly)
					{
						_curInstMonster = (GameObject)Instantiate(Monsters[LevMonsters[i].Id]);
						StartCoroutine(CreateMonsterInstantly(i, _curInstMonster, LevMonsters[i].Line));
					}
					else
						_curInstMonster = (GameObject)Instantiate(Monsters[LevMonsters[i].Id], new Vector3(30, Monsters[LevMonsters[i].Id].GetComponent<Enemy>().InstantiateByY, LinesPosZ[LevMonsters[i].Line]), Quaternion.Euler(0, 90, 0));
					if(RandomCrystalSet)
					{
						if(_crystalsOnMonster[i]>0)
						{
							_curInstMonster.GetComponent<Enemy>().HaveCrystals = _crystalsOnMonster[i];
						}
					}
					else
						_curInstMonster.GetComponent<Enemy>().HaveCrystals = LevMonsters[i].HaveCrystals;
					_curInstMonster.transform.parent = gameObject.transform;
					LevMonsters[i].Instantiated = true;
					CurrentMonster.Add(_curInstMonster);
				}
			}
		}
		else if(EnableMonsters && IsSurvival)
		{
			// _timeToSpawn holds the sum of all random delays so far, and it is compared with the
			// time since Start. With _lastRange at 16, each spawn adds 0–15 seconds.
			if(Time.time - _lastTime > _timeToSpawn)
			{
				//Instantiate New Monster
				_instCount++;
				// Each listed count lowers _lastRange by one. After all 14 thresholds, _lastRange
				// bottoms out at 2, which makes spawns more frequent and instant spawns and
				// crystals more likely.
				switch(_instCount)
				{
				case 10:
					_lastRange-=1;
					break;
				case 15:
					_lastRange-=1;
					break;
				case 20:
					_lastRange-=1;
					break;
				case 25:
					_lastRange-=1;
					break;
				case 30:
					_lastRange-=1;
					break;
				case 40:
					_lastRange-=1;
					break;
				case 50:
					_lastRange-=1;
					break;
				case 60:
					_lastRange-=1;
					break;
				case 70:
					_lastRange-=1;
					break;
				case 80:
					_lastRange-=1;
					break;
				case 100:
					_lastRange-=1;
					break;
				case 140:
					_lastRange-=1;
					break;
				case 220:
					_lastRange-=1;
					break;
				case 320:
					_lastRange-=1;
					break;
				default:
					break;
				}
				_timeToSpawn+=UnityEngine.Random.Range(0, _lastRange);
				// Picks a prefab index from 0–13. Index 11 is replaced by 4.
				int rand = UnityEngine.Random.Range(0, 14);
				if(rand==11)
					rand=4;
				// With _lastRange at 16, this roll is 1 in 16. At the floor of 2 it is 1 in 2.
				if(UnityEngine.Random.Range(0, _lastRange)==0)
				{
					_curInstMonster = (GameObject)Instantiate(Monsters[rand]);
					StartCoroutine(CreateMonsterInstantly(rand, _curInstMonster, UnityEngine.Random.Range(0, 4)));
				}
				else
					_curInstMonster = (GameObject)Instantiate(Monsters[rand], new Vector3(30, Monsters[rand].GetComponent<Enemy>().InstantiateByY, LinesPosZ[UnityEngine.Random.Range(0, 4)]), Quaternion.Euler(0, 90, 0));

				if(UnityEngine.Random.Range(0, _lastRange)==0)
				{
					_curInstMonster.GetComponent<Enemy>().HaveCrystals = 1;
				}
				_curInstMonster.transform.parent = gameObject.transform;
				CurrentMonster.Add (_curInstMonster);
			}
		}

		if(BonusBottlesLevel)
		{
			// Runs only after EndBonusBottlesLevel clears CanBreakBarrel. Once the 0.8 s countdown
			// ends, every "Barrel" child under the first child rises and tumbles each frame.
			if(!CanBreakBarrel)
			{
				_lastTime -= Time.deltaTime;
				if(_lastTime <= 0)
				{
					foreach (Transform child in transform.GetChild(0).transform) 
					{
						if(child.tag == "Barrel")
						{
							child.transform.Translate(Vector3.up * Time.deltaTime * 20);
							if(UnityEngine.Random.Range(0, 2)==0)
							{
								child.transform.Rotate(Vector3.right * Time.deltaTime * 300);
							}
							else
							{
								child.transform.Rotate(Vector3.left * Time.deltaTime * 300);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Places the monster at a random x from 40 to 47 on its lane. It then grows the monster from
	/// zero scale to full size in 100 steps of 1%, waiting at least 0.01 s each step, with Roots
	/// set during the growth. The spawn effect is removed one second after the growth ends.
	/// </summary>
	IEnumerator CreateMonsterInstantly(int id, GameObject monster, int line)
	{
		SoundBox.PlaySoundEffectStat(31);
		monster.transform.position = new Vector3(UnityEngine.Random.Range(40, 48), monster.GetComponent<Enemy>().InstantiateByY, LinesPosZ[line]);
		Vector3 monsterScale = monster.transform.localScale;
		monster.transform.localScale = Vector3.zero;
		GameObject instEff = (GameObject)Instantiate(Resources.Load("InstEffect"), new Vector3(monster.transform.position.x, -6.1f, monster.transform.position.z), Quaternion.Euler(-90, 0, 0));
		monster.GetComponent<Enemy>().Roots = true;
		for(int i=0;i<100;i++)
		{
			monster.transform.localScale+= new Vector3(monsterScale.x*0.01f, monsterScale.y*0.01f, monsterScale.z*0.01f);
			yield return new WaitForSeconds(0.01f);
		}
		monster.GetComponent<Enemy>().Roots = false;
		yield return new WaitForSeconds(1.0f);
	    Destroy(instEff);
	}

	/// <summary>
	/// Static failure path for adventure levels. It stops casting and music, plays the fail camera
	/// animation, spawns the failed GUI, and halves the time scale.
	/// </summary>
	public static void LevelFailed()
	{
		if(!PlayerPrefs.HasKey("RewardGranted0"))
		{
			GameObject[] crystals = new GameObject[3];
			// Each found crystal is renamed, so the next Find returns a different one. crystals[2]
			// is set only when at least three crystals remain, and only then is the reward
			// offered, unless it was already granted.
			for(int i=0;i<3;i++)
			{
				if(GameObject.Find("Crystal(Clone)"))
				{
					crystals[i] = GameObject.Find("Crystal(Clone)");
					crystals[i].name = "LostCrystal";
				}
			}
			if(crystals[2]!=null)
			{
				Main.ShowReward(Main.RewardId.AutoShot);
			}
		}

		GameObject player = GameObject.Find("Player");
		player.GetComponent<Player>().CanCast = false;
		SoundBox.PlaySoundEffectStat(2);
		LevelFailedNow = true;
		SoundBox.StopMusicStat();
		Player.GameCameraStat.animation.Play("LevelFailed");

		GameObject.Find("LevelMenu/Buttons/LevelMenu").SetActiveRecursively(false);
		Instantiate(GameObject.Find("Main").GetComponent<Main>().GUIElements[(int)Main.GUI_Elements.LevelFailed]);
		Time.timeScale = 0.5f;
	}

	/// <summary>
	/// Survival end. Unlike LevelFailed, it credits CurrentTakenCrystals to Main and saves the
	/// total to PlayerPrefs. It then relies on ShowTakenCrystals to return to Adventure.
	/// </summary>
	public void SurvivalLevelFailed()
	{
		if(!PlayerPrefs.HasKey("RewardGranted0"))
		{
			GameObject[] crystals = new GameObject[3];
			for(int i=0;i<3;i++)
			{
				if(GameObject.Find("Crystal(Clone)"))
				{
					crystals[i] = GameObject.Find("Crystal(Clone)");
					crystals[i].name = "LostCrystal";
				}
			}
			if(crystals[2]!=null)
			{
				Main.ShowReward(Main.RewardId.AutoShot);
			}
		}
		
		GameObject player = GameObject.Find("Player");
		player.GetComponent<Player>().CanCast = false;
		LevelFailedNow = true;
		SoundBox.StopMusicStat();
		_main.GetComponent<SoundBox>().StopAmbientMusic();
		Player.GameCameraStat.animation.Play("EndLevel");

		GameObject.Find("LevelMenu/Buttons/LevelMenu").SetActiveRecursively(false);
		StartCoroutine(ShowTakenCrystals());

		_main.GetComponent<Main>().Crystals+=CurrentTakenCrystals;
		UnityEngine.PlayerPrefs.SetInt("CrystalsCount", _main.GetComponent<Main>().Crystals);
	}

	/// <summary>
	/// Polls once a second. It can mark the level complete only after every wave entry has spawned,
	/// so CurrentMonster.Count equals LevMonsters.Length.
	/// </summary>
	IEnumerator CheckLevel()
	{
		while(true)
		{
			if(CurrentMonster.Count == LevMonsters.Length && !LevelCompleted)
			{
				bool levComp = false;
				// levComp stays true only if every spawned monster reads as null, which Unity
				// reports for destroyed objects. The first live monster breaks the loop with
				// false.
				for(int i=0;i<LevMonsters.Length;i++)
				{
					if(CurrentMonster[i] == null)
					{
						levComp = true;
					}
					else
					{
						levComp = false;
						break;
					}
				}
				LevelCompleted = levComp;
			}

			if(LevelCompleted)
			{
				if(!PlayerPrefs.HasKey("RewardGranted0"))
				{
					GameObject[] crystals = new GameObject[3];
					for(int i=0;i<3;i++)
					{
						if(GameObject.Find("Crystal(Clone)"))
						{
							crystals[i] = GameObject.Find("Crystal(Clone)");
							crystals[i].name = "LostCrystal";
						}
					}
					if(crystals[2]!=null)
					{
						Main.ShowReward(Main.RewardId.AutoShot);
					}
				}

				// The second reward is offered only if the Gates object reports IsDead.
				if(!PlayerPrefs.HasKey("RewardGranted1") && GameObject.Find("Gates").GetComponent<Gates>().IsDead)
				{
					Main.ShowReward(Main.RewardId.DoubleHealth);

				}

				StartCoroutine(ShowTakenCrystals());

				GameObject.Find("LevelMenu/Buttons/LevelMenu").SetActiveRecursively(false);
				GameObject player = GameObject.Find("Player");
				player.animation.CrossFade("PlayerWin");	
				player.GetComponent<Player>().CanCast = false;
				_main.GetComponent<Main>().Player.GetComponent<Player>().GameCamera.animation.Play("EndLevel");
				_main.GetComponent<SoundBox>().PlaySoundEffect(1);
				SoundBox.StopMusicStat();
				_main.GetComponent<SoundBox>().StopAmbientMusic();

				// Advances and saves the adventure level and crystal total before the 4 s pause,
				// so progress is stored even if the scene changes early.
				_main.GetComponent<Main>().CurAdventureLevel++;
				UnityEngine.PlayerPrefs.SetInt("CurAdventureLevel", _main.GetComponent<Main>().CurAdventureLevel);

				_main.GetComponent<Main>().Crystals+=CurrentTakenCrystals;
				UnityEngine.PlayerPrefs.SetInt("CrystalsCount", _main.GetComponent<Main>().Crystals);
					
				yield return new WaitForSeconds(4);
				// Levels below 57 continue the adventure. From 57 on, Main is flagged so that the
				// next scene's Start runs in survival mode.
				if(_main.GetComponent<Main>().CurAdventureLevel < 57)
					StartCoroutine(_main.GetComponent<Main>().SwitchToLevel((int)Main.Locations.Adventure, 0.3f, true));
				else if(_main.GetComponent<Main>().CurAdventureLevel >= 57)
				{
					_main.GetComponent<Main>().NextLevelIsSurvival = true;
					StartCoroutine(_main.GetComponent<Main>().SwitchToLevel((int)Main.Locations.Survival, 0.3f, true));
				}

				// The long wait keeps this coroutine from repeating the completion branch before
				// the scene switch destroys it.
				yield return new WaitForSeconds(1000);
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Ends the bonus level. Clearing CanBreakBarrel starts the barrel fly-off in Update, and the
	/// crystal total is saved. After 4 s it goes to the next adventure level, or to the Shop once
	/// Main reports the adventure as completed.
	/// </summary>
	public IEnumerator EndBonusBottlesLevel()
	{
		StartCoroutine(ShowTakenCrystals());
		CanBreakBarrel = false;

		GameObject.Find("LevelMenu/Buttons/LevelMenu").SetActiveRecursively(false);
		GameObject.Find("GameCamera").animation.Play("CameraShakeLevelBonusBottlesLevel");

		yield return new WaitForSeconds(1);
		SoundBox.StopMusicStat();
		_main.GetComponent<SoundBox>().StopAmbientMusic();

		_main.GetComponent<Main>().Crystals+=CurrentTakenCrystals;
		UnityEngine.PlayerPrefs.SetInt("CrystalsCount", _main.GetComponent<Main>().Crystals);
		
		yield return new WaitForSeconds(4);
		if(!_main.GetComponent<Main>().AdventureCompleted)
		{
			StartCoroutine(_main.GetComponent<Main>().SwitchToLevel((int)Main.Locations.Adventure, 0.3f, true));
			_main.GetComponent<Main>().CurAdventureLevel++;
			UnityEngine.PlayerPrefs.SetInt("CurAdventureLevel", _main.GetComponent<Main>().CurAdventureLevel);
		}
		else
			StartCoroutine(_main.GetComponent<Main>().SwitchToLevel((int)Main.Locations.Shop, 0.3f, true));
	}

	void OnLevelWasLoaded(int level)
	{
		// The failed flag is static and outlives the scene, so it is cleared when a level loads:
		// survival (4) or a scene with index 10 or above.
		if(level >= 10 || level == 4)
			LevelFailedNow = false;
	}

	/// <summary>
	/// Spawns the collected-crystals GUI, then counts its text up from 1 to CurrentTakenCrystals at
	/// 0.1 s per crystal, with a sound for each. If there are zero crystals, it only shows the GUI.
	/// </summary>
	public IEnumerator ShowTakenCrystals()
	{
		GameObject takenCrystals = (GameObject)Instantiate(_main.GetComponent<Main>().GUIElements[(int)Main.GUI_Elements.CollectedCrystals]);
		yield return new WaitForSeconds(1);
		for(int i=0;i<CurrentTakenCrystals;i++)
		{
			yield return new WaitForSeconds(0.1f);
			SoundBox.PlaySoundEffectStat(0);
			takenCrystals.animation.Play("CrystalsTakenAnimText");
			takenCrystals.transform.Find("CrystalsCount").GetComponent<TextMesh>().text = (i+1).ToString();
		}
		// Survival returns to Adventure 3 s after the count. This is skipped when the loaded scene
		// index is 3.
		if(IsSurvival && Application.loadedLevel != 3)
		{
			yield return new WaitForSeconds(3);
			StartCoroutine(_main.GetComponent<Main>().SwitchToLevel((int)Main.Locations.Adventure, 0.5f, true));
		}
	}
}

/// <summary>
/// One scripted spawn entry. Id selects the Monsters prefab, StartTime is in seconds after monsters
/// are enabled, and Line indexes LinesPosZ.
/// </summary>
[System.Serializable]
public class LevelMonsters
{
	public int Id;
	public float StartTime;
	public int Line;
	/// <summary>
	/// Set by Update once the entry has spawned, so each entry spawns once.
	/// </summary>
	public bool Instantiated;
	/// <summary>
	/// Used only when RandomCrystalSet is false.
	/// </summary>
	public int HaveCrystals;
	/// <summary>
	/// When true, the monster spawns through the grow-in effect of CreateMonsterInstantly.
	/// </summary>
	public bool Instantly;
}
