/*
 * Waits 0.6 s, unparents, then flies toward Target and damages the Enemy on Target's parent once
 * on arrival. It then flares its particles and destroys itself 2 s later, or immediately whenever
 * Target is missing.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {

	public int Damage;
	public Transform Target;

	private float _lastTime;
	private Vector3 _startPos;
	private bool _lastTimeCond;
	private bool _startCasting;
	private bool _endCasting;

	void Awake()
	{
		_lastTime = Time.time;
	}

	void Update()
	{
		if (Target != null)
		{
			if (Time.time - _lastTime >= 0.6f && !_startCasting)
			{
				_startCasting = true;
			}

			if (Vector3.Distance(transform.position, Target.transform.position) > 1 && _startCasting && !_endCasting)
			{
				// _lastTimeCond is false only before the flight, so the start point and start time
				// are recorded on the first flying frame.
				if (!_lastTimeCond)
				{
					transform.parent = null;

					_startPos = transform.position;
					_lastTime = Time.time;
				
					_lastTimeCond = true;
				}
				
				// The factor elapsed × 2 reaches 1 after 0.5 s; Target's current position is the
				// end point each frame, so a moving target is tracked.
				transform.position = Vector3.Lerp(_startPos, Target.transform.position, (Time.time - _lastTime) * 2);
			}

			if (Vector3.Distance(transform.position, Target.transform.position) < 1 && _startCasting)
			{
				_endCasting = true;
			}

			if (_endCasting)
			{
				// Clearing _lastTimeCond after the hit means damage applies once while the burst
				// plays on.
				if (_lastTimeCond)
				{
					if (Main.TalentLearned[0])
					{
						// With talent 0 learned, each hit has even odds of dealing double damage
						// and playing an extra sound.
						if (Random.Range(0, 2) == 0)
						{
							// The Enemy is read from Target's parent, so Target is expected to be
							// a child of the enemy object.
							Target.transform.parent.GetComponent<Enemy>().TakeDamage(Damage * 2);

							SoundBox.PlaySoundEffectStat(13);
						}
						else
						{
							Target.transform.parent.GetComponent<Enemy>().TakeDamage(Damage);
						}
					}
					else
					{
						Target.transform.parent.GetComponent<Enemy>().TakeDamage(Damage);
					}

					_lastTime = Time.time;
					_lastTimeCond = false;
				}

				gameObject.GetComponent<ParticleSystem>().startSize = Mathf.PingPong((Time.time - _lastTime) * 8, 2);
				gameObject.GetComponent<ParticleSystem>().startSpeed = Mathf.PingPong((Time.time - _lastTime) * 8, 2);

				if (Time.time - _lastTime >= 0.5f)
				{
					gameObject.GetComponent<ParticleSystem>().enableEmission = false;
				}

				if (Time.time - _lastTime >= 2)
				{
					Destroy(gameObject);
				}
			}
		}
		else
		{
			Destroy (gameObject);
		}
	}
}
