/*
 * After 0.6 s, starts the particles and the RestoreMana coroutine, which gives the Player
 * MaxMana*AddManaFactor, rounded, once per second. The Casting object spins on every frame except
 * the one that starts the effect.
 */
using UnityEngine;
using System.Collections;

public class MindPower : MonoBehaviour {

	public GameObject Casting;
	public float AddManaFactor;
	public int Duration;
	float _lastTime;
	bool _startCasting;
	public GameObject Player;
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		Player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		{
			gameObject.GetComponent<ParticleSystem>().Play();
			StartCoroutine(RestoreMana());
			_startCasting = true;
		}
		else
		{
			Casting.transform.Rotate(Vector3.forward*Time.deltaTime*500);
		}
	}
	
	IEnumerator RestoreMana()
	{
		for (int i = 0; i < Duration; i++)
		{
			Player.GetComponent<Player>().AddCurMana(Mathf.RoundToInt(Player.GetComponent<Player>().MaxMana * AddManaFactor));
			yield return new WaitForSeconds(1f);
			// After the last grant, emission stops and the object is destroyed a second later. For
			// example, Duration 3 grants mana at 0, 1 and 2 s, stops emission at 3 s and is
			// removed at 4 s.
			if (i >= Duration - 1)
			{
				gameObject.GetComponent<ParticleSystem>().enableEmission = false;
				yield return new WaitForSeconds(1f);
				Destroy(gameObject);
			}
		}
	}
}
