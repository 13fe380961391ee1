/*
 * On Awake, paints each reward star from one of two neighbouring atlas cells, depending on whether
 * PlayerPrefs has a RewardGranted key for that star's index.
 */
using UnityEngine;

public class RewardsWindow : MonoBehaviour {
	
	
	public GameObject[] Stars;
	
	void Awake(){
		for(var x = 0; x < this.Stars.Length; x++){
			
			// The key is the index appended to the name, e.g. RewardGranted2 for the third star;
			// only the key's presence is checked, not its stored value.
			if(PlayerPrefs.HasKey("RewardGranted"+x)){
				Vector2[] uvCoords = new Vector2[4]{new Vector2(0.5f, 0f), new Vector2(0.625f, 0f), new Vector2(0.5f, 0.125f), new Vector2(0.625f, 0.125f)};
				Stars[x].GetComponent<MeshFilter>().mesh.uv  = uvCoords;
			}else{
				Vector2[] uvCoords = new Vector2[4]{new Vector2(0.625f, 0f), new Vector2(0.75f, 0f), new Vector2(0.625f, 0.125f), new Vector2(0.75f, 0.125f)};
				Stars[x].GetComponent<MeshFilter>().mesh.uv  = uvCoords;
			}
		}
		
	}
}
