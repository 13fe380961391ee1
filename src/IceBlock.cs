/*
 * Encases Target in an ice block. After 0.6 s it snaps to and parents under Target, plays the
 * spawn animation and sets the Enemy's CanMove false. Duration then counts down each frame,
 * dealing Damage once per elapsed second. At zero, or when the enemy dies, the destroy animation
 * plays; movement is restored at -0.5 and the object is removed below -1.
 */
using UnityEngine;

public class IceBlock : MonoBehaviour {
	
	public GameObject
		Block,
		EndBlockEffect,
		FrozenGates;
	public int
		Damage;
	public Transform
		Target;
	public float
		Duration;
	float
		_lastDuration,
		_lastTime;
	bool
		_startCasting,
		_endCasting,
		_endCastingCond,
		_checkEnemyDeath;
	
	void Awake()
	{
		FrozenGates.SetActiveRecursively(false);
		_lastTime = Time.time;
		EndBlockEffect.transform.localPosition += new Vector3(0, 2, 0);
	}
	
	// Use this for initialization
	void Start () {
		// Threshold for the next damage tick, one second below the starting Duration; e.g.
		// Duration 3 ticks at 2, 1 and 0, three hits in all, after which _lastDuration is -1 and
		// ticking stops.
		_lastDuration = (Duration - 1);
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		_startCasting = true;

		if (_startCasting && !_endCasting)
		{
			transform.position = Target.position;
			transform.rotation = Quaternion.Euler(0, 0, 0);
			transform.parent = Target;
			gameObject.GetComponent<ParticleSystem>().enableEmission = false;
			Block.transform.rotation = Quaternion.Euler(-90, Random.Range(0, 360), 0);
			Block.animation.Play("IceBlockInstantiate");
			Target.GetComponent<Enemy>().CanMove = false;
			_lastTime = Time.time;
			// Setting _endCasting here makes the attach block run only on the first frame after
			// the 0.6 s delay.
			_endCasting = true;
		}

		if (_startCasting)
		{
			Duration -= Time.deltaTime;
			if (_lastDuration >= Duration && _lastDuration >= 0 && !_checkEnemyDeath)
			{
				Target.GetComponent<Enemy>().TakeDamage(Damage);
				_lastDuration -= 1;
			}
		}

		if (_endCasting)
		{
			if (Target.GetComponent<Enemy>().IsDead && !_checkEnemyDeath)
			{
				// Zeroing Duration on death jumps straight into the teardown stages, and
				// _checkEnemyDeath blocks any further damage ticks.
				Duration = 0;
				_checkEnemyDeath = true;
			}
			if (Duration <= 0)
				Block.animation.Play("IceBlockDestroy");
			if (Duration <= -0.5f)
			{
				gameObject.GetComponent<ParticleSystem>().enableEmission = false;
				if(!_endCastingCond)
				{
					EndBlockEffect.GetComponent<ParticleSystem>().Emit(5);
					_endCastingCond = true;
					Target.GetComponent<Enemy>().CanMove = true;
				}
			}
			if (Duration < -1)
				Destroy(gameObject);
		}
	}

}
