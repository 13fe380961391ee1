/*
 * Flashes a selection border by fading its vertex alpha in and out, then destroys the border one
 * second after Awake.
 */
using UnityEngine;

public class SelectMonsterBorder : MonoBehaviour {

	private float _lastTime;
	private Color[] _col = new Color[4];

	void Awake () {
		
		_lastTime = Time.time;

	}

	void Update () {
		
		for(int i = 0; i < 4; i++){
			// PingPong of the time times 8 goes from 0 to 1 and back every 0.25 seconds, which
			// gives about four blinks.
			_col[i] = Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), Mathf.PingPong((Time.time - _lastTime) * 8, 1));
		}
		gameObject.GetComponent<MeshFilter>().mesh.colors = _col;

		if(Time.time - _lastTime > 1){
			Destroy(gameObject);
		}

	}
}
