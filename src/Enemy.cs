/*
 * Drives one enemy from spawn to death. It walks toward the Gates object and hits it on a timer,
 * and it can be slowed, rooted or knocked back. When it dies it drops rewards and sinks out of
 * sight. Awake keeps the inspector values as Max values so auras can add and remove bonuses.
 * Update chooses among walking, attacking, the loss check and roots, and Dead must run before
 * HideCorpse sinks the body.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {

	public int Id;
	public string Name;

	public int CurHp;
	[System.NonSerialized]
	public int MaxHp;
	public float Defence;
	[System.NonSerialized]
	public float MaxDefence;
	public float Speed;
	[System.NonSerialized]
	public float MaxSpeed;

	public float Damage;
	[System.NonSerialized]
	public float MaxDamage;
	public float DamageDelay;
	public float GatedDamageDelay;
	private float _damageDelayCounter;
	public float DistanceToGates;

	public string IdleAnim;
	public string WalkAnim;
	public string AttackAnim;
	public string DamagedAnim;
	public string DeadAnim;

	public Transform TargetPivot;
	public GameObject DeadEffect;

	public float InstantiateByY;

	[System.NonSerialized]
	public bool IsDead;
	public bool CanMove;
	[System.NonSerialized]
	public bool Roots;
	private bool _canHideCorpse;
	private bool _canSpringFromGates;

	public int DefaultSoundId;
	public int DeadSoundId;

	private GameObject _targetGates;
	[System.NonSerialized]
	public Vector3 TargetMoveVector;

	public int HaveCrystals;

	public int HaveTrophie;
	private float _timeInRoots;

	void Awake () {

		TargetMoveVector = Vector3.forward;

		_targetGates = GameObject.Find("Gates");

		// Layer 1 lets the attack and hit animations play over the walk and idle cross-fades.
		animation[AttackAnim].layer = 1;
		animation[DamagedAnim].layer = 1;

		// These copies are the base values that WalkSpeedAura scales its bonuses from, so they are
		// taken before anything changes the live stats.
		MaxHp = CurHp;
		MaxDamage = Damage;
		MaxSpeed = Speed;
		MaxDefence = Defence;

	}

	void Start () {
		// The spawn sound plays half the time, and never when DefaultSoundId is 0.
		if(UnityEngine.Random.Range(0,2) == 0 && DefaultSoundId != 0){
			SoundBox.PlayMonsterSound(DefaultSoundId);
		}
	}

	void Update () {

		// HideCorpse sets this flag, and from then the corpse sinks 0.4 units a second until it is
		// destroyed.
		if(_canHideCorpse){

			gameObject.transform.Translate(Vector3.down * Time.deltaTime * 0.4f);

		}

		if(!IsDead){
			if(CanMove && !Roots){

				animation.enabled = true;

				//Анимация стояния от замедления
				if(Speed == 0){
					animation.CrossFade(IdleAnim);
				}

				if(_targetGates != null){

					//Если монстр достиг ворот
					if(transform.position.x >= _targetGates.transform.position.x - DistanceToGates && !_targetGates.GetComponent<Gates>().IsDead){

						//Нанести повреждения воротам
						if(_damageDelayCounter > 0){
							_damageDelayCounter -= Time.deltaTime;
						}else{
							// The attack clip is sped up for short delays so it fits between hits.
							// For example, DamageDelay 0.85 gives speed 1 + 1.7 / 0.85 = 3.
							if(DamageDelay < 1.7f){
								animation[AttackAnim].speed = 1;
								animation[AttackAnim].speed = animation[AttackAnim].speed + (1.7f / DamageDelay);
							}else{
								animation[AttackAnim].speed = 1;
							}
							StartCoroutine("WaitForAttackSound");
							animation.CrossFade(AttackAnim);
							_targetGates.GetComponent<Gates>().GatesDamaged(Damage, GatedDamageDelay);
							_damageDelayCounter = DamageDelay;
						}
						//При этом не двигаться
						animation.CrossFade(IdleAnim);
					}else{

						//Двигаться дальше к воротам
						transform.Translate(TargetMoveVector * Time.deltaTime * Speed);
						// The walk animation speed follows the move speed, so with Speed 0 the
						// walk clip stands still.
						animation[WalkAnim].speed = Speed * 0.8f;
						animation.CrossFade(WalkAnim);

					}

				}

				//Что бы Слизень не убегал из замка (прикол)
				if(Name == "Slug"){
					// Above x 52 the Slug turns back the other way, and below x 15 it turns
					// forward again, so it paces between those bounds.
					if(transform.position.x > 52){
						transform.rotation = Quaternion.Euler(0, -90, 0);
					}else if(transform.position.x < 15){
						transform.rotation = Quaternion.Euler(0, 90, 0);
					}
				}

				// The first enemy past x 60 ends the level, using the survival handler when the
				// level is in survival mode. After that, any enemy that crosses x 60 is rooted in
				// place.
				if(!Level.LevelFailedNow){
					if(transform.position.x > 60){
						if (!GameObject.Find("Monsters").GetComponent<Level>().IsSurvival) {
							Level.LevelFailed();
						} else {
							GameObject.Find("Monsters").GetComponent<Level>().SurvivalLevelFailed();
						}
						CanMove = false;
					}
				}else{
					if(transform.position.x > 60){
						Roots = true;
					}
				}

			}

			// A stopped enemy freezes its animation, and during the rune spring it slides back
			// from the gates at 12 units a second.
			if(!CanMove){
				animation.enabled = false;
				if(_canSpringFromGates){

					transform.Translate(-TargetMoveVector * Time.deltaTime * 12f);

				}
			}

			if(Roots){

				_timeInRoots += Time.deltaTime;

				animation.CrossFade(IdleAnim);

				// After 60 seconds rooted, reward 2 is shown if it was not granted before, and the
				// timer starts over.
				if(_timeInRoots > 60){
					if(!PlayerPrefs.HasKey("RewardGranted2")){
						Main.ShowReward(2);
					}
					_timeInRoots = 0;
				}

			}
		}
		
	}

	/// <summary>
	/// Waits the same delay that Gates uses for its hit animation, then plays effect 8 or 9. One
	/// time in six, if rune 2 is selected, the enemy takes 1 damage and is thrown back for 0.5
	/// seconds, and the spring effect is removed a second after that.
	/// </summary>
	IEnumerator WaitForAttackSound () {

		yield return new WaitForSeconds(GatedDamageDelay); 
		SoundBox.PlaySoundEffectStat(UnityEngine.Random.Range(8, 10));

		if(UnityEngine.Random.Range(0, 6) == 3){
			GameObject main = GameObject.Find("Main");
			if(main.GetComponent<Main>().Runes[2].Selected && CanMove){
				TakeDamage(1);
				CanMove = false;
				_canSpringFromGates = true;
				GameObject.Find("Player").GetComponent<Player>().ShowRuneEffect(2);
				GameObject spring = (GameObject)Instantiate(main.GetComponent<Main>().Runes[2].RuneEffect);
				spring.transform.position = TargetPivot.transform.position;
				yield return new WaitForSeconds(0.5f);
				CanMove = true;
				_canSpringFromGates = false;
				yield return new WaitForSeconds(1);
				Destroy(spring);
			}
		}

	}

	/// <summary>
	/// Death depends on the raw damage: when damage is at least CurHp, the enemy dies. Otherwise
	/// Defence reduces the loss, so damage 10 with Defence 0.5 removes 5 HP. A hit on a rooted
	/// enemy frees it one time in five, unless talent 9 is learned.
	/// </summary>
	public void TakeDamage (float damage) {

		if(!IsDead){
			if(CurHp > damage){
				CurHp -= Mathf.RoundToInt(damage - (damage * Defence));
				animation.CrossFade(DamagedAnim, 0.2f);
				if(Roots){
					if(UnityEngine.Random.Range(0, 5) == 0){
						if(!Main.TalentLearned[9]){
							Roots = false;
						}
					}
				}
			}else{
				Dead();
			}
		}

	}

	public void Dead () {

		// Only enemies past x 38 can die here. A call made nearer the spawn does nothing, and
		// IsDead stays false.
		if(transform.position.x > 38){

			animation.enabled = true;
			animation.CrossFadeQueued(DeadAnim, 0, QueueMode.PlayNow);

			Destroy(gameObject.GetComponent<Collider>());

			StartCoroutine("HideCorpse");

			if(HaveCrystals > 0){
				// One crystal drop is spawned for each unit of HaveCrystals.
				for(int i = 0; i < HaveCrystals; i++){
					Instantiate(Main.CrystalDrop, TargetPivot.transform.position, Quaternion.identity);
				}
			}

			if(DeadEffect != null){
				DeadEffect.GetComponent<ParticleSystem>().Play();
			}

			if(UnityEngine.Random.Range(0, 2) == 0){
				SoundBox.PlayMonsterSound(DeadSoundId);
			}

			// One kill in five sends mana particles toward the point (48, 1, 1) and gives the
			// player 10% of max mana. At distance 10, the particles live 0.8 seconds and move at
			// 7.
			if(UnityEngine.Random.Range(0, 5) == 0){
				GameObject manaBubbles = (GameObject)Instantiate(Main.ManaBubbles, TargetPivot.transform.position, Quaternion.identity);
				manaBubbles.transform.parent = gameObject.transform;
				manaBubbles.transform.LookAt(new Vector3(48, 1, 1));
				manaBubbles.GetComponent<ParticleSystem>().startLifetime = Vector3.Distance(gameObject.transform.position, new Vector3(48, 1, 1)) * 0.08f;
				manaBubbles.GetComponent<ParticleSystem>().startSpeed = Vector3.Distance(gameObject.transform.position, new Vector3(48, 1, 1)) * 0.7f;
				Player.PlayerObj.GetComponent<Player>().AddCurMana(Mathf.RoundToInt(Player.PlayerObj.GetComponent<Player>().MaxMana * 0.1f));
				SoundBox.PlaySoundEffectStat(3);
			}

			// A HaveTrophie of -1 means no trophy. Otherwise the key is set to 0 if it is absent,
			// and only the first kill that finds 0 marks it 1 and spawns the trophy, so each
			// trophy drops once across sessions.
			if(HaveTrophie != -1){
				
				if(!PlayerPrefs.HasKey("TrophieOpen" + HaveTrophie)){
					PlayerPrefs.SetInt("TrophieOpen" + HaveTrophie, 0);
				}
				
				if(PlayerPrefs.GetInt("TrophieOpen" + HaveTrophie) == 0){
					
					PlayerPrefs.SetInt("TrophieOpen" + HaveTrophie, 1);
					
					GameObject main = GameObject.Find("Main");

					GameObject tr = (GameObject)Instantiate(main.GetComponent<Main>().Trophies[HaveTrophie], TargetPivot.transform.position, Quaternion.identity);
					tr.GetComponent<Trophie>().IsInLevel = true;

				}
				
			}

			IsDead = true;

		}

	}

	/// <summary>
	/// The corpse lies for 5 seconds, then sinks for 3 seconds, about 1.2 units, and is then
	/// destroyed.
	/// </summary>
	public IEnumerator HideCorpse () {

		yield return new WaitForSeconds(5);

		_canHideCorpse = true;

		yield return new WaitForSeconds(3);

		Destroy(gameObject);

	}

}
