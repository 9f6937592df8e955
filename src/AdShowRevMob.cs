/*
 * Connects an ad network's native Android plugin to the shared provider interface. Initialize
 * reads this provider's settings, then creates the plugin with a logging flag and a banner width.
 * Requests, show, hide, destroy and readiness checks are forwarded by content name, and each is
 * skipped or answered false while the plugin object is null. Application pause, resume and quit
 * drive the inherited session methods.
 */
using UnityEngine;

public class AdShowRevMob : AdShowProvider {
    /// <summary>
    /// Static, so all instances of this class share one initialized flag, separate from the other
    /// providers.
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
        get { return AdShow.AdShowRevMob; }
    }

    public override string Version {
        get { return "1.0"; }
    }

    public override string[] RequiredFrameworks {
        get {
            return new string[4] {
                "SystemConfiguration.framework",
                "MediaPlayer.framework",
                "StoreKit.framework",
                "AdSupport.framework"
            };
        }
    }

    public override string[] OptionalFrameworks {
        get { return null; }
    }

    public override string[] RequiredPermissions {
        get {
            return new string[1] {
                "android.permission.INTERNET"
            };
        }
    }

    public override string[] OptionalPermissions {
        get { return null; }
    }
    #endregion

    public override void Initialize() {
        base.Initialize();
        if (AdShow.Providers.ContainsValue(this) == false) {
            return;
        }

        AdShowProviderSettings settings = AdShow.SelectedStore.FindSettings(ProviderName);

        Debug.Log("Secret: ***");

        // The global test-ads switch doubles as the plugin's logging flag, and this provider's
        // banner size percentage is passed as the width.
        bool enableLogging = AdShow.Settings.UseTestAds;
        int width = settings.BannerSizePercentage;

        jo = new AndroidJavaObject("com.syderix.AdShowRevMob.AdShowRevMob");

        if (jo != null) {
            jo.Call("Initialize", enableLogging, width);
        }
    }

    #region AdShowProvider
    public override void RequestContent(AdShowContent content) {
        if (content != null && jo != null) {
            Debug.Log(ProviderName + ".RequestContent() " + content.ContentName);
            // Enums are cast to int for the Java call, and later calls identify the content only
            // by its name.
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
        Debug.Log("AdShowRevMob.OnApplicationQuit");
        DestroySession();
    }

    /// <summary>
    /// Pause stops and resume starts the session through the inherited methods, since this class
    /// does not override them.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            StopSession();
        } else {
            StartSession();
        }
    }
}
