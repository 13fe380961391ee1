/*
 * Checks SoundBox music switching, fading and pausing by reading the audio sources on its child
 * objects after timed runs.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	[Fact]
	public void APlayingTrackFadesBeforeTheNextOne()
	{
		Play.Fresh();
		SoundBox sound = Play.ToMenu().GetComponent<SoundBox>();
		// The menu plays Music2, so track 5 waits for it to fade: at 0.5 s the old clip is
		// quieter, and by 1.1 s Music5 plays at volume 1.
		sound.PlayMusic(5, true);
		Host.Run(0.5f);
		Assert.Equal("Music2", sound.SoundMusic.audio.clip.name);
		Assert.True(sound.SoundMusic.audio.volume < 0.7f);
		Host.Run(0.6f);
		Assert.Equal("Music5", sound.SoundMusic.audio.clip.name);
		Assert.Equal(1, sound.SoundMusic.audio.volume);
	}

	[Fact]
	public void LeavingTheRespiteFadesItsMusicOut()
	{
		SoundBox sound = Respite.Arrive().GetComponent<SoundBox>();
		Assert.True(sound.SoundMusic.audio.isPlaying);
		Respite.Open("MainMenu");
		// Leaving fades the respite music, and it stops within 0.3 s.
		Host.Run(0.1f);
		Assert.True(sound.SoundMusic.audio.volume < 1);
		Host.Run(0.2f);
		Assert.False(sound.SoundMusic.audio.isPlaying);
	}

	[Fact]
	public void ALevelPlaysItsMusicAndAmbientAndPauseMutesByPitch()
	{
		Level level = Day.Enter(3);
		SoundBox sound = Play.Main.GetComponent<SoundBox>();
		Assert.Equal("Music1", sound.SoundMusic.audio.clip.name);
		Assert.Equal("Music3", sound.SoundAmbient.audio.clip.name);
		Assert.True(sound.SoundAmbient.audio.isPlaying && sound.SoundAmbient.audio.loop);
		SoundBox.PlayMonsterSound(2);
		Assert.InRange(sound.SoundMonsters.audio.pitch, 0.8f, 1.2f);
		Assert.Equal("MonsterSound2", sound.SoundMonsters.audio.OneShots[^1].name);
		// Escape pauses the level by setting every source's pitch to 0, and a second Escape sets
		// them back to 1.
		Host.Key(KeyCode.Escape);
		foreach (GameObject source in new[] { sound.SoundMusic, sound.SoundEffects, sound.SoundAmbient, sound.SoundMonsters })
			Assert.Equal(0, source.audio.pitch);
		Host.Key(KeyCode.Escape);
		foreach (GameObject source in new[] { sound.SoundMusic, sound.SoundEffects, sound.SoundAmbient, sound.SoundMonsters })
			Assert.Equal(1, source.audio.pitch);
	}
}
