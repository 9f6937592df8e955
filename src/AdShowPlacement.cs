/*
 * Serializable data types: an ad item is a texture name plus a link, AdShowData groups banner,
 * interstitial and popup items with two integer settings, and a placement is identified by its
 * PlacementId.
 */
using UnityEngine;

[System.Serializable()]
public class AdShowAdItem
{
	public string TextureName;
	public string Link;
}

[System.Serializable()]
public class AdShowData
{
	/// <summary>
	/// Default values for new instances: 15 and 30.
	/// </summary>
	public int SizePercentage = 15;
	public int RefreshRate = 30;
	
	public System.Collections.Generic.List<AdShowAdItem> BannerItems = new System.Collections.Generic.List<AdShowAdItem>();
	public System.Collections.Generic.List<AdShowAdItem> InterstitialItems = new System.Collections.Generic.List<AdShowAdItem>();
	public System.Collections.Generic.List<AdShowAdItem> PopupItems = new System.Collections.Generic.List<AdShowAdItem>();
}

[System.Serializable()]
public class AdShowPlacement
{
	public string PlacementId;
	
	public AdShowPlacementType PlacementType;
	
	public AdShowIntervalType IntervalType;
	
	public AdShowPriorityType PriorityType;
	
	public int Interval;
	
	public bool Removable;
	
	/// <summary>
	/// Only the id is set; type, interval, priority and Removable keep their default values.
	/// </summary>
	public AdShowPlacement(string placementId)
	{
		PlacementId = placementId;
	}
}
