/*
 * Flashes lightning first after 6 seconds and then at random intervals of 6 to 13 whole seconds.
 * Each flash plays the DirLight animation, and half the time a thunder effect follows two seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class LevelStorm : MonoBehaviour {

	public GameObject DirLight;

	private float _randomTime;
	private float _lastTime;

	void Start () {

		_lastTime = Time.time;
		_randomTime = 6;

	}

	void Update () {

		if(Time.time - _lastTime > _randomTime){
			_lastTime = Time.time;
			_randomTime = Random.Range(6, 14);
			StartCoroutine("Lightning");
		}

	}

	IEnumerator Lightning () {

		DirLight.animation.Play();
		yield return new WaitForSeconds(2);
		if(Random.Range(0, 2) == 1){
			SoundBox.PlaySoundEffectStat(23);
		}

	}

}
