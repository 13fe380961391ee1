/*
 * Prepares the spell window on Start by hiding the selection border, learn button and price. It
 * then textures each spell tile from Main's spell data, and gives every unavailable spell one
 * fixed atlas cell instead.
 */
using UnityEngine;

public class MagicWindow : MonoBehaviour {
	
	public GameObject[] Spells = new GameObject[16];
	public GameObject LearnButton;
	public GameObject LearnEffect;
	public GameObject CrystalsPriceCount;
	public GameObject NameText;
	public GameObject InfoText;
	public GameObject SelectBorder;
	public GameObject SelectedMagic;
	
	private GameObject _main;
	
	
	
	void Awake(){

	}
	
	// Use this for initialization
	void Start () {
		SelectBorder.SetActiveRecursively(false);
		LearnButton.SetActiveRecursively(false);
		CrystalsPriceCount.SetActiveRecursively(false);
		
		_main = GameObject.Find("Main");
		
		// The bound is Main's spell count, so the 16-element Spells array must be at least that
		// long.
		for(var x = 0; x < _main.GetComponent<Main>().Spells.Length; x++){
			if(!_main.GetComponent<Main>().Spells[x].Avilable){
				// These are the four corner UVs of one 0.125-wide atlas cell spanning u 0.875 to 1
				// and v 0.375 to 0.5.
				Vector2[] uvCoords = new Vector2[4]{new Vector2(0.875f, 0.375f), new Vector2(1f, 0.375f), new Vector2(0.875f, 0.5f), new Vector2(1f, 0.5f)};
				Spells[x].GetComponent<MeshFilter>().mesh.uv  = uvCoords;
			}else{
				Spells[x].GetComponent<MeshFilter>().mesh.uv = _main.GetComponent<Main>().Spells[x].AtlasUv;
			}
		}
	}
}
