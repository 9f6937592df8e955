/*
 * Shows the last game's score, stores it as the new Record when higher, and picks the record or
 * try-again clip to play once a second after loading. It also requests an ad and reports the score
 * to achievements and the leaderboard.
 */
using UnityEngine;

/// <summary>
/// Result controller.
/// </summary>
public class ResultController : MonoBehaviour {
	public TextMesh pointText;
	//Shadow
	public TextMesh pointTextS;
	
	public AudioClip recordSound;
	public AudioClip tryagainSound;
	
	private AudioClip sound;
	
	private int points;
	private int recordPoints;
	private float timer;
	private bool playSound;

	void Awake() {
		AdShow.ShowContent("main_full");
		
		points = PlayerPrefs.GetInt("Result");
		recordPoints = PlayerPrefs.GetInt("Record");
		
		if(points > recordPoints) {
			sound = recordSound;
			recordPoints = points;
			PlayerPrefs.SetInt("Record", recordPoints);
		} else {
			sound = tryagainSound;
		}
		
		pointText.text = points.ToString();
		pointTextS.text = pointText.text;
		timer = 1.0f;
		playSound = false;
		
		//Update achievments
		SocialManager.Instance.UpdateAchievements();
		//Update leaderboard
		SocialManager.Instance.SubmitScore(points, "LEADERBOARD_ID");
	}
	
	void Update () {
		timer -= Time.deltaTime;
		// playSound limits the clip to a single play once the timer runs out.
		if(timer < 0.0f && !playSound) {
			playSound = true;
			if(sound != null) {
				audio.PlayOneShot(sound);
			}
		}
	}
}
