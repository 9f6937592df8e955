using UnityEngine;

/// <summary>
/// Scene loader of the menus.
/// </summary>
public static class FadeScene {
	public static void LoadLevel(string level) {
		Application.LoadLevel(level);
	}
}
