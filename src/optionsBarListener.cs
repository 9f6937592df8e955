/// <summary>
/// Simple progress bar listener
/// </summary>
public class optionsBarListener : ProgressBarListener {
	// Use this for initialization
	public override void ValueSetup(string barId, out float value) {
		// Starts at 0, so a bar whose id matches neither case, or whose manager has no instance
		// yet, shows an empty value.
		value = 0.0f;
		switch(barId) {
		case "MusicVolume":
			if(MusicManager.Instance != null) {
				value = MusicManager.Instance.GetVolume();
			}
			break;
		case "SoundVolume":
			if(SoundManager.Instance != null) {
				value = SoundManager.Instance.GetVolume();
			}
			break;
		}
	}
	
	// Fires when bar changed
	public override void ValueChanged(string barId, float value) {
		// Both setters also save the value to PlayerPrefs, so the volume set here is kept for
		// later launches.
		switch(barId) {
		case "MusicVolume":
			if(MusicManager.Instance != null) {
				MusicManager.Instance.SetVolume(value);
			}
			break;
		case "SoundVolume":
			if(SoundManager.Instance != null) {
				SoundManager.Instance.SetVolume(value);
			}
			break;
		}
	}	
}
