/*
 * Drives a homing projectile that grows to full size in 0.5 s. At 0.6 s it flies to Target, then
 * sticks to it, deals Damage once and cuts the parent Enemy's Speed by SpeedFactor. After Duration
 * it restores that amount and destroys itself. Update runs only while Target is set, timing
 * everything from _lastTime, which is reset at launch and again at impact; _startCasting,
 * _endCasting and _lastTimeCond mark the grow, flight and attached phases.
 */
using UnityEngine;

public class FrostBolt : MonoBehaviour {
	
	public int
		Damage;
	public float
		Duration,
		SpeedFactor;
	public Transform
		Target;
	public GameObject
		Bolt,
		TimedEffect;
	float
		_lastTime;
	bool
		_startCasting,
		_endCasting;
	Vector3
		_startPos;
	bool
		_lastTimeCond;
	/// <summary>
	/// Holds the exact amount subtracted at impact, so the restore adds back that value rather than
	/// recomputing it from a Speed that may have changed since.
	/// </summary>
	float
		_speedTakenOff;
	
	void Awake() { _lastTime = Time.time; }
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (Target != null)
		{
			transform.LookAt(Target.transform.position);
			Bolt.transform.Rotate(Vector3.right*Time.deltaTime*1000);
			
			if (!_startCasting)
				Bolt.transform.localScale = Vector3.Lerp(new Vector3(0,0,0),new Vector3(5,3,3),(Time.time - _lastTime) * 2);

			if (Time.time - _lastTime >= 0.6f &&!_startCasting)
				_startCasting = true;
			if (Vector3.Distance(transform.position, Target.transform.position) > 1 && _startCasting && !_endCasting)
			{
				// One-time launch setup: detaching and recording the start point gives the flight
				// Lerp a fixed origin, so it reaches the target 0.25 s after launch.
				if (!_lastTimeCond)
				{
					transform.parent = null;
					_startPos = transform.position;
					_lastTime = Time.time;
					_lastTimeCond = true;
				}
				transform.position = Vector3.Lerp(_startPos, Target.transform.position, (Time.time - _lastTime) * 4);
			}
			if (Vector3.Distance(transform.position, Target.transform.position) < 1)
				_endCasting = true;

			if (_endCasting)
			{
				// _lastTimeCond is still true from launch, so this block runs only on the impact
				// frame; clearing it keeps damage and slow from repeating every frame.
				if (_lastTimeCond)
				{
					transform.parent = Target;
					_lastTime = Time.time;
					_startCasting = false;
					_lastTimeCond = false;
					Target.parent.GetComponent<Enemy>().TakeDamage(Damage);
					_speedTakenOff = (Target.parent.GetComponent<Enemy>().Speed * SpeedFactor);
					Target.parent.GetComponent<Enemy>().Speed -= (Target.parent.GetComponent<Enemy>().Speed * SpeedFactor);
				}
				gameObject.GetComponent<ParticleSystem>().Emit(1);
				Bolt.transform.localScale = Vector3.Lerp(new Vector3(5,3,3), new Vector3(0,0,0), (Time.time - _lastTime) * 4);
				// Emission stops one second before removal; e.g. with Duration 3 it stops 2 s
				// after impact and the object goes at 3 s.
				if (Time.time - _lastTime > Duration - 1)
					TimedEffect.GetComponent<ParticleSystem>().enableEmission = false;
				if (Time.time - _lastTime > Duration)
				{
					Target.parent.GetComponent<Enemy>().Speed += _speedTakenOff;
					Destroy(gameObject);
				}
			}
		}
	}
}
