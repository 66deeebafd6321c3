/*
 * Controls the main menu: it starts the looping background music with a 30 fps target, quits on
 * Backspace or Escape, and plays a click sound for each button. Play and Options set the
 * ScreenFader's gameEnded flag before loading LevelScene or Options asynchronously, while the
 * Facebook and Twitter buttons only play the sound.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[Serializable]
public class RayCastController : MonoBehaviour
{
	public AudioClip clickSound;
	public AudioClip backgroundSound;
	
	private ScreenFader fader;
	
	public virtual void Start()
	{
		Application.targetFrameRate = 30;
		
		// The fader is found by its screenFader tag, and the click handlers that set gameEnded
		// depend on this lookup having run in Start.
		fader = (ScreenFader)GameObject.FindGameObjectWithTag("screenFader").GetComponent(typeof(ScreenFader));
		
		SoundManager.PlayLoopSound(backgroundSound, GetComponent<AudioSource>());
	}
	
	public virtual void Update()
	{
		if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKey(KeyCode.Escape))
			Application.Quit();
	}
	
	public virtual void OnPlayClick()
	{
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
		fader.gameEnded = true;
		Application.LoadLevelAsync("LevelScene");
	}
	
	public virtual void OnOptionsClick()
	{
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
		fader.gameEnded = true;
		Application.LoadLevelAsync("Options");
	}
	
	public virtual void OnFacebookClick()
	{
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
	}
	
	public virtual void OnTwitterClick()
	{
		SoundManager.PlayOneSound(clickSound, GetComponent<AudioSource>(), gameObject);
	}
	
	public virtual void OnApplicationQuit()
	{
		// erstmal Ads ausschalten
		Level.ad_State = 0;
	}
	
	public virtual void Main() {}
}
