/*
 * Places a spherical slowing field at Target. After 0.6 s it grows Cover to a diameter of Radius*2
 * within 0.5 s and counts LifeTime down. The trigger callbacks subtract MaxSpeed*SpeedFactor from
 * each Enemy that enters, add it back when one leaves, and track them in _enemiesInside. From
 * LifeTime 0.5 the cover shrinks. At zero, every tracked enemy still existing gets the speed back
 * before the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceCover : MonoBehaviour {
	
	public Vector3
		Target;
	public GameObject
		Cover,
		Effect;
	public float
		Radius,
		SpeedFactor,
		LifeTime;
	float
		_lastTime;
	bool
		_startCasting,
		_endCastingCond;

	List<float>
		_enemiesSpeed;
	public List<GameObject>
		_enemiesInside;
	
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		// The trigger sphere uses Radius, matching the visual cover's diameter of Radius*2.
		gameObject.GetComponent<SphereCollider>().radius = Radius;
	}

	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		{
			_lastTime = Time.time;
			_startCasting = true;
		}

		if (_startCasting)
		{
			Cover.transform.localScale = Vector3.Lerp(new Vector3(0,0,0),new Vector3(Radius*2,Radius*2,Radius*2),(Time.time - _lastTime) * 2);
			transform.parent = null;
			transform.position = new Vector3(Target.x, Target.y, Target.z);
			LifeTime -= Time.deltaTime;
		}

		if (LifeTime <= 0.5f)
		{
			if(!_endCastingCond)
			{
				_lastTime = Time.time;
				_endCastingCond = true;
			}
			Cover.transform.localScale = Vector3.Lerp(new Vector3(Radius*2,Radius*2,Radius*2), new Vector3(0,0,0), (Time.time - _lastTime) * 4);
			Effect.GetComponent<ParticleSystem>().enableEmission = false;
			// With both blocks subtracting deltaTime, LifeTime falls twice as fast below 0.5.
			// Teardown therefore comes about 0.25 s later, just as the shrink Lerp (time times 4)
			// reaches zero.
			LifeTime -= Time.deltaTime;
		}

		if (LifeTime <= 0)
		{
			foreach (GameObject enemy in _enemiesInside)
				if (enemy != null)
					enemy.GetComponent<Enemy>().Speed += (enemy.GetComponent<Enemy>().MaxSpeed * SpeedFactor);
			Destroy(gameObject);
		}

	}

	void OnTriggerEnter(Collider enemy)
	{
		if (enemy.GetComponent<Enemy>())
		{
			enemy.GetComponent<Enemy>().Speed -= (enemy.GetComponent<Enemy>().MaxSpeed * SpeedFactor);
			_enemiesInside.Add(enemy.gameObject);
		}
	}

	void OnTriggerExit(Collider enemy)
	{
		// Exits after LifeTime has run out are ignored, since the expiry loop in Update restores
		// speed for every enemy still listed.
		if (LifeTime > 0 && enemy.GetComponent<Enemy>())
		{
			enemy.GetComponent<Enemy>().Speed += (enemy.GetComponent<Enemy>().MaxSpeed * SpeedFactor);
			_enemiesInside.Remove(enemy.gameObject);
		}
	}
}
