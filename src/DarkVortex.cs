/*
 * After 0.6 s the vortex parents itself to Target, plays a looping sound and then, while spinning,
 * follows Target's pivot for a living Enemy or sits 2 units above a Summon. DamageAround waits the
 * same 0.6 s, then every 0.5 s hits each other monster within 4 units. In the last second before
 * Duration ends, the sound fades and the trail width is driven toward zero.
 */
using UnityEngine;
using System.Collections;

public class DarkVortex : MonoBehaviour
{
	public Transform Target;
	public GameObject Effect;
	public int Damage;
	public int Duration;
	
	private float _lastTime;
	private bool _startCasting;
	private bool _soundCheck;
	
	private GameObject _monsters;

	void Start()
	{
		_lastTime = Time.time;

		_monsters = GameObject.Find("Monsters");

		StartCoroutine(DamageAround());
	}

	void Update()
	{
		if (Time.time - _lastTime >= 0.6f && !_startCasting)
		{
			transform.rotation = Quaternion.Euler(0, 0, 0);

			transform.parent = Target.transform;

			// Resetting here makes the Duration checks in both Update and DamageAround count from
			// attachment.
			_lastTime = Time.time;

			SoundBox.PlaySoundEffectStatObj(26, gameObject, true);

			_startCasting = true;
		}

		if (_startCasting)
		{
			if (Target != null)
			{
				if (Target.tag == "Enemy" && !Target.GetComponent<Enemy>().IsDead)
				{
					transform.position = Target.GetComponent<Enemy>().TargetPivot.transform.position;
				}
				else if (Target.tag == "Summon")
				{
					transform.position = Target.transform.position + new Vector3(0, 2, 0);
				}
			}

			transform.Rotate(Vector3.down * Time.deltaTime * 500);

			if (Time.time - _lastTime >= Duration - 1)
			{
				if (!_soundCheck)
				{
					StartCoroutine(SoundBox.StopEffectDamping(gameObject));

					_soundCheck = true;
				}

				// The factor stays negative until Duration has fully passed, and Lerp clamps it to
				// 0, so the width holds at 1.5; afterward it shrinks to 0 over about 0.67 s.
				Effect.GetComponent<TrailRenderer>().startWidth = Mathf.Lerp(1.5f, 0, (Time.time - (_lastTime + Duration)) * 1.5f);
			}
		}
	}

	IEnumerator DamageAround()
	{
		yield return new WaitForSeconds(0.6f);

		// Duration × 2 ticks at 0.5 s spacing: Duration 5 gives up to 10 hits on each monster in
		// range.
		for (int i = 0; i < Duration * 2; i++)
		{
			foreach (GameObject monster in _monsters.GetComponent<Level>().CurrentMonster)
			{
				// The monster carrying the vortex is excluded from its own damage.
				if (monster != null && monster != Target.gameObject)
				{
					if (Vector3.Distance(monster.transform.position, transform.position) <= 4)
					{
						monster.GetComponent<Enemy>().TakeDamage(Damage);
					}
				}
			}

			yield return new WaitForSeconds(0.5f);
		}

		// The object is destroyed only if Duration has elapsed since attachment by the time the
		// ticks end.
		if (Time.time - _lastTime >= Duration)
		{
			Destroy(gameObject);
		}
	}
}
