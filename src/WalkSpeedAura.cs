/*
 * Gives enemies that enter this trigger bonuses from whichever auras are set, and removes them on
 * exit. When the parent enemy dies, the particles stop and the trigger radius shrinks.
 */
using UnityEngine;
using System.Collections.Generic;

public class WalkSpeedAura : MonoBehaviour {

	public bool SpeedAura;
	public bool AttakAura;
	public bool DefenceAura;

	public GameObject Particles;

	// Enemies whose defence this aura raised; only they lose it on leaving.
	private List<Collider> _defenceRaised = new List<Collider>();

	void OnTriggerEnter (Collider other) {
		if(other.tag == "Enemy" && !other.GetComponent<Enemy>().IsDead){

			if(SpeedAura){
				// The speed bonus is half of the base speed, and the same amount comes off on
				// exit. Overlapping auras stack, so two speed auras turn 2 into 4.
				other.GetComponent<Enemy>().Speed += other.GetComponent<Enemy>().MaxSpeed * 0.5f;
			}

			if(AttakAura){
				other.GetComponent<Enemy>().Damage += other.GetComponent<Enemy>().MaxDamage * 0.5f;
			}

			if(DefenceAura){
				// Defence is raised only from exactly 0, to 0.5, so a second defence aura or an
				// armoured enemy is not raised.
				if(other.GetComponent<Enemy>().Defence == 0){
					other.GetComponent<Enemy>().Defence += 0.5f;
					_defenceRaised.Add(other);
				}
			}

		}
	}

	void Update () {

		if(transform.parent.GetComponent<Enemy>().IsDead){
			Particles.GetComponent<ParticleSystem>().Stop();
			// The radius drops 0.1 each frame until it is no longer above 0.
			if(gameObject.GetComponent<CapsuleCollider>().radius > 0){
				gameObject.GetComponent<CapsuleCollider>().radius -= 0.1f;
			}
		}

	}

	void OnTriggerExit (Collider other) {
		// An enemy that dies inside the aura skips this branch, so its bonuses stay on.
		if(other.tag == "Enemy" && !other.GetComponent<Enemy>().IsDead){

			if(SpeedAura){
				other.GetComponent<Enemy>().Speed -= other.GetComponent<Enemy>().MaxSpeed * 0.5f;
			}

			if(AttakAura){
				other.GetComponent<Enemy>().Damage -= other.GetComponent<Enemy>().MaxDamage * 0.5f;
			}

			if(DefenceAura){
				if(_defenceRaised.Remove(other)){
					other.GetComponent<Enemy>().Defence -= 0.5f;
				}
			}

		}
	}
}
