/*
 * Holds one spell's inspector data: how it targets, the player animation to play, damage, level,
 * crystal price, learned state, mana cost, cooldown, slot and icon.
 */
using UnityEngine;

[System.Serializable]
public class Spell {

	/// <summary>
	/// Sets whether the spell goes on a chosen target, an area, or the player.
	/// </summary>
	public enum Type{
		OnTarget,
		OnArea,
		OnPlayer
	}

	public Type SkillType;

	public string PlayerAnimation;

	public int Id;

	public string NameEng;
	public string NameRus;

	public int Damage;

	public int Level;
	public int CrystalsCost;

	public bool Learned;
	public bool Avilable;

	public GameObject SpellEffect;

	public int InSlotNow;

	public int ManaCost;
	public int Cooldown;

	public Vector2[] AtlasUv = new Vector2[4];

}
