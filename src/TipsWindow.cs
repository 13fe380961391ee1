using UnityEngine;

public class TipsWindow : MonoBehaviour {
	
	/// <summary>
	/// Holds tip display objects and indices; no logic here.
	/// </summary>
	public GameObject TipsPointer;
	public GameObject TipsText;
	public GameObject TipsWindowTransform;
	public GameObject TipsWindowButton;
	
	public int CurTip;
	public int NextTip;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
