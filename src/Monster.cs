/*
 * Holds the bilingual text, base stats and atlas icon corners for one monster entry.
 */
using UnityEngine;
[System.Serializable]
public class Monster {

	public string NameEng;
	public string NameRus;
	public string DescriptionEng;
	public string DescriptionRus;

	public int Hp;
	public int Damage;
	public float Speed;

	public Vector2[] AtlasUv = new Vector2[4];

}
