using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public bool UseAlternateSounds;

	public AudioClip[] LevelSounds;

	public AudioClip[] AlternateLevelSounds;

	public AudioClip LevelStart;

	// Audio clip for the 'kitchen whistle' on each level.

	public AudioClip EntranceSound;

	public AudioSource EntranceSoundSource;

	// Audio clip for the sucess sound effect.

	public AudioClip SuccessNormal;

	public AudioClip SuccessPerfect;

	// Audio clip for the caught sound effect.

	public AudioClip Caught;

	// Audio clip for the failed sound effect.

	public AudioClip Failed;

	// Audio clip for the joke sound effect.

	public AudioClip Joke;

	// Audio Source for the level's background music.
	public AudioSource LevelMusicSource;

	// Audio source for the 'score' sounds (success, failed, etc)

	public AudioSource EffectsMusicSource;

	public AudioClip EntranceClap;

	public AudioSource ChangeVolume;

	public AudioSource HoverSound;

	public AudioSource ClickSound;

	// Fix for garbled audio glitch

	public bool OneTime = false;

	public bool IsEntry = false;

	/// <summary>
	/// Scenes other than Entry open with the clap. With audio off at start, OneTime is set so later
	/// music starts without the 15-second delay.
	/// </summary>
	private void Start()
	{
		if (!IsEntry)
		{
			PlayEffectsMusic(EntranceClap);
		}
		if (!Level.AudioEnabled)
		{
			OneTime = true;
		}	
	}

	// This doesn't return the level, it returns the background music clip.
	internal AudioClip GetLevelMusic()
	{
		// Only index 1 is read, so each clip array needs at least two entries.
		return UseAlternateSounds ? AlternateLevelSounds[1] : LevelSounds[1];
	}

	internal void StopAllSounds()
	{
		LevelMusicSource.Stop();
		EffectsMusicSource.Stop();
		StopEntranceMusic();
	}

	internal void PlayLevelMusic()
	{
		// Only the first call outside Entry waits 15 seconds. Invoke finds PlayMusic by name, so
		// renaming that method stops the delayed start.
		if (!OneTime && !IsEntry)
		{
			OneTime = true;
			Invoke ("PlayMusic", 15);
		}
		else
		{
			PlayMusic();
		}
	}

	internal void PlayMusic()
	{
		// After the audio level setting is clicked, a volume preview plays and music starts even
		// when MusicEnabled is false.
		if (Control.LastClick == SettingKey.AudioLevel)
		{
			ChangeVolume.volume = Level.MusicLevel * Level.AudioLevel;
			ChangeVolume.Play();
			StartMusic();
		}
		else if(Level.MusicEnabled)
		{
			StartMusic();
		}
	}

	internal void StartMusic()
	{
		LevelMusicSource.clip = GetLevelMusic();
		LevelMusicSource.volume = Level.MusicLevel * Level.AudioLevel;
		if(!LevelMusicSource.isPlaying)
			LevelMusicSource.Play();
	}

	internal void TurnMusicOnWithVolume()
	{
		LevelMusicSource.clip = GetLevelMusic();
		LevelMusicSource.volume = Level.MusicLevel * Level.AudioLevel;
		if (!Level.MusicEnabled)
		{
			LevelMusicSource.Play();
		} else
		{
			LevelMusicSource.volume = Level.MusicLevel * Level.AudioLevel;
		}
	}

	internal void PlayEntranceMusic()
	{
		EntranceSoundSource.clip = EntranceSound;
		EntranceSoundSource.volume = Level.MusicLevel * Level.AudioLevel;
		if(!EntranceSoundSource.isPlaying)
			EntranceSoundSource.Play();
	}

	internal void StopEntranceMusic()
	{
		EntranceSoundSource.Stop();
	}

	internal void PlayJokeMusic()
	{
		// Background music stops before the effect, and it is not restarted here.
		LevelMusicSource.Stop();
		PlayEffectsMusic(Joke);
	}

	internal void PlayCaughtMusic()
	{
		LevelMusicSource.Stop();
		PlayEffectsMusic(Caught);
	}

	internal void PlayFailedMusic()
	{
		LevelMusicSource.Stop();
		PlayEffectsMusic(Failed);
	}

	internal void PlaySuccess(bool perfect)
	{
		LevelMusicSource.Stop();
		if (perfect)
		{
			PlayEffectsMusic(SuccessPerfect);
		}
		else
		{
			PlayEffectsMusic(SuccessNormal);
		}
	}

	private void PlayEffectsMusic(AudioClip clip)
	{
		// Effects are gated by MusicEnabled and use the music volume. The single source cuts off
		// any effect still playing.
		if (Level.MusicEnabled)
		{
			EffectsMusicSource.volume = Level.MusicLevel * Level.AudioLevel;
			EffectsMusicSource.clip = clip;
			EffectsMusicSource.Play();
		}
	}
}
