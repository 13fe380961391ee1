/*
 * Holds the inspector-set data for one staff in the shop: its price, ownership and availability,
 * stat bonuses, and atlas UV corners for the normal and selected icons.
 */
using UnityEngine;
[System.Serializable]
public class Magestaff {

	public int Id;

	public string NameEng;
	public string NameRus;

	public int CrystalsCost;

	public GameObject StaffPrefab;

	public bool Bought;
	public bool Avilable;

	public float AddDamageFactor;
	public int AddMana;
	public float AddManaRegFactor;

	public Vector2[] AtlasUv = new Vector2[4];
	public Vector2[] AtlasUvSelected = new Vector2[4];
}
