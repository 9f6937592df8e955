/*
 * Serializable description of one ad slot. Providers send its name, placement id, type, banner
 * size and location to the native plugins, and ContentsWithName skips any entry whose Enabled is
 * false.
 */
using UnityEngine;

[System.Serializable()]
public class AdShowContent
{
	public string ContentName;
	public string PlacementId;
	public AdShowContentType Type;
	public int Percentage;
	public int Priority;
	public AdShowBannerSize BannerSize;
	public AdShowBannerLocation BannerLocation;
	public AdShowConnection ConnectionLevel;

	public bool Enabled = true;

	public bool DisplayOnPhones = true;
	public bool DisplayOnTablets = true;
	public bool DisplayOnComputers = true;

	public AdShowRegion Regions = AdShowRegion.All;

}
