/*
 * After 0.6 s the object unparents, moves to Target and, in a single frame, damages every living
 * monster within Radius of that point. For the next 0.4 s, Plane's scale and the particle size
 * pulse out and back; then emission stops and Plane is destroyed. The whole object is destroyed 2
 * s after impact. With talent 1 learned, Radius is doubled in Awake and the pulse peaks are
 * larger.
 */
using UnityEngine;

public class FireBlast : MonoBehaviour
{
	public GameObject Plane;
	public int Damage;
	public int Radius;
	public Vector3 Target;

	private float _lastTime;
	private bool _startCasting;
	private bool _endCasting;

	private GameObject _monsters;

	void Awake()
	{
		_monsters = GameObject.Find("Monsters");

		_lastTime = Time.time;

		// The radius is doubled once at spawn, so 5 becomes 10.
		if (Main.TalentLearned[1])
		{
			Radius = Radius * 2;
		}
	}

	void Update()
	{
		if (Time.time - _lastTime >= 0.6f && !_startCasting)
		{
			_startCasting = true;
		}

		if (_startCasting && !_endCasting)
		{
			transform.parent = null;

			transform.position = Target;

			transform.rotation = new Quaternion(0, 0, 0, 0);

			for (int x = 0; x < _monsters.GetComponent<Level>().CurrentMonster.Count; x++)
			{
				if (_monsters.GetComponent<Level>().CurrentMonster[x] != null && 
				    Vector3.Distance(transform.position, _monsters.GetComponent<Level>().CurrentMonster[x].transform.position) <= Radius &&
				    !_monsters.GetComponent<Level>().CurrentMonster[x].GetComponent<Enemy>().IsDead)
				{
					_monsters.GetComponent<Level>().CurrentMonster[x].GetComponent<Enemy>().TakeDamage(Damage);
				}
			}

			// Setting _endCasting makes the damage block above run on one frame only.
			_endCasting = true;

			_lastTime = Time.time;
		}

		if (_endCasting)
		{
			if (Plane != null)
			{
				if (!Main.TalentLearned[1])
				{
					// At rate 40 with an 8 ceiling, the scale peaks at 0.2 s and returns to 0 at
					// 0.4 s, when Plane is destroyed; the talent branch (rate 60, ceiling 12)
					// peaks at the same 0.2 s.
					Plane.transform.localScale = new Vector3(Mathf.PingPong((Time.time - _lastTime) * 40, 8), Mathf.PingPong((Time.time - _lastTime) * 40, 8), Mathf.PingPong((Time.time - _lastTime) * 40, 8));
					gameObject.GetComponent<ParticleSystem>().startSize = Mathf.PingPong((Time.time - _lastTime) * 16, 4);
				}
				else
				{
					Plane.transform.localScale = new Vector3(Mathf.PingPong((Time.time - _lastTime) * 60, 12), Mathf.PingPong((Time.time - _lastTime) * 60, 12), Mathf.PingPong((Time.time - _lastTime) * 60, 12));
					gameObject.GetComponent<ParticleSystem>().startSize = Mathf.PingPong((Time.time - _lastTime) * 24, 6);
				}
			}

			gameObject.GetComponent<ParticleSystem>().startSpeed = Mathf.PingPong((Time.time - _lastTime) * 16, 4);

			if (Time.time - _lastTime >= 0.4f)
			{
				gameObject.GetComponent<ParticleSystem>().enableEmission = false;

				Destroy(Plane);
			}

			if (Time.time - _lastTime >= 2)
			{
				Destroy(gameObject);
			}
		}
	}
}
