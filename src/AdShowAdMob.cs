/*
 * Wraps a Java-side plugin object for the AdShow mediation layer: once the base class has
 * registered this component, Initialize creates the native object, and each content or session
 * call is then passed to it, keyed by content name. Every forwarding method does nothing while the
 * native object is missing, and IsContentReady then returns false. Unity's pause and quit messages
 * drive the session calls, so the plugin stops on pause, restarts on resume and is destroyed on
 * quit.
 */
using UnityEngine;

[System.Serializable()]
public class AdShowAdMob : AdShowProvider
{
	/// <summary>
	/// Handle to the Java plugin. It stays null until Initialize gets past the registration check,
	/// so any call made before that is skipped.
	/// </summary>
	private AndroidJavaObject jo = null;
	
    /// <summary>
    /// Static, so every instance of this class shares one flag: after one instance has initialized,
    /// the base Initialize destroys any later one.
    /// </summary>
    private static bool _initialized = false;
	protected override bool initialized
	{
		get{ return _initialized; }
		set{ _initialized = value; }
	}
	
	public override string ProviderName
		{ get { return "AdShowAdMob"; } }
	public override string Version
		{ get { return "1.0"; } }
    
    public override string[] RequiredFrameworks
        { get { return new string[] { "SystemConfiguration.framework", "StoreKit.framework", "AdSupport.framework", "CoreTelephony.framework", "MessageUI.framework" }; } }
	public override string[] OptionalFrameworks
        { get { return null; } }
	
	public override string[] RequiredPermissions
		{ get { return new string[] { "android.permission.INTERNET", "android.permission.ACCESS_NETWORK_STATE" }; } }
	public override string[] OptionalPermissions
		{ get { return null; } }
	
    public override void Initialize()
    {
        base.Initialize();
		// Unity destroys an object only at the end of the frame, so a duplicate rejected by
		// base.Initialize still reaches this line; the registration check stops it from creating a
		// second native object.
		if(AdShow.Providers.ContainsValue(this) == false)
		{
			return;
		}
		
		jo = new AndroidJavaObject("com.syderix.AdShowAdMob.AdShowAdMob");
		if(jo != null)
		{
			jo.Call("Initialize");
		}
    }
	
    public override void AddTestDevice(string deviceId)
    {
		Debug.Log("AddDevice: " + deviceId);
		
		if(jo != null)
		{
			jo.Call("AddTestDevice", deviceId);
		}
    }
	
	public override void RequestContent(AdShowContent content)
	{
		if(content != null)
		{
			Debug.Log(ProviderName + ".RequestContent() " + content.ContentName);
			if(jo != null)
			{
				Debug.Log("Request Content: " + content.Type + " " + content.BannerSize + " " + content.BannerLocation);
				// The enums are cast to int so the Java method gets plain ints; the argument order
				// has to match the Java signature.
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
	/// The native session starts first, then the base call restarts banners through AdShow.
	/// </summary>
	public override void StartSession()
	{
		if(jo != null)
		{
			jo.Call("StartSession");
		}
		
		base.StartSession();
	}
	
	public override void StopSession()
	{
		if(jo != null)
		{
			jo.Call("StopSession");
		}
		
		base.StopSession();
	}
	
	public override void DestroySession()
	{
		if(jo != null)
		{
			jo.Call("DestroySession");
		}
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
	}
	
	void OnApplicationQuit()
	{
		Debug.Log("AdShowAdMob.OnApplicationQuit");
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
