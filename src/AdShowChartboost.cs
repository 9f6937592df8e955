/*
 * Forwards AdShow calls to a Java plugin object. In Initialize, after the base class registers the
 * component, it reads this provider's settings from the selected store and passes the first two
 * secret values to the native Initialize. Each frame it checks for the Escape key and, when the
 * native object exists, forwards it as a back-button press. The session overrides call only the
 * native side and not the base, so pausing and resuming this provider does not start or stop
 * banners through AdShow.
 */
using UnityEngine;

[System.Serializable()]
public class AdShowChartboost : AdShowProvider 
{
	private AndroidJavaObject jo = null;

    /// <summary>
    /// Static, so all instances of this class share one flag, and the base Initialize destroys
    /// every instance after the first.
    /// </summary>
    private static bool _initialized = false;
    protected override bool initialized
    {
        get{ return _initialized; }
        set{ _initialized = value; }
    }
    
    public override string ProviderName 
		{ get { return "AdShowChartboost"; } }
    public override string Version 
		{ get { return "1.0"; } }
        
        
    public override string[] RequiredFrameworks
        { get { return new string[] { "Foundation.framework", "CoreGraphics.framework", "StoreKit.framework", "AdSupport.framework" }; } }
	public override string[] OptionalFrameworks
        { get { return null; } }
        
    public override string[] RequiredPermissions
        { get { return new string[] { "android.permission.INTERNET", "android.permission.ACCESS_NETWORK_STATE" }; } }
    public override string[] OptionalPermissions
        { get { return new string[] { "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.ACCESS_WIFI_STATE" }; } }
    
    public override void Initialize()
    {
        base.Initialize();
		// Stops an instance that the base class has rejected (its Destroy is deferred to frame
		// end) before it reads settings or creates a native object.
		if(AdShow.Providers.ContainsValue(this) == false)
		{
			return;
		}
		
		// Looks up the settings entry whose Name equals ProviderName, such as "AdShowChartboost",
		// in the selected store.
		AdShowProviderSettings settings = AdShow.SelectedStore.FindSettings(this.ProviderName);
		
		jo = new AndroidJavaObject("com.syderix.AdShowChartboost.AdShowChartboost");
		if(jo != null)
		{
			// Secret always holds four slots, and only slots 0 and 1 are passed here.
			jo.Call("Initialize", settings.Secret.Values[0], settings.Secret.Values[1]);
		}
    }
	
	/// <summary>
	/// Runs every frame; pressing Escape is forwarded only after the native object exists.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && jo != null)
		{
			jo.Call("BackButtonDown");
		}
	}
	
	public override void RequestContent(AdShowContent content)
	{
		if(content != null)
		{
			Debug.Log(ProviderName + ".RequestContent() " + content.ContentName);
			if(jo != null)
			{
				Debug.Log("Call RequestContent()");
				// Name and placement id are sent as strings, and Type, BannerSize and
				// BannerLocation as ints.
				jo.Call("RequestContent", content.ContentName, content.PlacementId, 
						(int)content.Type, (int)content.BannerSize, (int)content.BannerLocation);
			}
		}
		else
		{
			AdShow.Log("Request content: NULL REFERENCE");
		}
	}
	
	public override void ShowContent(AdShowContent content)
	{
		if(content != null)
		{
			Debug.Log(ProviderName + ".ShowContent()" + content.ContentName);
			if(jo != null)
			{
				jo.Call("ShowContent", content.ContentName, false);
			}
		}
	}
	
	public override void HideContent(AdShowContent content)
	{
		if(content != null)
		{
			Debug.Log(ProviderName + ".HideContent()" + content.ContentName);
			if(jo != null)
			{
				jo.Call("HideContent", content.ContentName);
			}
		}
	}
	
	public override void DestroyContent(AdShowContent content)
	{
		if(content != null)
		{
			Debug.Log(ProviderName + ".DestroyContent()" + content.ContentName);
			if(jo != null)
			{
				jo.Call("DestroyContent", content.ContentName);
			}
		}
	}
	
	public override bool IsContentReady(AdShowContent content)
	{
		if(content != null)
		{
			if(jo != null)
			{
				return jo.Call<bool>("IsContentReady", content.ContentName);
			}
		}
        
        return false;
	}
	
	/// <summary>
	/// Does not call base.StartSession, so banners are not started here; StopSession below also
	/// skips base.StopBanners.
	/// </summary>
	public override void StartSession()
	{
		Debug.Log(ProviderName + ".StartSession()");
		
		if(jo != null)
		{
			jo.Call("StartSession");
		}
	}
	
	public override void StopSession()
	{
		Debug.Log(ProviderName + ".StopSession()");
		
		if(jo != null)
		{
			jo.Call("StopSession");
		}
	}
	
	public override void DestroySession()
	{
		Debug.Log(ProviderName + ".DestroySession()");
		
		if(jo != null)
		{
			jo.Call("DestroySession");
		}
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
	}
	
	/// <summary>
	/// Quitting closes the native session.
	/// </summary>
	void OnApplicationQuit()
	{
		Debug.Log("AdShowChartboost.OnApplicationQuit");
		DestroySession();
	}
	
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			StopSession();
		}
		else
		{
			StartSession();
		}
	}
}
