/*
 * Applies fixed quality and frame-rate settings once at startup, then authenticates the social
 * layer and requests three ad placements.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {
    public static GameSettings Instance { get; private set; }

    void Awake () {
		if (Instance == null) {
			Instance = this;

			QualitySettings.SetQualityLevel(1);
			QualitySettings.antiAliasing = 0;
			QualitySettings.pixelLightCount = 0;

            Application.targetFrameRate = 60;
			QualitySettings.vSyncCount = 0;
		} else {
			Destroy(gameObject);
			return;
		}
	}

	// Use this for initialization
	void Start () {
        SocialManager.Instance.Authenticate(null);

		// adsRequested is static, so a later GameSettings instance does not request the placements
		// again.
		if (!adsRequested) {
			adsRequested = true;
			Debug.Log("AdShow RequestContent");
			AdShow.RequestContent("main_banner");
			AdShow.RequestContent("main_full");
			AdShow.RequestContent("more_games");
		}
	}

	static bool adsRequested = false;
}
