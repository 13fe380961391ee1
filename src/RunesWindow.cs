/*
 * Builds the rune window on Start. It hides unavailable runes and textures the rest from Main's
 * rune data. Each rune whose InSlotNow is 0 or 1 is copied into the matching slot, and its index
 * is recorded on that slot's MagicButton. The selection border, buy button and price group are
 * hidden last.
 */
using UnityEngine;

public class RunesWindow : MonoBehaviour {
	
	public GameObject[] Runes;
	public GameObject[] RuneSlots = new GameObject[2];
	public GameObject BuyButton;
	public GameObject CrystalsPriceCount;
	public GameObject NameText;
	public GameObject InfoText;
	public GameObject SelectBorder;
	public GameObject SelectedRune;
	
	private GameObject _main;
	
	
	void Awake(){

	}
	
	// Use this for initialization
	void Start () {
		
		_main = GameObject.Find("Main");
		
		for(var x = 0; x < _main.GetComponent<Main>().Runes.Length; x++){
			
			if(!_main.GetComponent<Main>().Runes[x].Avilable){
				// Unavailable runes are deactivated but still go through the slot checks below.
				Runes[x].SetActiveRecursively(false);
			}else{
				
				Runes[x].GetComponent<MeshFilter>().mesh.uv = _main.GetComponent<Main>().Runes[x].AtlasUv;
			}
			
			if(_main.GetComponent<Main>().Runes[x].InSlotNow == 0){
				// The copy takes the slot's x and y, keeps the rune's own z, and is rotated 180
				// degrees about y.
				var newRune = (GameObject)Instantiate(Runes[x], new Vector3(RuneSlots[0].transform.position.x, RuneSlots[0].transform.position.y, Runes[x].transform.position.z), Quaternion.Euler(0, 180, 0));
				// The copy has its collider destroyed, so it takes no physics or mouse hits.
				Destroy(newRune.collider);
				newRune.transform.parent = RuneSlots[0].transform;
				
				// If several runes report the same slot, the last index in the loop ends up as the
				// Id, and every copy is parented under that slot.
				RuneSlots[0].GetComponent<MagicButton>().Id = x;
				
			}
			
			if(_main.GetComponent<Main>().Runes[x].InSlotNow == 1){
				RuneSlots[1].GetComponent<MagicButton>().Id = x;
				var newRune = (GameObject)Instantiate(Runes[x], new Vector3(RuneSlots[1].transform.position.x, RuneSlots[1].transform.position.y, Runes[x].transform.position.z), Quaternion.Euler(0, 180, 0));
				Destroy(newRune.collider);
				newRune.transform.parent = RuneSlots[1].transform;
			}
			
		}
		
		SelectBorder.SetActiveRecursively(false);
		BuyButton.SetActiveRecursively(false);
		// This hides the price counter's parent rather than the counter alone, so anything grouped
		// under that parent is hidden too.
		CrystalsPriceCount.transform.parent.gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
