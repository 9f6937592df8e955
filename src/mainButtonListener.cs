/*
 * Handles main menu buttons by target name: scene loads, more-games ads, social screens, rating
 * and social pages. The back key opens a native exit box whose reply comes back through Response,
 * which reads messageId and buttonId from it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple button listener
/// </summary>
public class mainButtonListener : ButtonListener {
	/// <summary>
	/// Initalize clicked button
	/// </summary>
	/// <param name='button'>
	/// button object
	/// </param>
	public override void ButtonInitialize(Button button) {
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
			// The box is tagged ExitGame, and Response maps buttonId 0, 1 and 2 to the three
			// labels in this order.
			SysMessageBox.Show("ButtonListener", "ExitGame",
				"Exit Game?",
				null,
				new string[]{
				"More Games",
				"Yes",
				"No"
			}
			);
			break;
		case "options":
			FadeScene.LoadLevel("optionsScene");
			break;
		case "game":
			FadeScene.LoadLevel("gameScene");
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
		case "ach":
			SocialManager.Instance.ShowAchievementsUI();
			break;
		case "scores":
			SocialManager.Instance.ShowLeaderboardUI();
			break;
		case "rate":
			GameRateBox.Instance.OpenRateLink();
			break;
		case "facebook":
			AdShow.OpenFacebookPage("FACEBOOK_PAGE_ID");
			break;
		case "twitter":
			AdShow.OpenTwitterPage("ExampleStudioDev");
			break;
		// gplus is accepted but does nothing.
		case "gplus":
			break;
		}
	}

	void Response(string response) {
		Debug.Log("Response: " + response);
		Dictionary<string, string> data = SysMessageBox.JsonToDictionary(response);

		// Indexing data throws when the reply lacks messageId or buttonId.
		switch(data["messageId"]) {
		case "ExitGame":
			switch(data["buttonId"]) {
			case "2":
				//No
				break;
			case "0":
				//More
				if(AdShow.IsContentReady("more_games")) {
					AdShow.ShowContent("more_games");
				} else {
					AdShow.OpenDeveloperPage("Example+Studio+Games");
				}
				break;
			//Case Escape
			case "escape":
			case "1":
				//Yes
				Application.Quit();
				break;
			}
			break;
		}
	}
}
