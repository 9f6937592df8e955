/*
 * Handles result screen buttons: replaying, options, menu, the in-app scene, more-games ads,
 * social screens and rating. The solitaire button takes one of the androidItems labels, which
 * rotate across visits, and opens that item's store page when pressed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple button listener
/// </summary>
public class resultButtonListener : ButtonListener {
	
	/// <summary>
	/// Static, so the rotation position survives scene reloads; storeIndex keeps this screen's
	/// choice.
	/// </summary>
	static int storeItem = 0;
	int storeIndex;
	
	//Stores
	public List<StoreAppItem> appstoreItems = new List<StoreAppItem>();
	public List<StoreAppItem> androidItems = new List<StoreAppItem>();
	
	public TextMesh buttonText;

	/// <summary>
	/// Initalize clicked button
	/// </summary>
	/// <param name='button'>
	/// button object
	/// </param>
	public override void ButtonInitialize(Button button) {
		//Cross promo stores
		if(button.Target == "solitaire") {
			if(androidItems.Count > 0) {
				storeIndex = storeItem;
				// With three items, successive visits show items 0, 1, 2, then 0 again.
				storeItem = (storeItem + 1) % androidItems.Count;

				buttonText.text = androidItems[storeIndex].appText;
			}
			// The solitaire and inapp buttons are hidden right after setup.
			button.Hide();
		}
		
		if(button.Target == "inapp") {
			button.Hide();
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
		case "options":
			FadeScene.LoadLevel("optionsScene");
			break;
		case "game":
			FadeScene.LoadLevel("gameScene");
			break;
		case "escape":
		case "menu":
			FadeScene.LoadLevel("mainScene");
			break;
		case "more": {
				Debug.Log("Call ShowContent more_games");
				if(AdShow.IsContentReady("more_games")) {
					AdShow.ShowContent("more_games");
				} else {
					AdShow.ShowMessage("More games", "No content available, check device network settings!");
				}
				break;
			}
		case "inapp":
			FadeScene.LoadLevel("inappScene");
			break;
		case "ach":
			SocialManager.Instance.ShowAchievementsUI();
			break;
		case "scores":
			SocialManager.Instance.ShowLeaderboardUI();
			break;
		case "rate":
			GameRateBox.Instance.OpenRateLink();
			break;
		case "solitaire":
			// Opens the item whose label was shown, using storeIndex set in ButtonInitialize.
			AdShow.OpenStore(androidItems[storeIndex].appId);
			break;
		}
	}
}
