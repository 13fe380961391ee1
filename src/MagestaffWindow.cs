/*
 * Sets up the staff window on Start by hiding the selection and purchase controls. It then paints
 * each staff mesh from the staff atlas coordinates on the Main object, and paints the current
 * staff with its selected variant.
 */
using UnityEngine;

public class MagestaffWindow : MonoBehaviour {
	
	public GameObject[] Staffs = new GameObject[4];
	public GameObject BuyButton;
	public GameObject SelectButton;
	public GameObject CrystalsPriceCount;
	public GameObject NameText;
	public GameObject InfoText;
	public GameObject SelectBorder;
	public GameObject SelectedStaff;
	
	private GameObject _main;
	
	// Use this for initialization
	void Start () {
		SelectBorder.SetActiveRecursively(false);
		BuyButton.SetActiveRecursively(false);
		SelectButton.SetActiveRecursively(false);
		CrystalsPriceCount.SetActiveRecursively(false);
		
		_main = GameObject.Find("Main");
		
		// The loop bound comes from Main's staff list, so the Staffs array here needs at least
		// that many entries.
		for(var x = 0; x < _main.GetComponent<Main>().Staffs.Length; x++){
			Staffs[x].GetComponent<MeshFilter>().mesh.uv = _main.GetComponent<Main>().Staffs[x].AtlasUv;
		}
		
		// This runs after the loop so the current staff's selected UVs overwrite the normal ones
		// set above.
		Staffs[_main.GetComponent<Main>().CurrentStaff].GetComponent<MeshFilter>().mesh.uv = _main.GetComponent<Main>().Staffs[_main.GetComponent<Main>().CurrentStaff].AtlasUvSelected;
	}
}
