/*
 * Sets up the talent window. Awake reads the last selected talent index from PlayerPrefs and hides
 * the border. Start, when the first talent is learned, moves the border onto the saved talent and
 * shows its localized text. It then textures every talent tile as learned or locked.
 */
using UnityEngine;

public class TalentsWindow : MonoBehaviour {
	
	public GameObject[] Talents = new GameObject[16];
	public GameObject SelectedTalent;
	public GameObject NameText;
	public GameObject InfoText;
	public GameObject SelectBorder;
	public int LastSelected;
	
	private GameObject _main;
	
	
	void Awake(){
		// GetInt returns 0 when the key is absent, so the first talent is the default selection.
		LastSelected = PlayerPrefs.GetInt("LastSelectedTalent");
		
		SelectBorder.SetActiveRecursively(false);
	}
	
	// Use this for initialization
	void Start () {
		_main = GameObject.Find("Main");
		
		// Only the first talent's Learned flag decides whether the selection is restored, not the
		// Learned flag of the saved talent.
		if(_main.GetComponent<Main>().Talents[0].Learned){
			// The border takes the talent's x and y and keeps its own z.
			SelectBorder.transform.position = new Vector3(Talents[LastSelected].transform.position.x, Talents[LastSelected].transform.position.y, SelectBorder.transform.position.z);
			
			SelectedTalent = Talents[LastSelected];
			
			if(Main.Language == "Eng"){
				NameText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Talents[LastSelected].NameEng;
				InfoText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Talents[LastSelected].DescriptionEng;
			}else if(Main.Language == "Rus"){
				NameText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Talents[LastSelected].NameRus;
				InfoText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Talents[LastSelected].DescriptionRus;
			}
			
			SelectBorder.SetActiveRecursively(true);
			
			
		}
		
		
		
		
		
		for(var x = 0; x < _main.GetComponent<Main>().Talents.Length; x++){
			
			// Null entries in Talents are skipped.
			if(Talents[x] != null){
				if(!_main.GetComponent<Main>().Talents[x].Learned){
					// Every unlearned talent shows the same atlas cell, spanning u 0.75 to 0.875
					// and v 0.375 to 0.5.
					Vector2[] uvCoords = new Vector2[4]{new Vector2(0.75f, 0.375f), new Vector2(0.875f, 0.375f), new Vector2(0.75f, 0.5f), new Vector2(0.875f, 0.5f)};
					Talents[x].GetComponent<MeshFilter>().mesh.uv  = uvCoords;
				}else{
					Talents[x].GetComponent<MeshFilter>().mesh.uv = _main.GetComponent<Main>().Talents[x].AtlasUv;				
				}
				
			}
			
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
