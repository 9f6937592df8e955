/*
 * Keeps one AdShow setup alive across scenes. Its child objects hold AdShowProvider components.
 * The first instance to wake reads the system state, sets up each active child provider from the
 * selected store's settings, marks itself as kept across loads and then builds the contents; any
 * later instance destroys itself. It also runs web requests in coroutines: Upload passes the
 * finished request to a callback, and checkConnection checks again every 2 seconds after a failure
 * and every 5 seconds after a success, updating AdShow.ConnectedToInternet each time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdShowMediation : MonoBehaviour
{
	private WWW www;
	
	public delegate void UploadCallback(WWW www);
	private UploadCallback  _callback;
	
	public string Version = "1.0";
	
	/// <summary>
	/// Static, so it lasts for the whole process; only the first AdShowMediation ever to wake
	/// performs setup.
	/// </summary>
	private static bool     created = false;
    
    // Getter
    public AdShowProvider[] Providers
    {
        get
        {
            List<AdShowProvider> _providers = new List<AdShowProvider>();
            
            for(int i = 0; i < this.transform.childCount; i++)
            {
                AdShowProvider _provider = this.transform.GetChild(i).GetComponent<AdShowProvider>();
                
                if(_provider.gameObject.activeSelf)
                {
                    _providers.Add(_provider);
                }
            }
            
            return _providers.ToArray();
        }
    }
	
	public bool IsProviderIncluded(string ProviderName)
    {
        foreach(AdShowProvider _provider in this.Providers)
        {
            if(ProviderName == _provider.ProviderName)
            {
                return true;
            }
        }
        
        return false;
	}
	
	// Use this for initialization
	void Awake()
	{
		if(!created)
		{
			AdShow.ReadSystemState();
			
			int ProvidersCount = transform.childCount;
			
			for(int i = 0; i < ProvidersCount; i++)
			{
				AdShowProvider _provider = transform.GetChild(i).GetComponent<AdShowProvider>();
				
				if(_provider.gameObject.activeSelf)
				{
					SetupProvider(_provider);
				}
			}
			
			DontDestroyOnLoad(this.gameObject);
			
			created = true;
			
			// Runs after every provider has been initialized or rejected, so contents are built
			// only from the providers that were kept.
			AdShow.BuildContents();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// A provider is initialized only if its store settings exist and at least one of its contents
	/// passes AdShow.IsSuitableContent; otherwise Reject destroys it. Test devices are passed on
	/// only when UseTestAds is on.
	/// </summary>
	private void SetupProvider(AdShowProvider provider)
	{
		AdShowProviderSettings _settings = AdShow.SelectedStore.FindSettings(provider.ProviderName);
		
		if(_settings != null)
		{
			if(_settings.IsSuitableContent())
			{
				Debug.Log("AdShowMediation.Initialize() - " + provider.ProviderName);
				provider.Initialize();
				
			    if(AdShow.Settings.UseTestAds)
                {
				    // Add Test Devices
				    if(_settings != null)
				    {
					    if(_settings.TestDevices != null)
					    {
						    foreach(AdShowTestDevice _test_device in _settings.TestDevices)
						    {
							    provider.AddTestDevice(_test_device.DeviceId);
						    }
					    }
				    }
                }
			}
			else // Destroy
			{
				Debug.Log("Reject() - " + provider.ProviderName);
				provider.Reject();
			}
		}
		else
		{
			Debug.Log("Settings not found! - " + provider.ProviderName);
			provider.Reject();
		}
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	IEnumerator WaitForWWW()
	{
		yield return www;
		
		if(_callback != null)
		{
			_callback(www);
		}
	}
	
	/// <summary>
	/// The request and callback are kept in fields, so a new Upload replaces them while an earlier
	/// one may still be waiting.
	/// </summary>
	public void Upload(string url, UploadCallback callback)
	{
		_callback = callback;
		
		www = new WWW(url);
		StartCoroutine(WaitForWWW());
	}
	
	IEnumerator checkConnection()
    {
		yield return www;
		
        if (www.error != null)
        {
			AdShow.ConnectedToInternet = false;
            print ("faild to connect to internet, trying after 2 seconds.");
			
            yield return new WaitForSeconds (2f);
			
            StartCoroutine(checkConnection());
        } 
        else
        {
			AdShow.ConnectedToInternet = true;
			print("connected to internet");
			
			yield return new WaitForSeconds(5.0f);
			StartCoroutine(checkConnection());
		}
    }
	
	private void SettingsDownloadCallback(WWW www)
	{
		try
		{
			if(www.isDone)
			{
				string settings = www.text;
			}
		}
		catch(System.Exception)
		{
		}
	}
	
	private void LoadSettings()
	{
	}
}
