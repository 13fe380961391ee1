/*
 * For the first 0.6 s, the LineRenderer's far end grows from a fixed sky point toward the object;
 * then Update unparents the object, remembers its spot in _lastPos and jumps it to Target. Strike
 * draws the first bolt from _lastPos to Target, damages Target and marks its index in
 * _monstersHit. It then walks CurrentMonster in index order, hopping to each unmarked living
 * monster within 6 units of the latest victim, damaging it and attaching a damage effect. Finally
 * it hides the line and destroys the object. Noise runs in parallel and flickers the bolt by
 * stepping the material's texture offset.
 */
using UnityEngine;
using System.Collections;

public class ChainLightning : MonoBehaviour
{
	public Transform Target;
	public GameObject DamageEffect;
	public int Damage;
	public bool Doubles;

	private bool[] _monstersHit;
	private float _lastTime;
	private bool _startCasting;
	private bool _movedToTarget;

	private GameObject _monsters;

	private Vector3 _lastPos;
	/// <summary>
	/// Counts chained hops only; the first hit on Target is not included.
	/// </summary>
	private int _chainCount;

	void Start()
	{
		_monsters = GameObject.Find("Monsters");

		// Hit flags are indexed by position in CurrentMonster; 300 spare entries cover the monsters
		// that spawn while the bolt is out.
		_monstersHit = new bool[_monsters.GetComponent<Level>().CurrentMonster.Count + 300];

		StartCoroutine(Strike());
		StartCoroutine(Noise());

		_lastTime = Time.time;
	}

	void Update()
	{
		if (Time.time - _lastTime >= 0.6f && !_startCasting)
		{
			transform.parent = null;

			_startCasting = true;
		}

		if (!_startCasting)
		{
			// The lerp factor (elapsed × 6) reaches 1 after about 0.17 s, so the line extends
			// quickly and then holds at the object.
			gameObject.GetComponent<LineRenderer>().SetPosition(1, Vector3.Lerp(new Vector3(45, 8, 5), transform.position, (Time.time - _lastTime) * 6));
		}

		if (_startCasting && !_movedToTarget)
		{
			// _lastPos keeps the position from before the jump so Strike can draw the first bolt
			// from there to Target.
			_lastPos = transform.position;

			transform.position = Target.transform.position;
			_movedToTarget = true;
		}
	}

	IEnumerator Strike()
	{
		while(true)
		{
			gameObject.GetComponent<LineRenderer>().SetPosition(0, new Vector3(45, 8, 5));
			gameObject.GetComponent<LineRenderer>().SetPosition(1, transform.position);

			// This wait is slightly longer than the 0.6 s wind-up in Update, so by now the object
			// normally sits on Target and _lastPos is set.
			yield return new WaitForSeconds(0.65f);

			gameObject.GetComponent<LineRenderer>().SetPosition(0, _lastPos);
			gameObject.GetComponent<LineRenderer>().SetPosition(1, Target.GetComponent<Enemy>().TargetPivot.transform.position);

			// Marking Target by its list index stops the chain from hopping back to it.
			for (int i = 0; i < _monsters.GetComponent<Level>().CurrentMonster.Count; i++)
			{
				if (Target.gameObject == _monsters.GetComponent<Level>().CurrentMonster[i])
				{
					_monstersHit[i] = true;
				}
			}

			SoundBox.PlaySoundEffectStat(22);

			Target.GetComponent<Enemy>().TakeDamage(Damage);

			yield return new WaitForSeconds(0.2f);

			// After the 0.65 s wait, _startCasting is normally already true, so the whole chain
			// and the Destroy happen on the first pass of the outer loop.
			if (_startCasting)
			{
				// Freezing the count here means monsters added during the 0.2 s waits are not
				// visited by this chain.
				int cycleLimit = _monsters.GetComponent<Level>().CurrentMonster.Count;

				for (int i = 0; i < cycleLimit; i++)
				{
					// Distance is measured from transform.position, which moves onto each victim,
					// so the 6-unit reach is counted from the last monster hit, not from the first
					// target.
					if (_monsters.GetComponent<Level>().CurrentMonster[i] != null &&
					    !_monstersHit[i] && !_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().IsDead &&
					    Vector3.Distance(transform.position, _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform.position) < 6)
					{
						gameObject.GetComponent<LineRenderer>().SetPosition(0, transform.position);
						gameObject.GetComponent<LineRenderer>().SetPosition(1, _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform.position);

						SoundBox.PlaySoundEffectStat(22);

						if (Doubles)
						{
							// With Doubles set, Damage grows by about 10% before each hop and
							// compounds: 100 becomes 110, then 121, then 133.
							Damage += Mathf.RoundToInt(Damage * 0.1f);
						}

						_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(Damage);

						transform.position = _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform.position;

						_monstersHit[i] = true;

						GameObject damEff = (GameObject)Instantiate(DamageEffect, _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform.position, Quaternion.identity);

						damEff.GetComponent<ParticleSystem>().Play();
						damEff.GetComponent<BlizzardDamageEffect>().CanBeDestroyed = true;
						damEff.transform.parent = _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform;

						_chainCount += 1;

						// Reward 4 is shown on the tenth hop, and only if PlayerPrefs has no
						// RewardGranted4 key.
						if (_chainCount == 10)
						{
							if (!PlayerPrefs.HasKey("RewardGranted4"))
							{
								Main.ShowReward(4);
							}
						}

						yield return new WaitForSeconds(0.2f);
					}
				}

				gameObject.GetComponent<LineRenderer>().enabled = false;
				yield return new WaitForSeconds(0.1f);
				Destroy(gameObject);
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator Noise()
	{
		while(true)
		{
			// The offset steps through 0.25, 0.5, 0.75 and 1 every 0.05 s, so one full cycle takes
			// 0.2 s.
			gameObject.GetComponent<LineRenderer>().material.mainTextureOffset = new Vector2(0, 0.25f);
			yield return new WaitForSeconds(0.05f);

			gameObject.GetComponent<LineRenderer>().material.mainTextureOffset = new Vector2(0, 0.5f);
			yield return new WaitForSeconds(0.05f);

			gameObject.GetComponent<LineRenderer>().material.mainTextureOffset = new Vector2(0, 0.75f);
			yield return new WaitForSeconds(0.05f);

			gameObject.GetComponent<LineRenderer>().material.mainTextureOffset = new Vector2(0, 1f);
			yield return new WaitForSeconds(0.05f);
		}
	}
}
