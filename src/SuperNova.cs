/*
 * Runs a delayed area blast. After 0.6 s it detaches itself and Casting, moves to a fixed world
 * point and starts the sphere animation. For the next 3.8 s the lens flare pulses. A single blast
 * then shakes the camera, plays Flash and Stars and damages every non-null monster in the Level
 * list. Both objects are destroyed 7 s after this phase began.
 */
using UnityEngine;

public class SuperNova : MonoBehaviour {
	
	public GameObject
		Sphere,
		Flash,
		Stars,
		Casting;
	public int Damage;
	float _lastTime;
	bool _startCasting, _blastDone;
	GameObject _monsters;

	// Use this for initialization
	void Start () {
		_monsters = GameObject.Find("Monsters");
		_lastTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		Sphere.transform.Rotate(Vector3.left*Time.deltaTime*1000);
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		{
			Casting.transform.parent = null;
			transform.rotation = Quaternion.Euler(0, 0, 0);
			_startCasting = true;
			_lastTime = Time.time;
			Sphere.animation.Play();
			transform.parent = null;
			transform.position = new Vector3(46, -4, 11);
			Casting.GetComponent<ParticleSystem>().enableEmission = false;
		}
		if (_startCasting)
		{
			// Before 3.8 s, the else branch ping-pongs the flare brightness between 0 and 2 over
			// elapsed time.
			if (Time.time - _lastTime >= 3.8f)
			{
				// The 3.8 s condition stays true until destruction, so _blastDone limits the blast
				// to a single frame.
				if (!_blastDone)
				{
					GameObject.Find("GameCamera").animation.CrossFade("CameraShakeLevelOnce");
					Flash.GetComponent<ParticleSystem>().Play();
					Stars.GetComponent<ParticleSystem>().Play();
					for(int i = 0; i < _monsters.GetComponent<Level>().CurrentMonster.Count; i++)
					{
						if (_monsters.GetComponent<Level>().CurrentMonster[i] != null)
						{
							// With talent 15 learned, monsters at or below half MaxHp take damage
							// equal to their CurHp. For example, with MaxHp 100, CurHp 40 takes
							// 40, while CurHp 60 takes Damage.
							if (!(Main.TalentLearned[15]))
								_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(Damage);
							else if (_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().CurHp <= _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().MaxHp * 0.5f)
									_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().CurHp);
							else
								_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(Damage);
						}
					}
					_blastDone = true;
				}
			}
			else GetComponent<LensFlare>().brightness = Mathf.PingPong(Time.time - _lastTime, 2);

			if (Time.time - _lastTime >= 7)
			{
				Destroy(Casting);
				Destroy(gameObject);
			}
		}
	}
}
