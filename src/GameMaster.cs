/*
 * Clones the Main prefab on Awake unless an object named Main already exists.
 */
using UnityEngine;
using System;

public class GameMaster : MonoBehaviour {
	public GameObject Main;
	
	void Awake () {
		if(!GameObject.Find("Main")) {
			var newMain = Instantiate(this.Main);
			newMain.name = "Main";
		}
    }
}
