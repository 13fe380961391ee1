using UnityEngine;

/// <summary>
/// Button component for menu objects; Method holds a name string and nothing here reads it.
/// </summary>
[AddComponentMenu("OneMagicYear/Button")]
public class Button : MonoBehaviour {
	public string Method;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
