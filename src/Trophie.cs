/*
 * Shows a trophy object. Dropped in a level, it takes its level rotation and scale and spins, and
 * TakeTrophie shrinks and removes it. PlayAnim starts its default animation only when nothing is
 * already playing.
 */
using UnityEngine;
using System.Collections;

public class Trophie : MonoBehaviour {

	public enum TrType{
		None,
		GoblinHead,
		ManaPotion,
		BookCase,
		KingsShield,
		PandoraBox,
		NebulousSphere
	}

	public Vector3 RotateLevel;
	public Vector3 ScaleLevel;

	public TrType TrophieType;

	public bool IsInLevel;

	private Vector3 _scaleStep;

	public void PlayAnim () {
		
		if(!animation.isPlaying){
			animation.Play();
		}

	}

	void Start () {
		// Trophies that are not in the level keep their own transform, and they do not spin.
		if(IsInLevel){
			transform.rotation = Quaternion.Euler(RotateLevel);
			transform.localScale = ScaleLevel;
		}
	}

	void Update () {
		if(IsInLevel){
			// The mana potion spins about the vertical axis, and every other type spins about its
			// forward axis.
			if(TrophieType == TrType.ManaPotion){
				gameObject.transform.Rotate(Vector3.down * Time.deltaTime * 150);
			}else{
				gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * 150);
			}
		}
	}

	public IEnumerator TakeTrophie () {

		// Removing the collider first stops the trophy from being collected twice.
		Destroy(gameObject.collider);

		_scaleStep = new Vector3(gameObject.transform.localScale.x * 0.1f, gameObject.transform.localScale.y * 0.1f, gameObject.transform.localScale.z * 0.1f);

		GameObject eff = (GameObject)Instantiate(Resources.Load("TrophieTaken"), transform.position, Quaternion.identity);

		SoundBox.PlaySoundEffectStat(4);

		// Ten steps of 10% of the starting scale, about 0.015 seconds apart, shrink the trophy.
		// Scale is then set to exactly zero so that rounding leaves nothing visible.
		for(int i = 0; i < 10; i++){
			yield return new WaitForSeconds(0.015f);
			gameObject.transform.localScale -= _scaleStep;
		}

		gameObject.transform.localScale = Vector3.zero;
		// The effect is parented to the trophy so that it is destroyed with it half a second
		// later.
		eff.transform.parent = gameObject.transform;

		yield return new WaitForSeconds(0.5f);

		Destroy(gameObject);

	}
}
