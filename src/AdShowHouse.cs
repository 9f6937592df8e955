/*
 * Shows ad images bundled in the game's Resources through a native Android plugin object.
 * Initialize reads this provider's settings from the selected store and starts the plugin with a
 * size percentage and refresh rate. It then uploads the close button, each interstitial and banner
 * image as packed pixel arrays, and each popup link. After that, request, show, hide, destroy and
 * readiness calls are forwarded to the plugin by content name. Pausing stops the session and the
 * global banners, resuming restarts them, and quitting destroys the session.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdShowHouse : AdShowProvider {
    /// <summary>
    /// Static, so every instance of this class shares one initialized flag, apart from the other
    /// providers' own static flags.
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

    /// <summary>
    /// Null until Initialize creates it, which is why the forwarding methods below check it before
    /// each call.
    /// </summary>
    private AndroidJavaObject jo;

    #region AdShowProvider variables
    public override string ProviderName {
        get { return AdShow.AdShowHouse; }
    }

    public override string Version {
        get { return "1.0"; }
    }

    public override string[] RequiredFrameworks {
        get { return new string[3] {
            "SystemConfiguration.framework",
            "StoreKit.framework",
            "AdSupport.framework",
        }; }
    }

    public override string[] OptionalFrameworks {
        get { return null; }
    }

    public override string[] RequiredPermissions {
        get { return null; }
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
        AdShowStore store = AdShow.SelectedStore;
        AdShowProviderSettings settings = store.FindSettings(ProviderName);
        // The plugin object has to exist before SetupCloseButton and SetupAdItems run, because
        // both call it without a null check.
        jo = new AndroidJavaObject("com.syderix.AdShowHouse.AdShowHouse");
        // Without settings data the native Initialize is skipped and SetupAdItems loads nothing,
        // but the close button is still sent.
        if (jo != null && settings.Data != null) {
            jo.Call("Initialize", settings.Data.SizePercentage, settings.Data.RefreshRate);
        }
        SetupCloseButton();
        SetupAdItems();
    }

    /// <summary>
    /// Packs each pixel, in GetPixels32 order (left to right, bottom to top), into an int laid out
    /// as 0xAARRGGBB. For example, opaque red (255, 0, 0, 255) becomes 0xFFFF0000, which is -65536
    /// as a signed int because alpha fills the sign bit.
    /// </summary>
    private int[] ConvertColor32toIntARGB(Color32[] colors) {
        int[] texture = new int[colors.Length];

        for (int i = 0;i < colors.Length;i++) {
            int R = colors[i].r, G = colors[i].g, B = colors[i].b, A = colors[i].a;
            texture[i] = (A << 24) | (R << 16) | (G << 8) | (B);
        }

        return texture;
    }

    /// <summary>
    /// Same loop with red and blue swapped, giving 0xAABBGGRR, so opaque red (255, 0, 0, 255)
    /// becomes 0xFF0000FF.
    /// </summary>
    private int[] ConvertColor32toIntRGBA(Color32[] colors) {
        int[] texture = new int[colors.Length];

        for (int i = 0;i < colors.Length;i++) {
            int R = colors[i].r, G = colors[i].g, B = colors[i].b, A = colors[i].a;
            texture[i] = (A << 24) | (B << 16) | (G << 8) | (R);
        }

        return texture;
    }

    private void SetupCloseButton() {
        try {
            // Resources.Load returns null when no AdClose texture exists, and then nothing is
            // sent. The catch logs any exception from reading pixels, such as an unreadable
            // texture, or from the native call.
            Texture2D closeTexture = Resources.Load<Texture2D>("AdClose");
            if (closeTexture != null) {
                jo.Call("SetupCloseButton", ConvertColor32toIntARGB(closeTexture.GetPixels32()), closeTexture.width, closeTexture.height);
            }
        } catch {
            Debug.Log("AdClose image is missing! You have include this to your resources!");
        }
    }

    private void LoadBannerTexture(string textureName, string link) {
        try {
            Texture2D adTexture = Resources.Load<Texture2D>(textureName);
            if (adTexture != null) {
                Debug.Log("Texture found!");
                int[] texture = ConvertColor32toIntARGB(adTexture.GetPixels32());
                // Width and height go alongside the flat pixel array, which carries no dimensions
                // of its own, together with this banner's link.
                jo.Call("AddBannerImage", texture, adTexture.width, adTexture.height, link);
            } else {
                Debug.Log("Texture not found!");
            }
        } catch {
            Debug.Log("AdShowHouse banner texture " + textureName + " not found!");
        }
    }

    /// <summary>
    /// Mirrors LoadBannerTexture but registers the image as an interstitial, and a missing texture
    /// only logs.
    /// </summary>
    private void LoadInterstitialTexture(string textureName, string link) {
        try {
            Texture2D adTexture = Resources.Load<Texture2D>(textureName);
            if (adTexture != null) {
                Debug.Log("Texture found!");
                int[] texture = ConvertColor32toIntARGB(adTexture.GetPixels32());
                jo.Call("AddInterstitialImage", texture, adTexture.width, adTexture.height, link);
            } else {
                Debug.Log("Texture not found!");
            }
        } catch {
            Debug.Log("AdShowHouse interstitial texture " + textureName + " not found!");
        }
    }

    private void LoadPopup(string link) {
        Debug.Log("LoadPopup");
        jo.Call("AddPopup", link);
    }

    private void SetupAdItems() {
        Debug.Log("Setup ad items");
        AdShowStore store = AdShow.SelectedStore;
        AdShowProviderSettings settings = store.FindSettings(ProviderName);

        // Interstitials are uploaded first, then banners, then popups. A null list is skipped, and
        // a failing image only logs, so the rest still load.
        if (settings.Data != null) {

            List<AdShowAdItem> interstitials = settings.Data.InterstitialItems;
            if (interstitials != null) {
                Debug.Log("Interstititials: " + interstitials.Count);
                foreach (AdShowAdItem interstitial in interstitials) {
                    LoadInterstitialTexture(interstitial.TextureName, interstitial.Link);
                }
            }

            List<AdShowAdItem> banners = settings.Data.BannerItems;
            if(banners != null) {
                Debug.Log("Banners: " + banners.Count);
                foreach (AdShowAdItem banner in banners) {
                    LoadBannerTexture(banner.TextureName, banner.Link);
                }
            }

            List<AdShowAdItem> popups = settings.Data.PopupItems;
            if (popups != null) {
                Debug.Log("Popups: " + popups.Count);
                foreach (AdShowAdItem popup in popups) {
                    LoadPopup(popup.Link);
                }
            }
        }
    }

    #region AdShowProvider
    public override void RequestContent(AdShowContent content) {
        Debug.Log("AdShowHouse.RequestContent");

        if (content != null && jo != null) {
            Debug.Log(ProviderName + ".RequestContent() " + content.ContentName);
            Debug.Log("Request Content: " + content.Type + " " + content.BannerSize + " " + content.BannerLocation);
            // Enums are cast to int so they cross to Java as plain integers. Later show, hide,
            // destroy and readiness calls pass only the content name, so that name identifies the
            // content to the plugin.
            jo.Call("RequestContent", content.ContentName, content.PlacementId, (int)content.Type, (int)content.BannerSize, (int)content.BannerLocation);
        }
    }

    public override void ShowContent(AdShowContent content) {
        Debug.Log("AdShowHouse.ShowContent");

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
        if (content != null && jo != null) {
            jo.Call("DestroyContent", content.ContentName);
        }
    }

    /// <summary>
    /// Answers false when the content or the plugin object is missing, so it can be polled before
    /// Initialize.
    /// </summary>
    public override bool IsContentReady(AdShowContent content) {
        if (content != null) {
            if (jo != null) {
                return jo.Call<bool>("IsContentReady", content.ContentName);
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    public override void StartSession() {
        if (jo != null) {
            jo.Call("StartSession");
        }
        // Banners are started through AdShow even when the plugin object is null, and StopSession
        // mirrors this.
        AdShow.StartBanners();
    }

    public override void StopSession() {
        if (jo != null) {
            jo.Call("StopSession");
        }
        AdShow.StopBanners();
    }

    public override void DestroySession() {
        if (jo != null) {
            jo.Call("DestroySession");
        }
    }
    #endregion

    void OnApplicationFocus(bool focusStatus) {
        Debug.Log("AdShowHouse.OnApplicationFocus " + focusStatus.ToString());
    }

    void OnApplicationQuit() {
        Debug.Log("AdShowHouse.OnApplicationQuit");
        DestroySession();
    }

    /// <summary>
    /// Pausing stops the plugin session and the global banners, and resuming starts both again.
    /// </summary>
    void OnApplicationPause(bool paused) {
        Debug.Log("AdShowHouse.OnApplicationPause " + paused.ToString());
        if (paused) {
            StopSession();
        } else {
            StartSession();
        }
    }
}
