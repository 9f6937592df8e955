using UnityEngine;

/// <summary>
/// Main sound manager for games.
/// </summary>
public class SoundManager : MonoBehaviour {
	public float BaseVolume = 0.5f;
	
	///////////// Static Instances /////////////////////
	public static SoundManager Instance {get; private set;}
	
	void Start() {
		if(Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			AudioListener.volume = GetVolume();
			enabled = false;
		} else {
			DestroyObject(gameObject);
		}
	}
	
	/// <summary>
	/// Sets the volume.
	/// </summary>
	/// <param name='volume'>
	/// Volume.
	/// </param>
	public void SetVolume(float volume) {
		PlayerPrefs.SetFloat("SoundVolume", volume);
		AudioListener.volume = volume;
	}
	
	/// <summary>
	/// Gets the audio volume.
	/// </summary>
	/// <returns>
	/// Audio volume.
	/// </returns>
	public float GetVolume() {
		if(PlayerPrefs.HasKey("SoundVolume")) {
			return PlayerPrefs.GetFloat("SoundVolume");
		}
		return BaseVolume;
	}
}
