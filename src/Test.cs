/*
 * Aims particles at the point (48, 1, 1) each frame, with lifetime and speed scaled by distance to
 * the Player, using the same factors as the enemy mana bubbles.
 */
using UnityEngine;

public class Test : MonoBehaviour {

	private Transform _player;

	void Awake () {

		_player = GameObject.Find("Player").transform;

	}

	void Update () {
		
		transform.LookAt(new Vector3(48, 1, 1));
		GetComponent<ParticleSystem>().startLifetime = Vector3.Distance(gameObject.transform.position, _player.transform.position) * 0.08f;
		GetComponent<ParticleSystem>().startSpeed = Vector3.Distance(gameObject.transform.position, _player.transform.position) * 0.7f;

	}

}
