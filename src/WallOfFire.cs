/*
 * Creates a burning wall. Starting 0.6 s after spawn it plays its sound and particles, fades the
 * Casting flare, detaches, holds at Target's x and y with z fixed at 11, and counts LifeTime down.
 * Each Enemy entering the trigger takes Damage at once and gets a copy of Casting parented to it,
 * carrying a WallOfFireTimed for further ticks. At LifeTime zero, sound and particles stop. Both
 * blocks then subtract deltaTime, so LifeTime reaches -2 and the object is destroyed about one
 * second later.
 */
using UnityEngine;

public class WallOfFire : MonoBehaviour {
	
	public Vector3 Target;
	public int Damage;
	public GameObject Casting;
	public float LifeTime;
	float _lifeTimeSec;
	float _lastTime;
	bool _startCasting, _checkSound;

	
	void Awake()
	{
		_lastTime = Time.time;
		gameObject.GetComponent<ParticleSystem>().enableEmission = false;
	}	
	
	// Use this for initialization
	void Start () {
		_lifeTimeSec = (LifeTime - 1);
	}

	void OnTriggerEnter(Collider enemy)
	{
		if (enemy.GetComponent<Enemy>())
		{
			enemy.GetComponent<Enemy>().TakeDamage(Damage);
			// The copy spawns at the enemy's child named TargetPivot. Its flare is disabled and it
			// is set to deal Damage per second to this enemy for 5 seconds.
			GameObject timedEffect = (GameObject)Instantiate(Casting, enemy.transform.Find("TargetPivot").position, Quaternion.identity);
			timedEffect.GetComponent<LensFlare>().enabled = false;
			timedEffect.AddComponent<WallOfFireTimed>();
			timedEffect.GetComponent<WallOfFireTimed>().Damage = Damage;
			timedEffect.GetComponent<WallOfFireTimed>().TimeEffect = 5;
			timedEffect.GetComponent<WallOfFireTimed>().TargetEnemy = enemy.gameObject;
			timedEffect.transform.parent = enemy.transform;
			timedEffect.GetComponent<ParticleSystem>().enableEmission = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		{
			_lastTime = Time.time;
			SoundBox.PlaySoundEffectStatObj(14, gameObject, true);
			_startCasting = true;
		}
		
		if (_startCasting)
		{
			// Elapsed time is doubled, so the flare fades from 1.5 to 0 within 0.5 s of the start.
			Casting.GetComponent<LensFlare>().brightness = Mathf.Lerp(1.5f,0f, -(_lastTime - Time.time) * 2);
			Casting.GetComponent<ParticleSystem>().enableEmission = false;
			gameObject.GetComponent<ParticleSystem>().enableEmission = true;
			transform.parent = null;
			transform.position = new Vector3(Target.x, Target.y, 11);
			LifeTime -= Time.deltaTime;
			if (_lifeTimeSec >= LifeTime)
				_lifeTimeSec--;
		}
		
		if (LifeTime <= 0)
		{
			if (!_checkSound)
			{
				StartCoroutine(SoundBox.StopEffectDamping(gameObject));
				_checkSound = true;
			}
			gameObject.GetComponent<ParticleSystem>().enableEmission = false;
			LifeTime -= Time.deltaTime;
			StartCoroutine(SoundBox.StopEffectDamping(gameObject));
			if (LifeTime <= -2)
				Destroy(gameObject);
		}
	}
}
