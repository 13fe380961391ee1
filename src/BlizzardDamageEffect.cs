/*
 * Pulses an optional lens flare and destroys its object once LifeTime has passed, but only after
 * the spawner sets CanBeDestroyed.
 */
using UnityEngine;

public class BlizzardDamageEffect : MonoBehaviour
{
	public float LifeTime;
	public bool CanBeDestroyed;

	private float _lastTime;

	void Start()
	{
		_lastTime = Time.time;
	}

	void Update()
	{
		if (GetComponent<LensFlare>() != null)
		{
			GetComponent<LensFlare>().brightness = Mathf.PingPong((Time.time - _lastTime) * 4, 0.5f);
		}

		if (CanBeDestroyed && Time.time - _lastTime >= LifeTime)
		{
			Destroy(gameObject);
		}
	}
}
