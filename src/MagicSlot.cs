/*
 * Counts a spell slot's cooldown down each frame, spinning the cooldown overlay while it runs and
 * hiding the overlay once the count is no longer positive. SetCooldown starts the countdown.
 */
using UnityEngine;

public class MagicSlot : MonoBehaviour {

    public int SlotId;
    public int SpellId;	
	public GameObject SpellTexture;
	public GameObject CooldownTexture;
	
	private float _lastTime;
	public float Cooldown = 0f;
	private float _spellCooldown;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Cooldown > 0f){
			CooldownTexture.renderer.enabled = true;
			Cooldown -= Time.deltaTime;
			
			// The rotation fraction is the time elapsed since lastTime divided by the full
			// cooldown; with a 2s cooldown, 1s in gives Lerp 0.5, or 180 degrees.
			CooldownTexture.transform.eulerAngles = new Vector3(CooldownTexture.transform.eulerAngles.x, CooldownTexture.transform.eulerAngles.y, Mathf.Lerp(0, 360, (Time.time - _lastTime) * (1/_spellCooldown)));
				
			// Below 0.3 seconds remaining, Play is called for the hide animation on every frame
			// until Cooldown drops to zero.
			if(Cooldown < 0.3f){
				CooldownTexture.animation.Play("SlotCooldownHide");
			}
		}
		else
		{
			CooldownTexture.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// The cooldown is stored twice: Cooldown is decremented, while _spellCooldown keeps the full
	/// length for the rotation fraction.
	/// </summary>
	public void SetCooldown(float cooldown, float lastTime){
		Cooldown = cooldown;
		_lastTime = lastTime;
		_spellCooldown = cooldown;
		CooldownTexture.animation.Play("SlotCooldownShow");
	}
}
