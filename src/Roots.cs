/*
 * Roots Target in place. After 0.6 s it moves 0.4 below the target, sets the Enemy's Roots flag,
 * shows the mesh and plays its animation. One second before Duration ends, or sooner if the enemy
 * dies or its Roots flag is cleared, the animation plays once in reverse. Removal and clearing the
 * flag still wait for the full Duration.
 */
using UnityEngine;

public class Roots : MonoBehaviour {

	public int Damage;
	public float Duration;
	public Transform Target;
	public GameObject Casting, Mesh;
	float _lastTime;
	bool _startCasting, _animCond;
	
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		Mesh.GetComponent<SkinnedMeshRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
		{
			_lastTime = Time.time;
			_startCasting = true;
			gameObject.transform.position = new Vector3(Target.transform.position.x, Target.transform.position.y  - 0.4f, Target.transform.position.z);
			Target.GetComponent<Enemy>().Roots = true;
			Casting.GetComponent<ParticleEmitter>().emit = false;
			Mesh.GetComponent<SkinnedMeshRenderer>().enabled = true;
			animation.Play();
		}

		if (_startCasting && Target != null)
		{
			if (Time.time - _lastTime >= Duration - 1 || Target.GetComponent<Enemy>().IsDead || !Target.GetComponent<Enemy>().Roots)
			{
				if (!_animCond)
				{
					// Speed -1 with time set to the clip length plays the animation backwards from
					// its final frame; _animCond keeps this from restarting each frame.
					animation["Roots"].speed = -1;
					animation["Roots"].time = animation["Roots"].length;
					animation.Play();
					_animCond = true;
				}
				if (Time.time - _lastTime >= Duration)
				{
					Target.GetComponent<Enemy>().Roots = false;
					Destroy(gameObject);
				}
			}
		}
	}
}
