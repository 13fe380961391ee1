/*
 * Applies damage over time to TargetEnemy: TimeEffect counts down and each whole second passed
 * deals Damage, e.g. 5 ticks at 4, 3, 2 and 1. Below zero emission stops, and below -2 the object
 * is destroyed; the enemy's death jumps TimeEffect to -1.
 */
using UnityEngine;

public class WallOfFireTimed : MonoBehaviour {

	public int Damage;
	public GameObject TargetEnemy;
	public float TimeEffect;
	float _lastTimeEffect;
		
	// Use this for initialization
	void Start () {
		_lastTimeEffect = TimeEffect - 1;
	}
	
	// Update is called once per frame
	void Update () {
		if (TargetEnemy != null)
		{
			TimeEffect -= Time.deltaTime;
			if (_lastTimeEffect >= TimeEffect && TimeEffect > 0)
			{
				TargetEnemy.GetComponent<Enemy>().TakeDamage(Damage);
				_lastTimeEffect -= 1;
			}
			if (TimeEffect < 0)
			{
				gameObject.GetComponent<ParticleSystem>().enableEmission = false;
				if (TimeEffect < -2)
					Destroy(gameObject);
			}
			if (TargetEnemy.GetComponent<Enemy>().IsDead && TimeEffect > -1)
				TimeEffect = -1;
		}
	}
}
