/*
 * Plays music, ambient sound, GUI sounds, effects and monster sounds through separate audio
 * sources. Awake copies the inspector references into static fields, so the static play methods
 * work only after a SoundBox has woken. Music changes fade the old track out before the new clip
 * starts. The effect and ambient fades leave the volume lowered.
 */
using UnityEngine;
using System.Collections;

public class SoundBox : MonoBehaviour {

	public GameObject SoundMusic;
	public static GameObject SoundMusicStat;

	public GameObject SoundEffects;
	public static GameObject SoundEffectsStat;

	public GameObject SoundAmbient;

	public GameObject SoundGUI;

	public GameObject SoundMonsters;
	private static GameObject _soundMonstersStat;

	public AudioClip[] Music;
	public AudioClip[] Effects;
	public static AudioClip[] EffectsStat;
	public AudioClip[] MonstersSounds;
	public static AudioClip[] MonstersSoundsStat;

	public AudioClip[] GUISound;

	public int MainVolume;

	void Awake () {
		_soundMonstersStat = SoundMonsters;

		SoundEffectsStat = SoundEffects;
		SoundMusicStat = SoundMusic;

		EffectsStat = Effects;

		MonstersSoundsStat = MonstersSounds;

		// The saved volume is 0 to 5 steps of 0.2, and it defaults to 3, which is 0.6 of full
		// volume.
		MainVolume = 3;

		if(PlayerPrefs.HasKey("MainVolume")){
			MainVolume = PlayerPrefs.GetInt("MainVolume");
		}
		AudioListener.volume = MainVolume * 0.2f;
	}

	public void PlayMusic (int id, bool loop) {

		// The loop flag is set at once, even when the current track is still fading, so it also
		// applies to the track that is fading out.
		SoundMusic.audio.volume = 1;

		if(!loop){
			SoundMusic.audio.loop = false;
		}else{
			SoundMusic.audio.loop = true;
		}

		// A track that is playing fades out over about a second before the new clip starts. A
		// silent source starts the new clip right away.
		if(SoundMusic.audio.isPlaying){
			StartCoroutine(MusicAudioDamping(id));
		}else{
			SoundMusic.audio.clip = Music[id];
			SoundMusic.audio.Play();
		}
	}

	public void PlayAmbientMusic(int id, bool loop){
		SoundAmbient.audio.volume = 0.7f;

		if(!loop){
			SoundAmbient.audio.loop = false;
		}else{
			SoundAmbient.audio.loop = true;
		}
		// Ambient clips are taken from the Music array.
		SoundAmbient.audio.clip = Music[id];
		SoundAmbient.audio.Play();
	}

	public void StopAmbientMusic () {

		StartCoroutine(StopEffectDamping(SoundAmbient));

	}

	/// <summary>
	/// Fades out in ten steps of 0.1 over about 0.2 seconds, then restores full volume so the next
	/// track starts audible.
	/// </summary>
	public IEnumerator StopMusic () {
		for(int i = 0; i < 10; i++){
			SoundMusic.audio.volume -= 0.1f;
			yield return new WaitForSeconds(0.02f);
		}
		SoundMusic.audio.Stop();
		SoundMusic.audio.volume = 1;
	}

	public static void StopMusicStat () {

		// Only mutes the source. The clip keeps playing, and the next PlayMusic restores the
		// volume.
		SoundMusicStat.GetComponent<AudioSource>().volume = 0;

	}

	public void PlayGUISound (int id) {
		SoundGUI.audio.PlayOneShot(GUISound[id]);
	}

	public void PlaySoundEffect (int id) {

		SoundEffects.audio.PlayOneShot(Effects[id]);

	}

	public static void PlaySoundEffectStat (int id) {

		SoundEffectsStat.audio.PlayOneShot(EffectsStat[id]);

	}

	/// <summary>
	/// Adds an AudioSource only to an object that has none, and plays the clip through it.
	/// </summary>
	public static void PlaySoundEffectStatObj (int id, GameObject source, bool loop) {

		// Reuses the object's AudioSource if it has one, so a new clip replaces the one that was
		// playing on it.
		if (!source.audio)
			source.AddComponent<AudioSource>();

		if (loop) {
			source.audio.loop = true;
		} else {
			source.audio.loop = false;
		}

		source.audio.clip = EffectsStat[id];
		source.audio.Play();

	}

	/// <summary>
	/// Lowers the volume by 0.1 every 0.05 seconds, for 0.5 seconds, then stops the source without
	/// restoring the volume.
	/// </summary>
	public static IEnumerator StopEffectDamping (GameObject source) {
		
		for (int i = 0; i < 10; i++) {
			source.audio.volume -= 0.1f;
			yield return new WaitForSeconds(0.05f);
		}
		source.audio.Stop();
		
	}

	public static void PlayMonsterSound(int id){

		// Every monster sound gets a random pitch between 0.8 and 1.2 on the shared source.
		_soundMonstersStat.audio.pitch = Random.Range(0.8f, 1.2f);
		_soundMonstersStat.audio.PlayOneShot(MonstersSoundsStat[id]);

	}

	IEnumerator MusicAudioDamping (int id) {

		for(int i = 0; i < 10; i++){
			SoundMusic.audio.volume -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		SoundMusic.audio.volume = 1;
		SoundMusic.audio.clip = Music[id];
		SoundMusic.audio.Play();

	}

	public void ChangeSoundVol (float value) {

	}
}
