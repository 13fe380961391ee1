/*
 * Runs the player's spellcasting and mana during a level. Awake finds the scene objects, attaches
 * the current staff to the hand and derives damage factor, max mana and regeneration from that
 * staff. Start launches a one-second regeneration loop. Each frame, Update animates the mana bar,
 * flashes it when mana is low and greys out unaffordable slots, then turns a mouse press (editor)
 * or touch start into PrepareToCasting. That method raycasts and either collects crystals or
 * trophies, breaks barrels, or casts the selected spell by its type. Every cast path calls
 * StartCasting, which spends mana, sets the cooldown, counts talent uses and rolls rune procs.
 * _lastManaCount and _lastManaCountTime are shared by StartCasting, ManaRegeneration and
 * AddCurMana to animate the bar.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

	GameObject _main;
	/// <summary>
	/// Mana bar whose local x scale shows CurMana as a fraction of MaxMana; its first child's mesh
	/// colours are flashed when mana is low.
	/// </summary>
	GameObject _manaLine;
	/// <summary>
	/// Indicator quad that shows which rune just procced; it stays hidden until ShowRuneEffect
	/// plays its animation.
	/// </summary>
	GameObject _showRuneObj;
	[System.NonSerializedAttribute]
	public GameObject GameCamera;
	/// <summary>
	/// Static copy of GameCamera, set in Awake, for code that has no Player reference.
	/// </summary>
	public static GameObject GameCameraStat;
	public GameObject SelectMonsterBorder;
	public Ray RayLevel;
	public RaycastHit HitLevel;
	/// <summary>
	/// Index into Main.Spells, Main.Talents and Main.TalentLearned; -1 means no spell is selected,
	/// and PrepareToCasting will not cast.
	/// </summary>
	public int SelectedSpell=-1;
	/// <summary>
	/// Slot whose Cooldown must be at most zero before a cast; StartCasting writes the new cooldown
	/// back to it.
	/// </summary>
	public GameObject SelectedSlot;

	/// <summary>
	/// Multiplier for all spell damage, equal to 1 plus the staff's AddDamageFactor.
	/// </summary>
	public float DamageFactor;
	public int MaxMana;
	public int CurMana;
	/// <summary>
	/// Mana value at the moment of the last change; the bar lerps from this value towards CurMana.
	/// </summary>
	int _lastManaCount;
	/// <summary>
	/// Time of the last mana change; it drives the lerp in Update.
	/// </summary>
	float _lastManaCountTime;
	/// <summary>
	/// Mana added per one-second regeneration tick.
	/// </summary>
	public int ManaReg;
	/// <summary>
	/// Gates all input handling in Update; casting is ignored while it is false.
	/// </summary>
	public bool CanCast;

	public Transform PlayerHand;
	GameObject _monsters;

	public static GameObject PlayerObj;


	public Vector3[] GameCameraSkillsPos;

	GameObject _instantiatedSpellEffect;
	Vector3 _curTapPosition;

	// Gray
	public Color[] SlotMeshColorGray=new Color[4];
	public Color[] SlotMeshColorDefault=new Color[4];

	/// <summary>
	/// Reused buffer for the four vertex colours of the mana line's child mesh, so no array is
	/// allocated per frame.
	/// </summary>
	Color[] _col=new Color[4];
	/// <summary>
	/// Latch that starts the low-mana flash timer only once, on the frame mana first drops below
	/// 20%.
	/// </summary>
	bool _checkLowMana;
	float _lastTime;

	void Awake () 
	{
		// Static reference so other scripts can reach the player object without a search.
		PlayerObj = gameObject;
		_main = GameObject.Find("Main");
		_monsters = GameObject.Find("Monsters");
		GameCamera=GameObject.Find("GameCamera");
		GameCameraStat=GameCamera;
		SelectedSpell = -1;
	
		// On a bonus-bottles level the player holds no staff and has no mana HUD, so PlayerHand,
		// mana values and the indicator references stay unset; Update also skips the HUD for this
		// case.
		if(_monsters.GetComponent<Level>().BonusBottlesLevel)
			return;

			// Bone path down the rig to the left-hand attach point; the staff and most spell
			// effects spawn here.
			PlayerHand=transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/PlayerLHand");
			
			// create instantiated staff
			GameObject obj=(GameObject)Instantiate(_main.GetComponent<Main>().Staffs[_main.GetComponent<Main>().CurrentStaff].StaffPrefab,PlayerHand.position,PlayerHand.rotation);
			// Parenting makes the staff follow the hand animation.
			obj.transform.parent=PlayerHand;

			// Example: a staff with AddDamageFactor 0.2 gives DamageFactor 1.2, so a 40-damage
			// spell deals 48.
			DamageFactor = _main.GetComponent<Main>().Staffs[_main.GetComponent<Main>().CurrentStaff].AddDamageFactor + 1.0f;
			MaxMana = _main.GetComponent<Main>().Staffs[_main.GetComponent<Main>().CurrentStaff].AddMana;
			// Regeneration is a share of max mana, rounded: MaxMana 200 with factor 0.05 gives 10
			// mana per second.
			ManaReg = Mathf.RoundToInt(MaxMana * _main.GetComponent<Main>().Staffs[_main.GetComponent<Main>().CurrentStaff].AddManaRegFactor);
			CurMana=MaxMana;
			// Starting the lerp source at full mana keeps the bar from sweeping up from zero on
			// the first frame.
			_lastManaCount=CurMana;

			// get mana indicator ref
			_manaLine=GameObject.Find("MpIndicator/Line");
			_showRuneObj=GameObject.Find("MpIndicator/RuneEffectTexture");
			_showRuneObj.renderer.enabled=false;
	
			// set animation layer
			animation["PlayerCast0"].layer=1;
			animation["PlayerCast1"].layer=1;
			animation["PlayerCast2"].layer=1;
			animation["PlayerCast3"].layer=1;
			animation["PlayerCast4"].layer=1;
			animation["PlayerWin"].layer=2;

	}

	void Start () 
	{
		// Started by name; the loop runs for the component's whole lifetime and gives the first
		// tick straight away.
		StartCoroutine("ManaRegeneration");
		CanCast=true;
	
	}

	void Update () 
	{
		if(!_monsters.GetComponent<Level>().BonusBottlesLevel)
		{
		// indicator
		_manaLine.transform.localScale=new Vector3(Mathf.Lerp((float)_lastManaCount/(float)MaxMana,(float)CurMana/(float)MaxMana,(Time.time-_lastManaCountTime)*3),_manaLine.transform.localScale.y,_manaLine.transform.localScale.z);
		// Below 20% of max mana the bar flashes; with MaxMana 200 that means under 40.
		if(CurMana<MaxMana*0.2f)
		{	
		    if(!_checkLowMana)
			{
			_lastTime=Time.time;
			_checkLowMana=true;
			}
			
			for(int i=0; i<4; i++)
			{
           		// PingPong of elapsed time times 4 moves the alpha from 0 to 1 and back every half
           		// second, starting transparent when the latch is set.
           		_col[i]=Color.Lerp(new Color(1,1,1,0f),new Color(1,1,1,1),Mathf.PingPong((Time.time-_lastTime)*4,1));
			}
			// Assigning the whole array sets the four vertex colours of the line's first child
			// mesh at once.
			_manaLine.transform.GetChild(0).GetComponent<MeshFilter>().mesh.colors=_col;
		}
		else
		{
			// Resetting the latch lets the next drop below 20% restart the flash from zero alpha.
			_checkLowMana=false;
			for(int i=0; i<4; i++)
			{
           		_col[i]=new Color(1,1,1,1);
			}
			
			_manaLine.transform.GetChild(0).GetComponent<MeshFilter>().mesh.colors=_col;
		}
		
		// if we have low mana - lock spell		
		for(int i=0; i<5; i++)
		{
			// The five slots are checked in order; empty slots are skipped.
			if(_main.GetComponent<Main>().MagicSlots.GetComponent<SlotsWindow>().Slots[i]!=null)
			{
				// A slot is greyed out when its spell's ManaCost is above the current mana, and
				// restored to default colours otherwise.
				if(CurMana<_main.GetComponent<Main>().Spells[_main.GetComponent<Main>().MagicSlots.GetComponent<SlotsWindow>().Slots[i].GetComponent<MagicSlot>().SpellId].ManaCost)
				{
				_main.GetComponent<Main>().MagicSlots.GetComponent<SlotsWindow>().Slots[i].GetComponent<MagicSlot>().SpellTexture.GetComponent<MeshFilter>().mesh.colors=SlotMeshColorGray;
				}
				else
				{
				_main.GetComponent<Main>().MagicSlots.GetComponent<SlotsWindow>().Slots[i].GetComponent<MagicSlot>().SpellTexture.GetComponent<MeshFilter>().mesh.colors=SlotMeshColorDefault;
				}
			}
		}
		}
	
		// casting
		if(Application.isEditor)
		{
			if(Input.GetMouseButtonDown(0)&&CanCast)
				PrepareToCasting(Input.mousePosition);
		}
		else
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began && CanCast) 
				{
					PrepareToCasting(touch.position);                
				}
			}
		}
	}

	// prepare for casting (clicking on level object)
	void PrepareToCasting(Vector3 touchPos)
	{
		// The tap is turned into a world ray through the game camera; the ray is stored so the
		// area-spell branch can cast it again.
		RayLevel=GameCamera.GetComponent<Camera>().ScreenPointToRay(touchPos);
		// Only the nearest collider decides what the tap means: a pickup, a barrel, or a spell
		// target.
		if(Physics.Raycast(RayLevel,out HitLevel))
		{
			// take level reward
			if(HitLevel.collider.tag=="Crystal")
			{
					_main.GetComponent<SoundBox>().PlaySoundEffect(0);
					// Only the collider component is destroyed, so the crystal cannot be tapped
					// again while its TakeCrystal coroutine is still animating the object.
					Destroy(HitLevel.collider.gameObject.collider);
					_monsters.GetComponent<Level>().CurrentTakenCrystals++;
					StartCoroutine(HitLevel.collider.gameObject.GetComponent<CrystalDrop>().TakeCrystal());
			}
			else
			if(HitLevel.collider.tag=="Trophie")
			{
					StartCoroutine(HitLevel.collider.GetComponent<Trophie>().TakeTrophie());
					// Reward 3 is offered only while its PlayerPrefs key is absent.
					if(!PlayerPrefs.HasKey("RewardGranted3"))
					{
					// Trophies are walked in index order, and the walk stops at the first one that
					// is not open. The reward is shown only if trophies 0 through 5 are all open.
					for(int i=0; i<_main.GetComponent<Main>().Trophies.Length; i++)
					{
						if(PlayerPrefs.GetInt("TrophieOpen"+i)==1)
						{
							if(i==5)
							{
								Main.ShowReward(3);
								break;
							}
						}
						else
							break;
					}
					}
			}
			// take barrel bonus
			else if(HitLevel.collider.tag=="Barrel")
			{
				// Barrels only react when the level allows it; otherwise the tap does nothing.
				if(_monsters.GetComponent<Level>().CanBreakBarrel)
				{
				Instantiate(Resources.Load("BarrelBreaked"),HitLevel.collider.gameObject.transform.position,Quaternion.Euler(0,Random.Range(0,360),0));
				// Unity defers Destroy to the end of the frame, so the lines below can still read
				// the barrel's position and its MagicButton Id.
				Destroy(HitLevel.collider.gameObject);
				SoundBox.PlaySoundEffectStat(7);
				// The level's BarrelBonus table, indexed by the barrel's Id, picks the outcome.
				// Value 1 drops a crystal, value 2 ends the bonus level with an explosion, and any
				// other value gives only the break effect.
				if(_monsters.GetComponent<Level>().BarrelBonus[HitLevel.collider.gameObject.GetComponent<MagicButton>().Id]==1)
				{
					Instantiate(Resources.Load("Crystal"),new Vector3(HitLevel.collider.gameObject.transform.position.x,-5,HitLevel.collider.gameObject.transform.position.z),Quaternion.identity);
				}
				else
				if(_monsters.GetComponent<Level>().BarrelBonus[HitLevel.collider.gameObject.GetComponent<MagicButton>().Id]==2)
				{
					SoundBox.PlaySoundEffectStat(11);
					StartCoroutine(_monsters.GetComponent<Level>().EndBonusBottlesLevel());
					Instantiate(Resources.Load("BarrelExplosion"),new Vector3(HitLevel.collider.gameObject.transform.position.x,-5,HitLevel.collider.gameObject.transform.position.z),Quaternion.identity);
				}
				}
			}
		
			// casting
			else
			if(SelectedSpell!=-1 && SelectedSlot!=null && SelectedSlot.GetComponent<MagicSlot>().Cooldown<=0)
			{
				// With too little mana, a GUI sound plays instead of a cast.
				if(CurMana>=_main.GetComponent<Main>().Spells[SelectedSpell].ManaCost)
				{		
						// select spell type
						if(_main.GetComponent<Main>().Spells[SelectedSpell].SkillType==Spell.Type.OnTarget)
						{
									// frozen gates speciality
							if(_main.GetComponent<Main>().Spells[SelectedSpell].Id==5 && HitLevel.collider.tag=="Gates" &&
								Main.TalentLearned[5] &&
								!HitLevel.collider.gameObject.GetComponent<Gates>().DoubleDefence &&
								!HitLevel.collider.gameObject.GetComponent<Gates>().IsDead )
							{
								StartCasting();
								
								GameObject obj=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[5].SpellEffect.GetComponent<IceBlock>().FrozenGates);
								obj.transform.parent=HitLevel.collider.gameObject.transform;
								obj.transform.position= new Vector3(54.7f,-6,12.0f);
								obj.transform.rotation=Quaternion.Euler(0,-90f,0);
							
								StartCoroutine(HitLevel.collider.gameObject.GetComponent<Gates>().GatesDefence(15.0f));
								SoundBox.PlaySoundEffectStat(16);
							}
							
							// summon shooter speciality
							if(_main.GetComponent<Main>().Spells[SelectedSpell].Id==13 && 
								HitLevel.collider.tag=="Summon" &&
								Main.TalentLearned[13])
							{
								StartCasting();
								
								GameObject obj=(GameObject)Instantiate(SelectMonsterBorder,HitLevel.transform.position,Quaternion.Euler(-90,90,0));
								obj.transform.parent=HitLevel.collider.transform;
								
								_instantiatedSpellEffect= (GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
								_instantiatedSpellEffect.GetComponent<DarkVortex>().Target=HitLevel.collider.gameObject.transform;
								_instantiatedSpellEffect.GetComponent<DarkVortex>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[13].Damage*2*DamageFactor);
								_instantiatedSpellEffect.GetComponent<DarkVortex>().Duration=8;
								_instantiatedSpellEffect.transform.parent=PlayerHand;
							}
							
							// Dead enemies are ignored, so tapping a corpse costs no mana.
							if(HitLevel.collider.tag=="Enemy" && !HitLevel.collider.GetComponent<Enemy>().IsDead)
							{
								StartCastingOnTarget(HitLevel.collider.gameObject);
							}
							else 
							if(HitLevel.collider.name=="AreaCollider")
							{
							// find nearest enemy for this point and cast on him
							for(int i=0; i<_monsters.GetComponent<Level>().CurrentMonster.Count; i++)
							{
							if(_monsters.GetComponent<Level>().CurrentMonster[i]!=null && !_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().IsDead)
							{
								if(Vector3.Distance(_monsters.GetComponent<Level>().CurrentMonster[i].transform.position,HitLevel.point)<3)
								{								
								StartCastingOnTarget(_monsters.GetComponent<Level>().CurrentMonster[i]);
								break;
								}
								}
							}
							}

						}
						
						// select spell type
						if(_main.GetComponent<Main>().Spells[SelectedSpell].SkillType==Spell.Type.OnArea)
						{
							// raycast it to spawn effect in required place
							RaycastHit[] hitAll=Physics.RaycastAll(RayLevel);
							
							for(int i=0; i<hitAll.Length; i++)
							{
								if(hitAll[i].collider.gameObject.layer==10)
								{
								GameObject objSelect=(GameObject)Instantiate(SelectMonsterBorder,hitAll[i].point,Quaternion.Euler(-90,90,0));
								
								// Mana and cooldown are charged before the switch, so an area
								// spell whose Id has no case here is still paid for.
								StartCasting();
							
								switch(_main.GetComponent<Main>().Spells[SelectedSpell].Id)
								{
									case 1:
										_main.GetComponent<SoundBox>().PlaySoundEffect(11);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.parent=PlayerHand;

										// With rune 4 selected, Random.Range(0,3) returns 0, 1 or
										// 2, so there is a 1-in-3 chance of 1.3x damage: base 40
										// at factor 1.0 deals 52.
										if(!_main.GetComponent<Main>().Runes[4].Selected)
										_instantiatedSpellEffect.GetComponent<FireBlast>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[1].Damage*DamageFactor);
										else
										if(Random.Range(0,3)==1)
										{
										_instantiatedSpellEffect.GetComponent<FireBlast>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[1].Damage*DamageFactor*1.3f);
										ShowRuneEffect(4);
										}
										else
											_instantiatedSpellEffect.GetComponent<FireBlast>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[1].Damage*DamageFactor);

										_instantiatedSpellEffect.GetComponent<FireBlast>().Target=hitAll[i].point;
										
										// The talent widens the blast radius from 4 to 6.
										if(Main.TalentLearned[1])
										    _instantiatedSpellEffect.GetComponent<FireBlast>().Radius=6;
										else
										_instantiatedSpellEffect.GetComponent<FireBlast>().Radius=4;
									break;
									case 2:
										_main.GetComponent<SoundBox>().PlaySoundEffect(12);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										
										if(!_main.GetComponent<Main>().Runes[4].Selected)
										_instantiatedSpellEffect.GetComponent<Pyroball>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[2].Damage*DamageFactor);
										else
										if(Random.Range(0,3)==1)
										{
										_instantiatedSpellEffect.GetComponent<Pyroball>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[2].Damage*DamageFactor*1.3f);
										ShowRuneEffect(4);
										}
										else
											_instantiatedSpellEffect.GetComponent<Pyroball>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[2].Damage*DamageFactor);

										_instantiatedSpellEffect.GetComponent<Pyroball>().Target=hitAll[i].point;
										_instantiatedSpellEffect.GetComponent<Pyroball>().LifeTime=15;

										
									break;
									case 3:
										_main.GetComponent<SoundBox>().PlaySoundEffect(10);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										
										if(!_main.GetComponent<Main>().Runes[4].Selected)
										_instantiatedSpellEffect.GetComponent<WallOfFire>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[3].Damage*DamageFactor);
										else
										if(Random.Range(0,3)==1)
										{
										_instantiatedSpellEffect.GetComponent<WallOfFire>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[3].Damage*DamageFactor*1.3f);
										ShowRuneEffect(4);
										}
										else
											_instantiatedSpellEffect.GetComponent<WallOfFire>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[3].Damage*DamageFactor);

										_instantiatedSpellEffect.GetComponent<WallOfFire>().Target=hitAll[i].point;
										
										// The talent doubles the wall's lifetime from 5 to 10.
										if(Main.TalentLearned[3])
										    _instantiatedSpellEffect.GetComponent<WallOfFire>().LifeTime=10;
										else
										_instantiatedSpellEffect.GetComponent<WallOfFire>().LifeTime=5;
									break;
									case 6:
										_main.GetComponent<SoundBox>().PlaySoundEffect(17);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										_instantiatedSpellEffect.GetComponent<IceCover>().Target=hitAll[i].point;
										_instantiatedSpellEffect.GetComponent<IceCover>().LifeTime=10;
										_instantiatedSpellEffect.GetComponent<IceCover>().SpeedFactor=0.25f;
										
										
									// The talent doubles the ice cover radius from 2.5 to 5.
									if(!Main.TalentLearned[6])
									_instantiatedSpellEffect.GetComponent<IceCover>().Radius=2.5f;
									else
									_instantiatedSpellEffect.GetComponent<IceCover>().Radius=5.0f;
									break;
									case 7:
										_main.GetComponent<SoundBox>().PlaySoundEffect(19);
										
										// This writes the shared spell definition after
										// StartCasting has already charged mana. The cost of 60
										// therefore applies from the next cast onward.
										if(Main.TalentLearned[7])
										_main.GetComponent<Main>().Spells[7].ManaCost=60;
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										_instantiatedSpellEffect.GetComponent<Blizzard>().LifeTime=5;
										
										_instantiatedSpellEffect.GetComponent<Blizzard>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[7].Damage*DamageFactor);
									break;
									case 11:
										_main.GetComponent<SoundBox>().PlaySoundEffect(19);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										
										_instantiatedSpellEffect.GetComponent<EarthQuake>().Duration=5;
										_instantiatedSpellEffect.GetComponent<EarthQuake>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[11].Damage*DamageFactor);
										
										// The talent triples the stun from 2 to 6 seconds.
										if(Main.TalentLearned[11])
										    _instantiatedSpellEffect.GetComponent<EarthQuake>().StunDuration=6;
										else
										_instantiatedSpellEffect.GetComponent<EarthQuake>().StunDuration=2;
									break;
									case 14:
										_main.GetComponent<SoundBox>().PlaySoundEffect(12);
										
										// As with spell 7, the shorter shared cooldown is set
										// after StartCasting has used the old one, so it applies
										// from the next cast.
										if(Main.TalentLearned[14])
										_main.GetComponent<Main>().Spells[14].Cooldown=10;
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										
										_instantiatedSpellEffect.GetComponent<DarkGuardian>().Duration=20;
										_instantiatedSpellEffect.GetComponent<DarkGuardian>().Target=hitAll[i].point;
										_instantiatedSpellEffect.GetComponent<DarkGuardian>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[14].Damage*DamageFactor);

									break;
									case 15:
										_main.GetComponent<SoundBox>().PlaySoundEffect(28);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.Euler(0,0,0));
										_instantiatedSpellEffect.transform.position=PlayerHand.transform.position;
										_instantiatedSpellEffect.transform.parent=PlayerHand.transform;
										
										_instantiatedSpellEffect.GetComponent<SuperNova>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[15].Damage*DamageFactor);
									break;
									}
								// Leaves the hit loop after the first layer-10 point, so one tap
								// casts at most once.
								break;
								}
							}
						}
						
						if(_main.GetComponent<Main>().Spells[SelectedSpell].SkillType==Spell.Type.OnPlayer)
						{
							// A second ray is cast from Camera.main at the current mouse position,
							// not touchPos, and its result is stored in Main's RayMenu and
							// HitMenu.
							_main.GetComponent<Main>().RayMenu=Camera.main.ScreenPointToRay(Input.mousePosition);
        					if(Physics.Raycast(_main.GetComponent<Main>().RayMenu, out _main.GetComponent<Main>().HitMenu))
							{
								if(_main.GetComponent<Main>().HitMenu.collider.tag=="MagicSlot")
								{
								
								}
							}
							
							if(HitLevel.collider.tag=="Player")
							{						
							// Casting on the player is blocked when the menu ray lands on a
							// MagicSlot, so a slot tap that overlaps the player does not cast.
							if(_main.GetComponent<Main>().HitMenu.collider==null || _main.GetComponent<Main>().HitMenu.collider.tag!="MagicSlot")
							{							
							    StartCasting();
								
								switch(_main.GetComponent<Main>().Spells[SelectedSpell].Id)
								{
									case 8:
									    _main.GetComponent<SoundBox>().PlaySoundEffect(20);
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,gameObject.transform.position,Quaternion.Euler(-90,0,0));
										_instantiatedSpellEffect.GetComponent<MindPower>().Duration=5;
										_instantiatedSpellEffect.GetComponent<MindPower>().Player=gameObject;
										// The talent raises MindPower's mana factor from 0.05 to
										// 0.08.
										if(!Main.TalentLearned[8])
											_instantiatedSpellEffect.GetComponent<MindPower>().AddManaFactor=0.05f;
										else
											_instantiatedSpellEffect.GetComponent<MindPower>().AddManaFactor=0.08f;
									break;
									case 12:
									    _main.GetComponent<SoundBox>().PlaySoundEffect(25);
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,gameObject.transform.position,Quaternion.Euler(-90,0,0));
										_instantiatedSpellEffect.GetComponent<MagicBoost>().Duration=15;
										// The talent doubles MagicBoost's added damage factor from
										// 0.25 to 0.5.
										if(!Main.TalentLearned[12])
											_instantiatedSpellEffect.GetComponent<MagicBoost>().AddDamageFactor=0.25f;
										else
											_instantiatedSpellEffect.GetComponent<MagicBoost>().AddDamageFactor=0.5f;
									break;
									}
							}
						   }
						 }

				}
				else
				{
					_main.GetComponent<SoundBox>().PlayGUISound(1);
				}
			}
		}
	}
	
	/// <summary>
	/// Charges the cast, marks the target with a selection border parented to its collider, then
	/// spawns and sets up the effect for the spell's Id. Ids without a case still pay mana and
	/// cooldown.
	/// </summary>
	void StartCastingOnTarget(GameObject target)
	{
		StartCasting();
		
		GameObject obj=(GameObject)Instantiate(SelectMonsterBorder,target.transform.position,Quaternion.Euler(-90,90,0));
		obj.transform.parent=target.collider.transform;
		
		switch(_main.GetComponent<Main>().Spells[SelectedSpell].Id)
		{
		case 0:
										_main.GetComponent<SoundBox>().PlaySoundEffect(10);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
										// The fireball flies at the enemy's TargetPivot and is
										// parented to the hand while it launches.
										_instantiatedSpellEffect.GetComponent<Fireball>().Target=target.collider.gameObject.GetComponent<Enemy>().TargetPivot;
										_instantiatedSpellEffect.transform.parent=PlayerHand;
										
										if(!_main.GetComponent<Main>().Runes[4].Selected)
										_instantiatedSpellEffect.GetComponent<Fireball>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[0].Damage*DamageFactor);
										else
										if(Random.Range(0,3)==1)
										{
										_instantiatedSpellEffect.GetComponent<Fireball>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[0].Damage*DamageFactor*1.3f);
										ShowRuneEffect(4);
										}
										else
											_instantiatedSpellEffect.GetComponent<Fireball>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[0].Damage*DamageFactor);
		break;
		case 4:
									    _main.GetComponent<SoundBox>().PlaySoundEffect(15);
										
										// The shorter cooldown is written to the shared spell
										// after StartCasting has set this cast's cooldown, so it
										// affects later casts.
										if(Main.TalentLearned[4])
										_main.GetComponent<Main>().Spells[4].Cooldown=3;
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
										_instantiatedSpellEffect.GetComponent<FrostBolt>().Target=target.GetComponent<Enemy>().TargetPivot;
										_instantiatedSpellEffect.GetComponent<FrostBolt>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[4].Damage*DamageFactor);
										_instantiatedSpellEffect.GetComponent<FrostBolt>().Duration=5.0f;
										_instantiatedSpellEffect.GetComponent<FrostBolt>().SpeedFactor=0.5f;
		break;
		case 5:
										_main.GetComponent<SoundBox>().PlaySoundEffect(16);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
										_instantiatedSpellEffect.GetComponent<IceBlock>().Target=target.transform;
										_instantiatedSpellEffect.GetComponent<IceBlock>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[5].Damage*DamageFactor);
										// An enemy whose Name is "Swift bat" is frozen for 1
										// second instead of 6; Roots below uses the same check,
										// giving 1 second instead of 15.
										if(target.collider.gameObject.GetComponent<Enemy>().Name=="Swift bat")
										_instantiatedSpellEffect.GetComponent<IceBlock>().Duration=1;
										else
										_instantiatedSpellEffect.GetComponent<IceBlock>().Duration=6;
		break;
		case 9:
										_main.GetComponent<SoundBox>().PlaySoundEffect(21);
		
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
										_instantiatedSpellEffect.GetComponent<Roots>().Target=target.transform;
										if(target.GetComponent<Enemy>().Name=="Swift bat")
										_instantiatedSpellEffect.GetComponent<Roots>().Duration=1;
										else
										_instantiatedSpellEffect.GetComponent<Roots>().Duration=15;
		break;
		case 10:
										
										_main.GetComponent<SoundBox>().PlaySoundEffect(23);
										
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
										_instantiatedSpellEffect.GetComponent<ChainLightning>().Target=target.transform;
										// The talent sets Doubles on the chain lightning;
										// otherwise the prefab's own value is kept.
										if(Main.TalentLearned[10])
										_instantiatedSpellEffect.GetComponent<ChainLightning>().Doubles=true;
										_instantiatedSpellEffect.GetComponent<ChainLightning>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[10].Damage*DamageFactor);
										_instantiatedSpellEffect.transform.parent=PlayerHand;
		break;
		case 13:
		 								_main.GetComponent<SoundBox>().PlaySoundEffect(26);
		
										_instantiatedSpellEffect=(GameObject)Instantiate(_main.GetComponent<Main>().Spells[SelectedSpell].SpellEffect,PlayerHand.transform.position,Quaternion.identity);
										_instantiatedSpellEffect.GetComponent<DarkVortex>().Target=target.transform;
										_instantiatedSpellEffect.GetComponent<DarkVortex>().Damage=Mathf.RoundToInt(_main.GetComponent<Main>().Spells[13].Damage*DamageFactor);
										_instantiatedSpellEffect.GetComponent<DarkVortex>().Duration=8;
										_instantiatedSpellEffect.transform.parent=PlayerHand;
		break;
		}
	}
	
	// start casting
	public void StartCasting()
	{
		// learn talent speciality
		_main.GetComponent<Main>().Talents[SelectedSpell].CurUses++;
		// Use counts are stored per SelectedSpell index, so they persist between sessions.
		PlayerPrefs.SetInt("TalentUses"+SelectedSpell,_main.GetComponent<Main>().Talents[SelectedSpell].CurUses);
		// The talent unlocks once, when uses reach UsesToLearn; the TalentLearned check stops
		// repeat unlocks.
		if(!Main.TalentLearned[SelectedSpell] && _main.GetComponent<Main>().Talents[SelectedSpell].CurUses>=_main.GetComponent<Main>().Talents[SelectedSpell].UsesToLearn)
		{
			SoundBox.PlaySoundEffectStat(5);
			StartCoroutine(_main.GetComponent<Main>().ShowLearnedTalent(SelectedSpell));
			
			_main.GetComponent<Main>().Talents[SelectedSpell].Learned=true;
			Main.TalentLearned[SelectedSpell]=true;
			PlayerPrefs.SetInt("TalentLearned"+SelectedSpell,1);
			Main.CheckLearnedSpellsAndTalents();
		}
		
		// Layer 4 lets this cast animation override the cast layer 1 that Awake set.
		animation[_main.GetComponent<Main>().Spells[SelectedSpell].PlayerAnimation].layer=4;
		
		// Records the bar's starting point so Update animates from the pre-cast mana.
		_lastManaCountTime=Time.time;
		_lastManaCount=CurMana;
		// With rune 1 selected and mana below half of max (integer division: 200 gives 100), there
		// is a 1-in-3 chance the cast costs only 1 mana. Otherwise the full ManaCost is paid.
		if(!_main.GetComponent<Main>().Runes[1].Selected)
			CurMana-=_main.GetComponent<Main>().Spells[SelectedSpell].ManaCost;
		else
		{
			if(CurMana<MaxMana/2)
			{
				if(Random.Range(0,3)==0)
				{
					CurMana--;
					ShowRuneEffect(1);
				}
				else
					CurMana-=_main.GetComponent<Main>().Spells[SelectedSpell].ManaCost;
			}
			else
				CurMana-=_main.GetComponent<Main>().Spells[SelectedSpell].ManaCost;
		}
		
		// With rune 3 selected there is a 1-in-3 roll, but it only has an effect for spell indices
		// 12 to 15.
		if(_main.GetComponent<Main>().Runes[3].Selected && Random.Range(0,3)==1)
		{
			if(SelectedSpell==12 || SelectedSpell==13 || SelectedSpell==14 || SelectedSpell==15)
			{
				int val=Random.Range(0,3);
				// The effect spawns on one of three lanes chosen at random, at the Z position
				// stored in the level's LinesPosZ.
				Instantiate(_main.GetComponent<Main>().Runes[3].RuneEffect,new Vector3(54,-5,_monsters.GetComponent<Level>().LinesPosZ[val]),Quaternion.identity);
				ShowRuneEffect(3);
			}
		}
		
		
		// With rune 5 selected there is a 1-in-5 chance the cooldown becomes 1 second instead of
		// the spell's own.
		if(!_main.GetComponent<Main>().Runes[5].Selected)
		SelectedSlot.GetComponent<MagicSlot>().SetCooldown(_main.GetComponent<Main>().Spells[SelectedSpell].Cooldown,Time.time);
		else
		if(Random.Range(0,5)==1)
		{
		   SelectedSlot.GetComponent<MagicSlot>().SetCooldown(1.0f,Time.time);
		   ShowRuneEffect(5);
		}
		else
		{
			SelectedSlot.GetComponent<MagicSlot>().SetCooldown(_main.GetComponent<Main>().Spells[SelectedSpell].Cooldown,Time.time);
		}
			
	
		// PlayNow starts the cast animation at once, with a 0.1 second crossfade.
		animation.CrossFadeQueued(_main.GetComponent<Main>().Spells[SelectedSpell].PlayerAnimation,0.1f,QueueMode.PlayNow);
		
		CastPoison();
	}
	
    // cast poison
	public void CastPoison()
	{
		// With rune 0 selected there is a 1-in-3 chance to poison one random monster.
		if(_main.GetComponent<Main>().Runes[0].Selected && Random.Range(0,3)==0)
				{
					// The loop only acts at the randomly chosen index. If that monster is null or
					// dead, no poison is applied and no other monster is tried; an empty list
					// skips the loop.
					int val=Random.Range(0,_monsters.GetComponent<Level>().CurrentMonster.Count);
					for(int i=0; i<_monsters.GetComponent<Level>().CurrentMonster.Count; i++)
					{
						if(i==val)
						{
							if(_monsters.GetComponent<Level>().CurrentMonster[i]!=null && !_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().IsDead)
							{
							GameObject obj=(GameObject)Instantiate(_main.GetComponent<Main>().Runes[0].RuneEffect);
							obj.GetComponent<PoisonRune>().EnemyObj=_monsters.GetComponent<Level>().CurrentMonster[i];
							ShowRuneEffect(0);
							break;
							}
						}
					}
				}
	}

	/// <summary>
	/// Each second, adds ManaReg and clamps at MaxMana. It records the lerp start first, so the bar
	/// animates each tick.
	/// </summary>
	IEnumerator ManaRegeneration()
	{
		while(true)
		{
		if(CurMana<MaxMana)
		{
			_lastManaCountTime=Time.time;
			_lastManaCount=CurMana;
			// The clamp stops overflow: MaxMana 200, CurMana 195 and ManaReg 10 give 200, not 205.
			if(MaxMana-CurMana<ManaReg)
			{
			CurMana=MaxMana;
			}
			else
			CurMana+=ManaReg;
		}
		
		yield return new WaitForSeconds(1.0f);
		}
	}
	
	// add current mana
	public void AddCurMana(int mana)
	{
		// Adds mana using the same clamp as regeneration; when mana is already full, the call
		// changes nothing, not even the bar timing.
		if(CurMana<MaxMana)
		{
			_lastManaCountTime=Time.time;
			_lastManaCount=CurMana;
			if(MaxMana-CurMana<mana)
			{
			CurMana=MaxMana;
			}
			else
			CurMana+=mana;
		}
	}
	// show rune proc
	public void ShowRuneEffect(int id)
	{
		// Swaps the indicator's UVs to the rune's region of the texture atlas, then replays its
		// animation and sound, so one quad can show any rune.
		_showRuneObj.GetComponent<MeshFilter>().mesh.uv=_main.GetComponent<Main>().Runes[id].AtlasUv;
		_showRuneObj.animation.Play();
		SoundBox.PlaySoundEffectStat(6);
	}
}
