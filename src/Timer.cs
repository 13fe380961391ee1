using UnityEngine;

public class Timer : MonoBehaviour {
	
	public GameObject Min;
	public GameObject Sec;
	
	private GameObject _monsters;
	private float _lastTime;
	
	// Use this for initialization
	void Start () {
		_lastTime = Time.time;
		_monsters = GameObject.Find("Monsters");
	}
	
	// Update is called once per frame
	void Update () {
		
		// Minutes and seconds since Start, each two digits; 125 s shows 02 and 05.
		Min.GetComponent<TextMesh>().text = Mathf.Floor((Time.time-_lastTime)/60).ToString("00");
		Sec.GetComponent<TextMesh>().text = Mathf.Floor((Time.time-_lastTime)%60).ToString("00");
		
	}
}
