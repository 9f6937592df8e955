using UnityEngine;

/// <summary>
/// Container for Ball data
/// </summary>
[System.Serializable]
public class BallItem {
	public string Name;
	public string InAppId; // InApp Product Id
	public Sprite Sprite;
}
