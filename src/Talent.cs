/*
 * Holds one talent: its bilingual text, the uses needed to learn it against uses so far, and its
 * icon.
 */
using UnityEngine;
[System.Serializable]
public class Talent {

	public int Id;

	public string NameEng;
	public string NameRus;

	public string DescriptionEng;
	public string DescriptionRus;

	public int UsesToLearn;
	public int CurUses;

	public bool Learned;

	public Vector2[] AtlasUv = new Vector2[4];

}
