/*
 * Drives the ball select screen. It labels the action button select when the current ball is free
 * or owned and unlock otherwise, steps selectedBall with wraparound and saves it, and buys the
 * ball's product when unlock is pressed. A purchase event refreshes the label, and escape restores
 * the ball selected on entry.
 */
using UnityEngine;

/// <summary>
/// Simple button listener
/// </summary>
public class selectButtonListener : ButtonListener {
	
	public TextMesh text1;
	public TextMesh text1S;
	int current;
	bool initialized;
	
	/// <summary>
	/// Initalize clicked button
	/// </summary>
	/// <param name='button'>
	/// button object
	/// </param>
	public override void ButtonInitialize(Button button) {
		// Several buttons call this, so the flag limits the subscription and the saved starting
		// ball to the first call.
		if(!initialized) {
			current = SelectController.selectedBall;
			InAppManager.PurchaseStateChanged += Purchased;
			UpdateButtons();
			SelectController.Instance.UpdateInfo();
			initialized = true;
		}
	}
	
	void OnDestroy() {
		// The event is static, so without this it would keep calling this listener after the scene
		// ends.
		InAppManager.PurchaseStateChanged -= Purchased;
	}
	
	void Purchased(object sender, InAppPurchaseArgs args) {
		Debug.Log("InApp Product Purchased");
		UpdateButtons();
	}
	
	void UpdateButtons() {
		//Check product purchased
		if(SelectController.selectedBall < SelectController.Instance.balls.Count) {
			BallItem item = SelectController.Instance.balls[SelectController.selectedBall];
			if(InAppManager.IsProductAvailable(item.InAppId)) {
				if(text1 != null) {
					text1.text = "select";
				}
				if(text1S != null) {
					text1S.text = "select";
				}
			} else {
				if(text1 != null) {
					text1.text = "unlock";
				}
				if(text1S != null) {
					text1S.text = "unlock";
				}
			}
		}
	}
	
	/// <summary>
	/// Fires on button click
	/// </summary>
	/// <param name='target'>
	/// Button target
	/// </param>
	/// <param name='value'>
	/// Button value
	/// </param>
	public override void ButtonSelected(string target, int value) {
		switch(target) {
		case "escape":
			SelectController.selectedBall = current;
			break;
		case "select":
			// The label decides the action, so it must stay in step with UpdateButtons.
			if(text1.text == "select") {
				FadeScene.LoadLevel("gameScene");
			}
			if(text1.text == "unlock") {
				BallItem item = SelectController.Instance.balls[SelectController.selectedBall];
				InAppManager.PurchaseProduct(item.InAppId);
			}
			break;
		case "prev":
			SelectController.selectedBall--;
			if(SelectController.selectedBall < 0) {
				// Stepping back from 0 wraps to the last ball; with four balls it goes to 3.
				SelectController.selectedBall = SelectController.Instance.balls.Count - 1;
			}
			SelectController.Instance.UpdateInfo();
			PlayerPrefs.SetInt("SelectedBall", SelectController.selectedBall);
			UpdateButtons();
			break;
		case "next":
			SelectController.selectedBall++;
			if(SelectController.selectedBall >= SelectController.Instance.balls.Count) {
				SelectController.selectedBall = 0;
			}
			SelectController.Instance.UpdateInfo();
			PlayerPrefs.SetInt("SelectedBall", SelectController.selectedBall);
			UpdateButtons();
			break;
		}
	}
}
