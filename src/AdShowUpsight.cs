/*
 * Wraps another ad network's native Android plugin behind the provider interface. It initializes
 * the plugin with two credential values taken from this provider's stored settings. Requests,
 * show, hide, destroy and readiness checks are then passed through by content name, each guarded
 * on the plugin having been created. Application pause, resume and quit drive the inherited
 * session methods.
 */
using UnityEngine;

public class AdShowUpsight : AdShowProvider {
    /// <summary>
    /// Static backing field shared by all instances of this class, kept apart from the other
    /// providers' flags.
    /// </summary>
    private static bool _initialized = false;
    protected override bool initialized {
        get {
            return _initialized;
        }
        set {
            _initialized = value;
        }
    }

    private AndroidJavaObject jo;

    #region AdShowProvider variables
    public override string ProviderName {
        get { return AdShow.AdShowUpsight; }
    }

    public override string Version {
        get { return "1.0"; }
    }

    public override string[] RequiredFrameworks {
        get {
            return new string[3] {
                "SystemConfiguration.framework",
                "StoreKit.framework",
                "AdSupport.framework"
            };
        }
    }

    public override string[] OptionalFrameworks {
        get { return null; }
    }

    /// <summary>
    /// Four Android permissions are required, and OptionalPermissions returns an empty array here
    /// rather than null.
    /// </summary>
    public override string[] RequiredPermissions {
        get {
            return new string[4] {
                "android.permission.INTERNET",
                "android.permission.WRITE_EXTERNAL_STORAGE",
                "android.permission.ACCESS_NETWORK_STATE",
                "android.permission.ACCESS_WIFI_STATE"
            };
        }
    }

    public override string[] OptionalPermissions {
        get {
            return new string[0];
        }
    }
    #endregion

    public override void Initialize() {
        base.Initialize();
        if (AdShow.Providers.ContainsValue(this) == false) {
            return;
        }

        AdShowProviderSettings settings = AdShow.SelectedStore.FindSettings(ProviderName);

        Debug.Log("Secret: *** ***");

        jo = new AndroidJavaObject("com.syderix.AdShowUpsight.AdShowUpsight");
        if (jo != null) {
            // Secret must hold at least two values, passed first and second in that order. With
            // fewer entries the index throws before the plugin is initialized.
            jo.Call("Initialize", settings.Secret.Values[0], settings.Secret.Values[1]);
        }
    }

    #region AdShowProvider
    public override void RequestContent(AdShowContent content) {
        if (content != null && jo != null) {
            Debug.Log(ProviderName + ".RequestContent() " + content.ContentName);
            jo.Call("RequestContent", content.ContentName, content.PlacementId, (int)content.Type, (int)content.BannerSize, (int)content.BannerLocation);
        }
    }

    public override void ShowContent(AdShowContent content) {

        if (content != null && jo != null) {
            jo.Call("ShowContent", content.ContentName, false);
        }
    }

    public override void HideContent(AdShowContent content) {

        if (content != null && jo != null) {
            jo.Call("HideContent", content.ContentName);
        }
    }

    public override void DestroyContent(AdShowContent content) {
        if(content != null && jo != null) {
            jo.Call("DestroyContent", content.ContentName);
        }
    }

    /// <summary>
    /// Returns false when the content is null or the plugin was never created, so it can be polled
    /// before Initialize.
    /// </summary>
    public override bool IsContentReady(AdShowContent content) {
        if(content != null) {
            if(jo != null) {
                return jo.Call<bool>("IsContentReady", content.ContentName);
            } else {
                return false;
            }
        } else {
            return false;
        }
    }
    #endregion

    void OnApplicationFocus(bool focusStatus) {
    }

    void OnApplicationQuit() {
        Debug.Log("AdShowUpsight.OnApplicationQuit");
        DestroySession();
    }

    /// <summary>
    /// Pause maps to StopSession and resume to StartSession, while quitting calls DestroySession
    /// instead.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            StopSession();
        } else {
            StartSession();
        }
    }
}
