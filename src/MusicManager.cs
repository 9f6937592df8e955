using UnityEngine;

/// <summary>
/// Main music manager for games.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {
	public float BaseVolume = 0.5f;
	
	///////////// Static Instances /////////////////////
	public static MusicManager Instance {get; private set;}
	
	void Awake () {
		if(Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			DestroyObject(gameObject);
		}
	}
	
	void Start() {
		if(audio != null) {
			audio.loop = true;
			audio.volume = GetVolume();
			if(audio.volume > 0.0f) {
				audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Is playing.
	/// </summary>
	public bool IsPlaying {
		get {
			return audio != null ? audio.isPlaying : false;
		}
	}

	/// <summary>
	/// Play this instance.
	/// </summary>
	public void Play() {
		if(audio != null && !audio.isPlaying && audio.clip != null && audio.clip.isReadyToPlay) {
			audio.Play();
		}
	}

	/// <summary>
	/// Stop this instance.
	/// </summary>
	public void Stop() {
		if(audio != null && audio.isPlaying) {
			audio.Stop();
		}
	}

	/// <summary>
	/// Pause this instance.
	/// </summary>
	public void Pause() {
		if(audio != null && audio.isPlaying) {
			audio.Pause();
		}
	}

	/// <summary>
	/// Sets the volume.
	/// </summary>
	/// <param name='volume'>
	/// Volume.
	/// </param>
	public void SetVolume(float volume, bool save = true) {
		if(save) {
			PlayerPrefs.SetFloat("MusicVolume", volume);
		}
		if(audio != null) {
			audio.volume = volume;
			if(audio.volume > 0.0f) {
				Play();
			} else {
				Stop();
			}
		} else {
			Debug.Log("AudioSource not set yet!");
		}
	}
	
	/// <summary>
	/// Gets the audio volume.
	/// </summary>
	/// <returns>
	/// Audio volume.
	/// </returns>
	public float GetVolume() {
		if(PlayerPrefs.HasKey("MusicVolume")) {
			return PlayerPrefs.GetFloat("MusicVolume");
		}
		return BaseVolume;
	}
	
	/// <summary>
	/// Volume.
	/// </summary> 
	public float Volume {
		get {
			return audio != null ? audio.volume : 0.0f;
		}
		set {
			if(audio != null) {
				audio.volume = value;
				if(audio.volume > 0.0f) {
					Play();
				} else {
					Stop();
				}
			}
		}
	}
	
	float fadeStopVolume;
	/// <summary>
	/// Fades the stop.
	/// </summary>
	/// <param name='fadeTime'>
	/// Fade time.
	/// </param>
	public void FadeStop(float fadeTime = 0.5f) {
		fadeStopVolume = Volume;
		GameObject fadeObject = Instantiate(Resources.Load("MusicFade"), Vector3.zero, Quaternion.identity) as GameObject;
		MusicFade fade = fadeObject.GetComponent<MusicFade>();
		fade.Stop(fadeTime);
	}
	
	/// <summary>
	/// Fades the play.
	/// </summary>
	/// <param name='fadeTime'>
	/// Fade time.
	/// </param>
	public void FadePlay(float fadeTime = 0.5f) {
		GameObject fadeObject = Instantiate(Resources.Load("MusicFade"), Vector3.zero, Quaternion.identity) as GameObject;
		MusicFade fade = fadeObject.GetComponent<MusicFade>();
		fade.Play(fadeStopVolume, fadeTime);
	}
}
