using UnityEngine;

/// <summary>
/// Stationary orb at Target that zaps one living monster within 5 units at each interval for
/// LifeTime seconds.
/// </summary>
public class Pyroball : MonoBehaviour {

	public Vector3 Target;
	public int Damage;
	public float LifeTime;
	float _lifeTimeSec;
	public GameObject Sphere;
	float
		_lastTime,
		_lineWidth;
	bool _startCasting;
	GameObject _monsters;
	
	// Use this for initialization
	void Awake()
	{
		_lastTime = Time.time;
		_monsters = GameObject.Find("Monsters");
	}

	void Start () {
		// First zap happens one second after the cast begins. Later zaps follow every 1 s, or
		// every 0.5 s with talent 2.
		_lifeTimeSec = (LifeTime - 1);
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime >= 0.6f &&!_startCasting)
			_startCasting = true;
		
		if (_startCasting)
		{
			transform.parent = null;
			transform.position = Target;
			if (LifeTime >= 0)
			{
				Sphere.animation.Play();
				Sphere.transform.localScale = new Vector3(1,1,1);
			}
			Sphere.transform.Rotate(Vector3.right*Time.deltaTime*100, Space.World);
			Sphere.transform.Rotate(Vector3.forward*Time.deltaTime*100, Space.World);
			LifeTime -= Time.deltaTime;
			if (_lifeTimeSec >= LifeTime)
			{
				for(int i = 0; i < _monsters.GetComponent<Level>().CurrentMonster.Count; i++)
				{
					if (_monsters.GetComponent<Level>().CurrentMonster[i] != null)
					{
						if (Vector3.Distance(transform.position, _monsters.GetComponent<Level>().CurrentMonster[i].transform.position) <= 5 && _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>() && !(_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().IsDead))
						{
							SoundBox.PlaySoundEffectStat(13);
							_monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TakeDamage(Damage);
							Sphere.GetComponent<LineRenderer>().SetPosition(0 , Sphere.transform.position);
							Sphere.GetComponent<LineRenderer>().SetPosition(1 , _monsters.GetComponent<Level>().CurrentMonster[i].GetComponent<Enemy>().TargetPivot.transform.position);
							_lineWidth = 1;
							Sphere.GetComponent<LineRenderer>().SetWidth(_lineWidth, _lineWidth);
							// Setting i to Count ends the loop, so each interval hits at most one
							// monster, the first in list order.
							i = _monsters.GetComponent<Level>().CurrentMonster.Count;
						}
					}
				}
				if (Main.TalentLearned[2])
					_lifeTimeSec -= 0.5f;
				else _lifeTimeSec -= 1;
			}
			// The beam drawn on a hit thins from width 1 to 0 over 0.5 s.
			if (_lineWidth > 0)
				_lineWidth -= Time.deltaTime * 2;
			else _lineWidth = 0;
			Sphere.GetComponent<LineRenderer>().SetWidth(_lineWidth, _lineWidth);
		}

		// Once LifeTime runs out the orb plays its destroy animation and is removed half a second
		// later, as LifeTime then falls twice a frame.
		if (LifeTime <= 0)
		{
			LifeTime -= Time.deltaTime;
			Sphere.animation.Play("PyroballDestroy");
			if (LifeTime <= -1)
				Destroy(gameObject);
		}
	}
}
