/*
 * Static helpers that play sounds only when Settings reports sound on: one-shot clips at an
 * object's position, or a looping clip on a given source.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(AudioSource))]
public class SoundManager : MonoBehaviour {
	
	public static void PlayOneSound ( AudioClip sound, 
		AudioSource source, GameObject obj ) {
		
		if ( Settings.GetSoundState() == Settings.Sound.OFF) {
			return;
		}
	
		// The source argument goes unused; the clip plays at obj's position through
		// PlayClipAtPoint.
		AudioSource.PlayClipAtPoint ( sound, obj.transform.position );
	}

	public static void PlayLoopSound (AudioClip sound, AudioSource source) {
		
		// A source that is already playing is left alone, so repeated calls do not restart the
		// loop.
		if(Settings.GetSoundState() == Settings.Sound.OFF || source.isPlaying){
			return;
		}
		
		source.loop = true;
		source.volume = 1.0f;
		source.clip = sound;
		source.Play();
	}
	
	public static void StopAllSounds (AudioSource[] allSounds) {
		
		foreach(AudioSource a in allSounds){
			a.Stop();
		}
	}
}
