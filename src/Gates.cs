/*
 * Holds the gate's hit points and destroyed state for the enemies that attack it. GatesDamaged
 * either lowers Hp or calls GatesDead, and GatesDefence halves damage for a set time while a
 * frozen overlay child is in place.
 */
using UnityEngine;
using System.Collections;

public class Gates : MonoBehaviour {

	public int Hp;
	public bool IsDead;

	public bool DoubleDefence;

	void Start () {
		
	}

	public void GatesDamaged (float damage, float delay) {

		// Damage at or above remaining HP destroys the gates. Under DoubleDefence damage is halved,
		// before that test too, and no hit animation plays.
		if(Hp > (DoubleDefence ? Mathf.RoundToInt(damage / 2) : damage)){
			if(DoubleDefence){
				Hp -= Mathf.RoundToInt(damage / 2);
			}else{
				StartCoroutine("GatesAnimDamage", delay);
				Hp -= Mathf.RoundToInt(damage);
			}
		}else{
			GatesDead();
		}
	}

	public void GatesDead () {

		SoundBox.PlaySoundEffectStat(7);

		if(DoubleDefence){
			// The frozen overlay is a child under DoubleDefence, so the gates remove it when they
			// fall while shielded.
			Destroy(gameObject.transform.Find("FrozenGates(Clone)").gameObject);
		}

		animation.Play("GatesDead");

		IsDead = true;

		transform.Find("GatesDestroyed").GetComponent<ParticleSystem>().Emit(20);

	}

	/// <summary>
	/// Delays the hit animation by the attacker's delay so it plays when the blow lands, and skips
	/// it if the gates fell in the meantime.
	/// </summary>
	IEnumerator GatesAnimDamage (float timeOut) {

		yield return new WaitForSeconds(timeOut);

		if(!IsDead){
			animation.CrossFadeQueued("GatesDamaged", 0.1f, QueueMode.PlayNow);
		}

	}

	public IEnumerator GatesDefence (float time) {

		DoubleDefence = true;

		// The overlay must already be a child of the gates. It is found before the wait so that
		// the same object is removed when the defence ends.
		GameObject fz = gameObject.transform.Find("FrozenGates(Clone)").gameObject;

		yield return new WaitForSeconds(time);

		Destroy(fz);

		DoubleDefence = false;

	}

}
