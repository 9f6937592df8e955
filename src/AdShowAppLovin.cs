/*
 * Sends AdShow content requests to a Java plugin object that is created in Initialize once the
 * base class has registered this component. Only the content methods are overridden, so the
 * session calls use the base versions: pausing and resuming only stop and start banners through
 * AdShow, and quitting reaches a DestroySession that does nothing. AddTestDevice also keeps the
 * base method, which does nothing, so any test devices in the settings have no effect on this
 * provider.
 */
using UnityEngine;

public class AdShowAppLovin : AdShowProvider 
{
    /// <summary>
    /// Null until Initialize gets past the registration check; each content method skips the call
    /// while it is null.
    /// </summary>
    private AndroidJavaObject jo = null;
	
	/// <summary>
	/// Static flag shared by every instance of this class, so a second instance is destroyed by the
	/// base Initialize.
	/// </summary>
	private static bool _initialized = false;
	protected override bool initialized
	{
		get{ return _initialized; }
		set{ _initialized = value; }
	}
	
	public override string ProviderName
		{ get { return "AdShowAppLovin"; } }
	public override string Version
		{ get { return "1.0"; } }
	
	public override string[] RequiredFrameworks
        { get { return new string[] { "AVFoundation.framework", "SystemConfiguration.framework", "AdSupport.framework", "MediaPlayer.framework", 
                                      "CoreGraphics.framework", "CoreTelephony.framework", "CoreMedia.framework", "UIKit.framework" }; } }
	public override string[] OptionalFrameworks
        { get { return null; } }
	
	public override string[] RequiredPermissions
		{ get { return new string[] { "android.permission.INTERNET", "android.permission.WRITE_EXTERNAL_STORAGE" }; } }
	public override string[] OptionalPermissions
		{ get{ return new string[] { "android.permission.ACCESS_NETWORK_STATE", "android.permission.READ_PHONE_STATE" }; } }

    public override void Initialize()
    {
        base.Initialize();
		// The base class may have scheduled this object for destruction, which takes effect only
		// at frame end, so registration is checked before the native object is created.
		if(AdShow.Providers.ContainsValue(this) == false)
		{
			return;
		}
		
		jo = new AndroidJavaObject("com.syderix.AdShowAppLovin.AdShowAppLovin");
		if(jo != null)
		{
			jo.Call("Initialize");
		}
    }
	
	public override void RequestContent(AdShowContent content)
	{
		if(content != null)
		{
			Debug.Log(ProviderName + ".RequestContent() " + content.ContentName);
			if(jo != null)
			{
				// Enums are sent as ints, after the name and placement id.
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
	
	void OnApplicationFocus(bool focusStatus)
	{
	}
	
	/// <summary>
	/// This class has no DestroySession of its own, so the call reaches the base method, which does
	/// nothing.
	/// </summary>
	void OnApplicationQuit()
	{
		Debug.Log("AdShowAppLovin.OnApplicationQuit");
		DestroySession();
	}
	
	/// <summary>
	/// Reaches the base session methods, so a pause only stops banners and a resume only starts
	/// them again.
	/// </summary>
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
