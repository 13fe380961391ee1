/*
 * After 0.6 s the object moves to a fixed point, starts its particles and a camera shake, and
 * fades Grass in. Quake waits the same 0.6 s, then walks CurrentMonster, dealing each living
 * monster random damage from Damage to 2×Damage−1. With even odds it also adds an EarthQuakeStun
 * that roots that monster for StunDuration seconds. Afterward the particles and shake stop, the
 * grass fades out, the sound fades and the object is destroyed a second later. EarthQuakeStun
 * keeps its Enemy's Roots flag set until its timer runs out, then clears the flag and removes
 * itself.
 */
using UnityEngine;
using System.Collections;

public class EarthQuake : MonoBehaviour
{
	public GameObject Grass;
	public GameObject Particles;
	public float Duration;
	public int StunDuration;
	public int Damage;

	private float _lastTime;
		
	private bool _startCasting;

	private GameObject _camera;

	private GameObject _monsters;

	private bool _endCastingCond;

	void Start()
	{
		_lastTime = Time.time;

		_monsters = GameObject.Find("Monsters");

		_camera = GameObject.Find("GameCamera");

		StartCoroutine(Quake());
	}

	void Update()
	{
		if (Time.time - _lastTime >= 0.6f && !_startCasting)
		{
			_lastTime = Time.time;

			gameObject.transform.position = new Vector3(40, -3, 12);

			Particles.GetComponent<ParticleSystem>().Play();

			_camera.animation.Play("CameraShakeLevelOnce");

			_startCasting = true;
		}

		if (_startCasting)
		{
			if (_endCastingCond)
			{
				// The lerp factor is the seconds since _lastTime, so each fade takes 1 s;
				// resetting _lastTime when the cast starts and when the quake ends restarts the
				// fade.
				Grass.renderer.material.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(0, 0, 0, 0), Time.time - _lastTime);
			}
			else
			{
				Grass.renderer.material.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(1, 1, 1, 1), Time.time - _lastTime);
			}
		}
	}
	
	IEnumerator Quake()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.6f);

			SoundBox.PlaySoundEffectStatObj(24, gameObject, true);

			for (int i = 0; i < _monsters.GetComponent<Level>().CurrentMonster.Count; i++)
			{
				if (_monsters.GetComponent<Level>().CurrentMonster[i] != null && !_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().IsDead)
				{
					_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(Random.Range(Damage, Damage * 2));

					// Range(0, 2) returns 0 or 1, giving a 50% chance of a stun.
					if (Random.Range(0, 2) == 1)
					{
						_monsters.GetComponent<Level>().CurrentMonster[i].AddComponent<EarthQuakeStun>();
						_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<EarthQuakeStun>().StunDuration = StunDuration;
						_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<EarthQuakeStun>().Enabled = true;
					}

					// The wait follows only a living monster's hit and is Duration over the count:
					// Duration 2 with 8 monsters gives 0.25 s between hits.
					yield return new WaitForSeconds(Duration /_monsters.GetComponent<Level>().CurrentMonster.Count);
				}
			}

			yield return new WaitForSeconds(1);

			Particles.GetComponent<ParticleSystem>().enableEmission = false;
			_camera.animation.Stop();

			_lastTime = Time.time;
			_endCastingCond = true;

			StartCoroutine(SoundBox.StopEffectDamping(gameObject));

			yield return new WaitForSeconds(1);

			Destroy(gameObject);
		}
	}
}

public class EarthQuakeStun : MonoBehaviour
{
	public bool Enabled;

	public float StunDuration;

	void Update()
	{
		if (Enabled)
		{
			StunDuration -= Time.deltaTime;

			// Roots is set again on every frame while the stun lasts, not just once.
			gameObject.GetComponent<Enemy>().Roots = true;

			if (StunDuration <= 0)
			{
				gameObject.GetComponent<Enemy>().Roots = false;

				Destroy(GetComponent<EarthQuakeStun>());
			}
		}
	}
}
