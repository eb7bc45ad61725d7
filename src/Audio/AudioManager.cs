/*
 * A Unity component that drives FMOD audio and exposes the most recently awakened instance through
 * a static property. On Awake it looks up the master, music and SFX VCAs and restores any volumes
 * saved in PlayerPrefs. It switches the day music object and plays a calendar one-shot on each day
 * change. It reuses one falling-tree event instance, released on destroy, while the sea waves
 * object follows the component's enabled state.
 */
using UnityEngine;
using FMODUnity;

namespace Jalmeria.Audio
{
	public class AudioManager : MonoBehaviour
	{

		/// <summary>
		/// Set only in Awake, so Instance is null until some AudioManager has awoken.
		/// </summary>
		static AudioManager instance;
		public static AudioManager Instance
		{ get { return instance; } }

		public GameObject dayMusic;
		public GameObject seaWavesSound;
		[EventRef]
		public string fallingTreeSound;
		FMOD.Studio.EventInstance fallingTreeSoundInstance;
		[EventRef]
		public string dropToolSound;
		[EventRef]
		public string calendarStartSound;
		[EventRef]
		public string calendarStopSound;

		FMOD.Studio.VCA masterVCA;
		FMOD.Studio.VCA musicVCA;
		FMOD.Studio.VCA sfxVCA;

		void Awake()
		{
			instance = this;
			masterVCA = RuntimeManager.GetVCA("vca:/Master");
			musicVCA = RuntimeManager.GetVCA("vca:/Music");
			sfxVCA = RuntimeManager.GetVCA("vca:/SFX");

			fallingTreeSoundInstance = RuntimeManager.CreateInstance(fallingTreeSound);

			// Saved values go through the setters, so a stored master volume is doubled like a
			// live one.
			if (PlayerPrefs.HasKey("MasterVolume")) SetMasterVolume(PlayerPrefs.GetFloat("MasterVolume"));
			if (PlayerPrefs.HasKey("MusicVolume")) SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume"));
			if (PlayerPrefs.HasKey("SFXVolume")) SetSFXVolume(PlayerPrefs.GetFloat("SFXVolume"));
		}

		void OnEnable()
		{
			seaWavesSound.SetActive(true);
		}
		void OnDisable()
		{
			seaWavesSound.SetActive(false);
		}
		void OnDestroy()
		{
			fallingTreeSoundInstance.release();
		}

		public void SetDay(bool day)
		{
			dayMusic.SetActive(day);
			// Turning day on plays the stop sound and turning it off plays the start sound.
			RuntimeManager.PlayOneShot(day ? calendarStopSound : calendarStartSound);
		}

		public void TreeFall()
		{
			// A fall that arrives while the sound still plays is ignored rather than restarted or
			// overlapped.
			if (!Utility.IsPlaying(fallingTreeSoundInstance))
				fallingTreeSoundInstance.start();
		}

		public void SetMasterVolume(float volume)
		{
			// Master is doubled: 0.5 sets the VCA to 1.0, and GetMasterVolume halves it back.
			masterVCA.setVolume(volume * 2);
		}
		public void SetMusicVolume(float volume)
		{
			musicVCA.setVolume(volume);
		}
		public void SetSFXVolume(float volume)
		{
			sfxVCA.setVolume(volume);
		}

		public float GetMasterVolume()
		{
			return GetVolume(masterVCA) / 2;
		}
		public float GetMusicVolume()
		{
			return GetVolume(musicVCA);
		}
		public float GetSFXVolume()
		{
			return GetVolume(sfxVCA);
		}

		private static float GetVolume(FMOD.Studio.VCA vca)
		{
			// Reads only the first output, the volume set on the VCA, and discards the second.
			vca.getVolume(out var v, out var _);
			return v;
		}
	}
}
