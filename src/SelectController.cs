/*
 * Shows the name, on both text meshes, and the sprite of the ball whose index is saved under
 * SelectedBall. selectedBall is static, so button listeners change it and then call UpdateInfo
 * through Instance to refresh the display.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Select controller.
/// </summary>
public class SelectController : MonoBehaviour {
	public TextMesh ballName;
	public TextMesh ballNameS;
	public List<BallItem> balls = new List<BallItem>();
	public GameObject picture;

	public static int selectedBall;
	
	///////////// Static Interface /////////////////////
	public static SelectController Instance {get; private set;}
	
	void Awake() {
		Instance = this;
		// An unset key gives 0, and the stored index must be below balls.Count.
		selectedBall = PlayerPrefs.GetInt("SelectedBall");
		ballName.text = balls[selectedBall].Name;
		ballNameS.text = balls[selectedBall].Name;
		SpriteRenderer renderer = picture.renderer as SpriteRenderer;
		renderer.sprite = balls[selectedBall].Sprite;
	}
	
	public void UpdateInfo() {
		ballName.text = balls[selectedBall].Name;
		ballNameS.text = balls[selectedBall].Name;
		SpriteRenderer renderer = picture.renderer as SpriteRenderer;
		renderer.sprite = balls[selectedBall].Sprite;
	}	
}
