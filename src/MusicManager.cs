/*
 * Each public sound method funnels into one private Play, which reads the SoundOn pref on every
 * call, so turning sound off applies at once. All clips share one AudioSource, so a new sound
 * replaces the one playing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the game's sounds on its AudioSource while sound is on (SoundOn, on by default). One
/// instance lives across scenes.
/// </summary>
public class MusicManager : MonoBehaviour {
	
	public static MusicManager instance;
	
	public AudioClip buttonSound;
	public AudioClip bombExplodeSound;
	public AudioClip levelCompleteSound;
	public AudioClip levelFailedSound;
	public AudioClip bombIncreaseSound;
	
	public bool isSoundEnabled
	{
		get
		{
			// A missing key counts as on, and any stored value other than 1 counts as off.
			return PlayerPrefs.GetInt("SoundOn", 1) == 1;
		}
	}
	
	/// <summary>
	/// The first instance keeps itself across loads. A later copy destroys its own object, so the
	/// static instance stays the first one.
	/// </summary>
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
	}
	
	public void PlayButtonSound()
	{
		Play(buttonSound);
	}
	
	public void PlayBombExplodeSound()
	{
		Play(bombExplodeSound);
	}
	
	public void PlayLevelCompleteSound()
	{
		Play(levelCompleteSound);
	}
	
	public void PlayLevelFailedSound()
	{
		Play(levelFailedSound);
	}
	
	public void PlayBombIncrease()
	{
		Play(bombIncreaseSound);
	}
	
	public void PlayConnectionSound(AudioClip clip)
	{
		Play(clip);
	}
	
	private void Play(AudioClip clip)
	{
		if(isSoundEnabled)
		{
			audio.clip = clip;
			audio.Play();
		}
	}
}
