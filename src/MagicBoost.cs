/*
 * Temporarily raises the Player object's DamageFactor by AddDamageFactor. The boost is applied 0.6
 * s after spawn and particle emission stops one second before the end. After Duration seconds the
 * same amount is subtracted and the object is destroyed.
 */
using UnityEngine;

public class MagicBoost : MonoBehaviour {

	public float AddDamageFactor;
	public int Duration;
	float _lastTime;
	bool _startCasting;
	GameObject _player;

	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		{
			_lastTime = Time.time;
			_startCasting = true;
			_player.GetComponent<Player>().DamageFactor += AddDamageFactor;
		}

		if (_startCasting)
		{
			gameObject.transform.Rotate(Vector3.forward*Time.deltaTime*500);
			if (Duration <= Time.time - _lastTime + 1)
				gameObject.GetComponent<ParticleSystem>().enableEmission = false;
			if (Duration <= Time.time - _lastTime)
			{
				_player.GetComponent<Player>().DamageFactor -= AddDamageFactor;
				Destroy(gameObject);
			}
		}
	}
}
