using UnityEngine;

/// <summary>
/// Game controller: the round's points, and its end.
/// </summary>
public class GameController : MonoBehaviour {
	public static int points;
	public static bool isGameEnd;
	
	private bool saved;
	
	void Awake() {
		points = 0;
		isGameEnd = false;
	}
	
	void Update() {
		if(isGameEnd && !saved) {
			saved = true;
			PlayerPrefs.SetInt("Result", points);
			FadeScene.LoadLevel("resultScene");
		}
	}
}
