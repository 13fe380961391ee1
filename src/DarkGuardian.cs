/*
 * After a 0.6 s wind-up, the model appears with its spawn animation and a particle effect, and the
 * guardian moves to Target. From 2 s after spawn, while Duration is at least 1.7, it locks on to a
 * living monster whose x lies between 35 and 58. It walks toward that monster and attacks when
 * within 1.5 units; the damage lands 0.5 s later through YieldEnemyTakeDamage. Duration counts
 * down every frame after the cast: at 1.6 or below the death animation plays, and below zero the
 * detached Effect and the guardian are destroyed.
 */
using UnityEngine;
using System.Collections;

public class DarkGuardian : MonoBehaviour
{
	public Vector3 Target;
	public int Damage;
	public float Duration;
	public GameObject Model;
	public GameObject Effect;
	
	private float _lastTime;
	private float _attackCooldown;
	private float _stayCooldown;
	private bool _startCasting;

	private GameObject _monsters;

	private GameObject _targetMonster;

	private GameObject _guardianEffect;

	void Awake()
	{
		// The model is hidden so nothing shows during the wind-up.
		Model.SetActiveRecursively(false);
	}

	void Start()
	{
		_lastTime = Time.time;

		_monsters = GameObject.Find("Monsters");

		// Effect is detached so it does not follow the guardian; it is destroyed separately when
		// Duration runs out.
		Effect.transform.parent = null;

		// On layer 2 the attack animation plays above the idle and walk crossfades, and at twice
		// normal speed.
		Model.animation["DevilAttack"].layer = 2;
		Model.animation["DevilAttack"].speed = 2;
	}

	void Update()
	{
		if (Time.time - _lastTime >= 0.6f && !_startCasting)
		{
			Model.SetActiveRecursively(true);

			Model.animation.Play("DevilInstantiate");

			_guardianEffect = (GameObject)Instantiate (Effect, gameObject.transform.position, Quaternion.Euler (90, 0, 0));

			_guardianEffect.transform.parent = gameObject.transform;

			_startCasting = true;

			transform.position = Target;
		}

		if (_startCasting)
		{
			Duration -= Time.deltaTime;

			if (Time.time - _lastTime >= 2 && Duration >= 1.7f)
			{
				_attackCooldown -= Time.deltaTime;

				Model.animation.CrossFade("DevilIdle");

				Effect.GetComponent<ParticleSystem>().enableEmission = false;

				_guardianEffect.GetComponent<ParticleSystem>().enableEmission = false;

				if (_targetMonster == null)
				{
					// The loop never breaks, so when several monsters qualify, the last one in
					// list order becomes the target.
					for (int x = 0; x < _monsters.GetComponent<Level>().CurrentMonster.Count; x++)
					{
						if (_monsters.GetComponent<Level>().CurrentMonster[x] != null)
						{
							if (_monsters.GetComponent<Level>().CurrentMonster[x].transform.position.x < 58)
							{
								if (_monsters.GetComponent<Level>().CurrentMonster[x].transform.position.x > 35 && !_monsters.GetComponent<Level>().CurrentMonster[x].GetComponent<Enemy>().IsDead)
								{
									_targetMonster = _monsters.GetComponent<Level>().CurrentMonster[x];
								}
							}
						}
					}
				}
				else
				{
					// A target that leaves the 35–58 x band is dropped, and a new one is picked on
					// the next frame.
					if (_targetMonster.transform.position.x < 58 && _targetMonster.transform.position.x > 35)
					{
						_stayCooldown -= Time.deltaTime;

						if (Vector3.Distance(_targetMonster.transform.position, transform.position) < 1.5f)
						{
							if (_attackCooldown <= 0)
							{
								Model.animation.CrossFade("DevilAttack");

								StartCoroutine(YieldEnemyTakeDamage(_targetMonster));

								// Both timers are set to 1 s: the guardian attacks at most once a
								// second and stands still for a second after each swing.
								// _stayCooldown only ticks down while the target is in the band.
								_attackCooldown = 1;

								_stayCooldown = 1;
							}
						}
						else
						{
							if (_stayCooldown <= 0)
							{
								Model.animation.CrossFade("DevilWalk");

								// The guardian moves 0.05 units per frame, so its walking speed
								// depends on frame rate.
								transform.position = Vector3.MoveTowards(transform.position, _targetMonster.transform.position, 0.05f);
							}
						}

						Quaternion rot = Quaternion.LookRotation(_targetMonster.transform.position - transform.position);
						
						transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 3);
					}
					else
					{
						_targetMonster = null;
					}

					if (_targetMonster != null && _targetMonster.GetComponent<Enemy>().IsDead)
					{
						_targetMonster = null;
					}
				}
			}

			if (Duration <= 1.6f)
			{
				Model.animation.Play("DevilDead");
			}

			if (Duration < 0)
			{
				Destroy(Effect);
				Destroy(gameObject);
			}
		}
	}

	IEnumerator YieldEnemyTakeDamage(GameObject target)
	{
		yield return new WaitForSeconds(0.5f);

		SoundBox.PlaySoundEffectStat(27);

		// The target may have been destroyed during the 0.5 s delay; the sound still plays, but
		// the damage is skipped.
		if (target != null)
		{
			target.GetComponent<Enemy>().TakeDamage(Damage);
		}
	}
}
