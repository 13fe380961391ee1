/*
 * Applies the current language from Main to a text object: its text, its x position and its x
 * scale. It runs on Start and each time the object is enabled, so toggled menus pick up a language
 * change.
 */
using UnityEngine;

[AddComponentMenu ("OneMagicYear/Language")]
public class SetTextLanguage : MonoBehaviour {

	public float EngPosX;
	public float RusPosX;

	public float EngScaleX;
	public float RusScaleX;

	public string EngText;
	public string RusText;

	void Start () {

		ChangeLanguage();

	}

	void OnEnable () {
		
		ChangeLanguage();

	}

	public void ChangeLanguage () {

		// Only the languages "Eng" and "Rus" are handled. With any other value the object is left
		// unchanged.
		if(Main.Language == "Eng"){
			// On a button, the position moves the button itself, but the scale applies to its
			// first child, the label, so a button needs at least one child.
			if(gameObject.GetComponent<Button>() != null){
				GameObject btnText = gameObject.transform.GetChild(0).gameObject;
				
				// A value of 0 means keep the current value, so position or scale x can never be
				// set to exactly 0.
				if(EngPosX != 0){
					gameObject.transform.localPosition = new Vector3(EngPosX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				
				if(EngScaleX != 0){
					btnText.transform.localScale = new Vector3(EngScaleX, btnText.transform.localScale.y, btnText.transform.localScale.z);
				}
			}else{
				if(EngPosX != 0){
					gameObject.transform.localPosition = new Vector3(EngPosX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				
				if(EngScaleX != 0){
					gameObject.transform.localScale = new Vector3(EngScaleX, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
				}
			}

			// The TextMesh is read from this object itself, so buttons must also carry one.
			gameObject.GetComponent<TextMesh>().text = EngText;
		}else if(Main.Language == "Rus"){
			if(gameObject.GetComponent<Button>() != null){
				GameObject btnText = gameObject.transform.GetChild(0).gameObject;
				
				if(RusPosX != 0){
					gameObject.transform.localPosition = new Vector3(RusPosX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				
				if(RusScaleX != 0){
					btnText.transform.localScale = new Vector3(RusScaleX, btnText.transform.localScale.y, btnText.transform.localScale.z);
				}
			}else{
				if(RusPosX != 0){
					gameObject.transform.localPosition = new Vector3(RusPosX, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}

				if(RusScaleX != 0){
					gameObject.transform.localScale = new Vector3(RusScaleX, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
				}
			}

			gameObject.GetComponent<TextMesh>().text = RusText;
		}

	}

}
