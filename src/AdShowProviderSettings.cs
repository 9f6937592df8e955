/*
 * Serializable settings for one provider inside a store: its name, data, four secret slots,
 * contents and test devices, plus helpers that search the contents and device lists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public class AdShowStoreSecret
{
	/// <summary>
	/// Four secret values and four matching lock flags; the constructor sets every value to an
	/// empty string instead of null.
	/// </summary>
	public string[] Values = new string[4];
	public bool[] Locks = new bool[4];
	
	public AdShowStoreSecret()
	{
		Values[0] = Values[1] = Values[2] = Values[3] = string.Empty;
	}
}

[System.Serializable()]
public class AdShowProviderSettings
{
	public string Name;
	
	public AdShowData Data;
	
	public int BannerSizePercentage;
	
    public AdShowStoreSecret Secret = new AdShowStoreSecret();
	public List<AdShowContent> Contents = new List<AdShowContent>();
	public List<AdShowTestDevice> TestDevices = new List<AdShowTestDevice>();
	
	public AdShowProviderSettings(string Name)
	{
		this.Name = Name;
	}
	
	/// <summary>
	/// True as soon as any content passes AdShow.IsSuitableContent, and false for an empty list;
	/// SetupProvider uses this result to choose between Initialize and Reject.
	/// </summary>
	public bool IsSuitableContent()
	{
		foreach(var content in Contents)
		{
			if(AdShow.IsSuitableContent(content))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsTestDeviceIncluded(string deviceId)
	{
		foreach(AdShowTestDevice _test_device in TestDevices)
		{
			if(deviceId == _test_device.DeviceId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the enabled entries with this exact name, in list order, and an empty array if none
	/// match.
	/// </summary>
	public AdShowContent[] ContentsWithName(string contentName)
	{
		List<AdShowContent> contents = new List<AdShowContent>();
		
		foreach(AdShowContent content in Contents)
		{
			if(content.ContentName == contentName && content.Enabled == true)
			{
				contents.Add(content);
			}
		}
		
		return contents.ToArray();
	}
}
