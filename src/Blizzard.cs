/*
 * After a 0.6 s wind-up in which the lens flare pulses, the object moves to a fixed point, starts
 * the Snow and Storm particles with a looping sound, and begins HitMonsters. HitMonsters damages
 * each non-null entry of the level's CurrentMonster list in turn, spacing the hits so the sweep
 * spans about LifeTime seconds. Once LifeTime has passed since the cast, the sound fades and both
 * emitters stop; one second later the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Blizzard : MonoBehaviour
{
	public GameObject Snow;
	public GameObject Storm;
	public GameObject DamageEffect;
	public int Damage;
	public float LifeTime;

	private float _lastTime;
	private bool _startCasting;
	private bool _checkSound;

	private GameObject _monsters;

	void Awake()
	{

	}

	void Start()
	{
		_monsters = GameObject.Find("Monsters");

		_lastTime = Time.time;
	}

	void Update()
	{
		if (!_startCasting)
		{
			// PingPong at rate 8 with a 2.4 ceiling takes brightness from 0 to 2.4 in 0.3 s and
			// back to 0 by 0.6 s, so exactly one pulse fills the wind-up.
			gameObject.GetComponent<LensFlare>().brightness = Mathf.PingPong((Time.time - _lastTime) * 8, 2.4f);
		}

		if (Time.time - _lastTime >= 0.6f && !_startCasting)
		{
			SoundBox.PlaySoundEffectStatObj(18, gameObject, true);

			// Resetting _lastTime here makes the LifeTime checks below count from the cast rather
			// than from spawn.
			_lastTime = Time.time;

			transform.position = new Vector3(45, -6, 11);

			Snow.GetComponent<ParticleSystem>().Play();
			Storm.GetComponent<ParticleSystem>().Play();

			_startCasting = true;

			StartCoroutine(HitMonsters());
		}

		if (_startCasting)
		{
			if (Time.time - _lastTime >= LifeTime)
			{
				// _checkSound starts the fade coroutine only once, while emission is switched off
				// again on every frame of this window.
				if (!_checkSound)
				{
					StartCoroutine(SoundBox.StopEffectDamping(gameObject));

					_checkSound = true;
				}

				Snow.GetComponent<ParticleSystem>().enableEmission = false;
				Storm.GetComponent<ParticleSystem>().enableEmission = false;
			}

			if (Time.time - _lastTime >= LifeTime + 1)
			{
				Destroy(gameObject);
			}
		}
	}

	IEnumerator HitMonsters()
	{
		for (int i = 0; i < _monsters.GetComponent<Level>().CurrentMonster.Count; i++)
		{
			if (_monsters.GetComponent<Level>().CurrentMonster[i] != null)
			{
				_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(Damage);

				GameObject damageEffect = (GameObject)Instantiate(DamageEffect, _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform.position, Quaternion.Euler(0, -90, 0));

				damageEffect.GetComponent<ParticleSystem>().Play();
				damageEffect.GetComponent<BlizzardDamageEffect>().CanBeDestroyed = true;
			}

			// The delay is LifeTime over the current count: LifeTime 3 with 6 monsters gives 0.5 s
			// between hits. Count is read again on each pass, so monsters added or removed
			// mid-sweep change the spacing, and null slots still cost a wait.
			yield return new WaitForSeconds(LifeTime / _monsters.GetComponent<Level>().CurrentMonster.Count);
		}
	}
}
