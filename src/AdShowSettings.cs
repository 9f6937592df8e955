/*
 * ScriptableObject assets holding AdShow configuration: the settings list stores, placements, the
 * active store index and network options, and each store lists provider settings found by name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public class AdShowSettings : ScriptableObject
{
	public List<AdShowStore> Stores = new List<AdShowStore>();
	public List<AdShowPlacement> Placements = new List<AdShowPlacement>();
	
	/// <summary>
	/// Index into Stores.
	/// </summary>
	public int ActiveStore;
	
	public bool UseAdvancedSettings;
	
	public bool UseTestAds;
	public string UploadURL;
	public string UserName;
	public string Password;
	
	public bool UseNetworkSettings;
	public int DownloadInterval;
	public string FileName;
	public string DowloadURL;
	
	public AdShowStore FindStore(string storeName)
	{
		foreach(AdShowStore store in Stores)
		{
			// Matches the Unity object name of each store asset.
			if(store.name == storeName)
			{
				return store;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Compares by reference, so a store is added only once.
	/// </summary>
	public void AddStore(AdShowStore store)
	{
		if(!Stores.Contains(store))
		{
            Stores.Add(store);
		}
	}
	
	public AdShowPlacement FindPlacement(string placementName)
	{
		if(placementName != null || placementName != string.Empty)
		{
			if(Placements != null)
			{
				foreach(AdShowPlacement placement in Placements)
				{
					if(placementName == placement.PlacementId)
					{
						return placement;
					}
				}
			}
		}
        
        return null;
	}
	
	/// <summary>
	/// Does not check for duplicates, so the same id can be added twice; null or empty names are
	/// ignored.
	/// </summary>
	public void AddPlacement(string placementName)
	{
		if(placementName != null && placementName != string.Empty)
		{
			if(Placements == null)
			{
				Placements = new List<AdShowPlacement>();
			}
			
			Placements.Add(new AdShowPlacement(placementName));
		}
	}
	
	/// <summary>
	/// Returns 0 both when the first entry matches and when nothing matches.
	/// </summary>
	public int PlacementIndex(string placementName)
	{
		for(int i = 0; i < Placements.Count; i++) 
		{
			AdShowPlacement placement = Placements[i];
			
			if(placement.PlacementId == placementName)
			{
				return i;
			}
		}
		
		return 0;
	}
	
	public string PlacementName(int index)
	{
		return Placements[index].PlacementId;
	}
	
	/// <summary>
	/// Gives ids in list order, so an index from this array works with PlacementName and
	/// PlacementIndex.
	/// </summary>
	public string[] PlacementNames
    {
        get
        {
            List <string> _names = new List<string>();
            
            foreach(AdShowPlacement placement in Placements)
            {
                _names.Add(placement.PlacementId);
            }
            
            return _names.ToArray();
        }
    }
}

[System.Serializable()]
public class AdShowStore : ScriptableObject
{
	public List<AdShowProviderSettings> ProviderSettings = new List<AdShowProviderSettings>();
	
	/// <summary>
	/// Returns the first entry with this exact name, or null.
	/// </summary>
	public AdShowProviderSettings FindSettings(string Name)
	{
		foreach(AdShowProviderSettings settings in ProviderSettings)
		{
			if(Name == settings.Name)
			{
				return settings;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Does nothing if an entry with the same Name already exists.
	/// </summary>
	public void AddSettings(AdShowProviderSettings settings)
	{
		if(FindSettings(settings.Name) == null)
		{
			this.ProviderSettings.Add(settings);
		}
	}
	
};
