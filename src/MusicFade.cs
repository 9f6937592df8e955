/*
 * Fades the music volume from its value at the call to a target over fadeTime seconds, then
 * destroys itself; it survives scene loads, so a fade keeps running across them.
 */
using UnityEngine;

/// <summary>
/// Music fade.
/// </summary>
public class MusicFade : MonoBehaviour {
	private float volumeS;
	private float volumeE;
	private float delta;
	private float progress;
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
	public void Play(float volume, float fadeTime) {
		volumeS = MusicManager.Instance.Volume;
		volumeE = volume;
		delta = 1.0f / fadeTime;
		progress = 0.0f;
	}
	
	public void Stop(float fadeTime) {
		volumeS = MusicManager.Instance.Volume;
		volumeE = 0.0f;
		delta = 1.0f / fadeTime;
		progress = 0.0f;
	}
	
	void Update() {
		// With fadeTime 0.5, delta is 2, so progress reaches 1 after half a second.
		progress = Mathf.Clamp(progress + Time.deltaTime * delta, 0.0f, 1.0f);
		
		float volume = Mathf.Lerp(volumeS, volumeE, progress);
		MusicManager.Instance.SetVolume(volume, false);
		
		if(progress == 1.0f) {
			Destroy(gameObject);
		}
	}
}
