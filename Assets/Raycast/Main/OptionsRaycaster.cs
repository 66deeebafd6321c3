/*
 * Controls the options screen: it starts the looping background music with a 30 fps target, quits
 * on Backspace or Escape, and maps UI clicks to Settings calls with a click sound. The back button
 * sets the ScreenFader's gameEnded flag and loads MainScene asynchronously.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[Serializable]
public class OptionsRaycaster : MonoBehaviour
{
	public AudioClip clickSound;
	public AudioClip backgroundSound;
	
	private ScreenFader fader;
	
	public virtual void Start()
	{	
		Application.targetFrameRate = 30;
		
		GetReferences();
		
		SoundManager.PlayLoopSound(backgroundSound, GetComponent<AudioSource>());
	}
	
	public virtual void Update()
	{
		if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKey(KeyCode.Escape))
			Application.Quit();
	}
	
	public virtual void GetReferences()
	{
		fader = (ScreenFader)GameObject.FindGameObjectWithTag("screenFader").GetComponent(typeof(ScreenFader));
	}
	
	public virtual void OnSoundClick(int nr)
	{
		Settings.SetSoundState(nr);
		
		// Turning sound off stops every AudioSource in the scene, and any other value restarts the
		// background loop; the click sound is requested afterwards either way.
		if(nr == (int)Settings.Sound.OFF)
		{
			AudioSource[] allAudioSource = (AudioSource[])GameObject.FindObjectsOfType(typeof(AudioSource));
			SoundManager.StopAllSounds(allAudioSource);
		}
		else
			SoundManager.PlayLoopSound(backgroundSound, GetComponent<AudioSource>());
		
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
	}
	
	public virtual void OnBackClick()
	{
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
		fader.gameEnded = true;
		Application.LoadLevelAsync("MainScene");
	}
	
	public virtual void OnDifficultyClick(int nr)
	{
		Settings.SetDifficulty(nr);
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
	}
	
	public virtual void OnApplicationQuit()
	{
		// Resets the static ad state when the application quits.
		Level.ad_State = 0;
	}
	
	public virtual void Main() {}
}
