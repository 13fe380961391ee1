/*
 * Attaches to EnemyObj, plays CastEffect1 after 0.6 s and CastEffect2 0.2 s later, then deals 5%
 * of the enemy's MaxHp once a second for ten ticks, about half its MaxHp in total. It then stops
 * the damage effect and destroys itself a second later.
 */
using UnityEngine;
using System.Collections;

public class PoisonRune : MonoBehaviour
{
	public GameObject CastEffect1;
	public GameObject CastEffect2;
	public GameObject DamageEffect;

	public GameObject EnemyObj;

	void Start()
	{
		StartCoroutine(Poison());

		transform.parent = EnemyObj.transform;

		transform.position = EnemyObj.transform.position;
	}

	IEnumerator Poison()
	{
		yield return new WaitForSeconds(0.6f);

		CastEffect1.GetComponent<ParticleSystem>().Play();

		yield return new WaitForSeconds(0.2f);

		SoundBox.PlaySoundEffectStat(30);

		CastEffect2.GetComponent<ParticleSystem>().Play();

		DamageEffect.transform.position = EnemyObj.GetComponent<Enemy>().TargetPivot.transform.position;

		DamageEffect.GetComponent<ParticleSystem>().Play();

		for (int i = 0; i < 10; i++)
		{
			// Each tick is rounded: MaxHp 300 gives 15 per tick and 150 over the ten ticks.
			EnemyObj.GetComponent<Enemy>().TakeDamage(Mathf.RoundToInt(EnemyObj.GetComponent<Enemy>().MaxHp * 0.05f));

			yield return new WaitForSeconds(1);
		}

		DamageEffect.GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(1);
		Destroy (gameObject);
	}
}
