/*
 * Tracks music and sound-effect switches for the UI buttons. ToggleMusic flips a flag, swaps the
 * music button icon, and pauses or resumes Music. ToggleSound only flips a flag and an icon;
 * PlaySound checks that flag before playing. Both switches start enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour 
{
	public AudioSource Music;
	public AudioSource Sound;
	public Image SoundButton;
	public Image MusicButton;
	public Sprite MusicIcon;
	public Sprite SoundIcon;
	public Sprite NoMusicIcon;
	public Sprite NoSoundIcon;
	private bool isMusicEnabled;
	private bool isSoundEnabled;

	void Start ()
	{
		isMusicEnabled = true;
		isSoundEnabled = true;
	}

	public void ToggleMusic()
	{
		isMusicEnabled = !isMusicEnabled;
		MusicButton.sprite = !isMusicEnabled ? MusicIcon : NoMusicIcon;
		if (isMusicEnabled)
		{
			// UnPause resumes from where Pause stopped.
			Music.UnPause();
		}
		else
		{
			Music.Pause();
		}
	}

	public void ToggleSound()
	{
		isSoundEnabled = !isSoundEnabled;
		SoundButton.sprite = !isSoundEnabled ? SoundIcon : NoSoundIcon;
	}

	public void PlaySound()
	{
		if (isSoundEnabled)
		{
			Sound.Play();
		}
	}

	public void HideButtons()
	{
		SoundButton.gameObject.SetActive(false);
		MusicButton.gameObject.SetActive(false);
	}
}
