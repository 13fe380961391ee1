/*
 * Slides left at 8 units/s while spinning its Effect, destroys itself once x drops below 18, and
 * deals 20% of MaxHp to each Enemy-tagged collider it enters.
 */
using UnityEngine;

public class DarkVortexRune : MonoBehaviour
{
	public GameObject Effect;

	void Start()
	{
	
	}

	void Update()
	{
		transform.Translate(Vector3.left * Time.deltaTime * 8);

		Effect.transform.Rotate(Vector3.left * Time.deltaTime * 2000);

		if (transform.position.x < 18)
		{
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "Enemy")
		{
			SoundBox.PlaySoundEffectStat(22);

			other.gameObject.GetComponent<Enemy>().TakeDamage (other.gameObject.GetComponent<Enemy>().MaxHp * 0.2f);
		}
	}
	
}
