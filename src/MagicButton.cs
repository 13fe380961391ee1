using UnityEngine;

public class MagicButton : MonoBehaviour
{
    /// <summary>
    /// Public field so Unity serializes it and shows it in the Inspector.
    /// </summary>
    public int Id;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
