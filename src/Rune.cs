/*
 * Holds the inspector data for one rune: its effect prefab, crystal price, whether it is bought or
 * selected, its slot, and its icon.
 */
using UnityEngine;
[System.Serializable]
public class Rune {

	public int Id;

	public string NameEng;
	public string NameRus;

	public string DescriptionEng;
	public string DescriptionRus;

	public GameObject RuneEffect;

	public int CrystalCost;

	public bool Selected;
	public bool Avilable;

	public bool Bought;

	public int InSlotNow;

	public Vector2[] AtlasUv = new Vector2[4];

}
