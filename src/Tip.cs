/*
 * Holds one tutorial tip: its bilingual text, window position, pointer corner, the id of the next
 * tip, and whether it has been shown.
 */
using UnityEngine;

[System.Serializable]
public class Tip {

	public enum PointerDir{
		TopLeft,
		TopRight,
		DownLeft,
		DownRight,
		None
	}

	public int Id;
	public string EngText;
	public string RusText;
	public Vector2 WindowPosition;
	public PointerDir PointerDirection;
	public int NextTip;
	public bool Collider;

	public bool Shown;

}
