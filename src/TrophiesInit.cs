/*
 * Shows each shelf trophy only if its saved key is 1. The array index must match the trophy
 * number, and an absent key reads as 0, which hides the trophy.
 */
using UnityEngine;

public class TrophiesInit : MonoBehaviour {

	public GameObject[] Trophies;

	void Awake () {

		for(int i = 0; i < Trophies.Length; i++){
			if(PlayerPrefs.GetInt("TrophieOpen" + i) == 1){
				Trophies[i].SetActiveRecursively(true);
			}else{
				Trophies[i].SetActiveRecursively(false);
			}
		}

	}
}
