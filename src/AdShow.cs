/*
 * Picks, requests, shows and tears down ads for named placements, choosing among registered
 * providers, and turns the providers' status reports back into public events. Setup runs in this
 * order: ReadSystemState sets the platform, AddProvider registers providers, and BuildContents
 * sorts each enabled, suitable content into banner or popup candidate lists keyed by content name.
 * RequestContent picks one candidate per name, either by exact priority level or by weighted
 * random choice, and asks its provider to load it. ShowContent, HideContent and DestroyContent act
 * on whatever is currently requested. JsonResponse and ProviderResponse take provider callbacks,
 * raise the matching event and, on failure, step to the next priority level and request again. All
 * of this state is static and shared by every placement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Static hub for all placements; the only instance member is GetRegion, and the rest is called
/// through the class name.
/// </summary>
public class AdShow {
	/// <summary>
	/// Provider key strings already carrying the "AdShow" prefix, the same form the response
	/// handlers build by prepending "AdShow" to the provider token.
	/// </summary>
	public const string AdShowRevMob = "AdShowRevMob";
	public const string AdShowUpsight = "AdShowUpsight";
	public const string AdShowHouse = "AdShowHouse";

	/// <summary>
	/// Cached settings asset, loaded on first use by the Settings property.
	/// </summary>
	private static AdShowSettings settings;
	/// <summary>
	/// Cached store entry, resolved once by SelectedStore and never refreshed afterwards.
	/// </summary>
	private static AdShowStore selectedStore;

	/// <summary>
	/// Public notifications raised through the Fire methods below, mostly from the two response
	/// handlers.
	/// </summary>
	public static event AdShowContentRequested ContentRequested;
	public static event AdShowContentPresented ContentPresented;
	public static event AdShowContentClicked ContentClicked;
	public static event AdShowContentClosed ContentClosed;
	public static event AdShowContentDismiss ContentDismiss;
	public static event AdShowContentFailed ContentFailed;
	public static event AdShowContentReceived ContentReceived;
	public static event AdShowContentRewarded ContentRewarded;

	/// <summary>
	/// Each Fire method checks for subscribers first, because invoking an event that has no
	/// handlers would throw a NullReferenceException.
	/// </summary>
	public static void FireContentRequested(object sender, AdShowContentType type, string contentName) {
		if (ContentRequested != null) {
			ContentRequested(sender, type, contentName);
		}
	}
	public static void FireContentPresented(object sender, AdShowContentType type, string contentName) {
		if (ContentPresented != null) {
			ContentPresented(sender, type, contentName);
		}
	}
	public static void FireContentClicked(object sender, AdShowContentType type, string contentName) {
		if (ContentClicked != null) {
			ContentClicked(sender, type, contentName);
		}
	}
	public static void FireContentClosed(object sender, AdShowContentType type, string contentName) {
		if (ContentClosed != null) {
			ContentClosed(sender, type, contentName);
		}
	}
	public static void FireContentDismiss(object sender, AdShowContentType type, string contentName) {
		if (ContentDismiss != null) {
			ContentDismiss(sender, type, contentName);
		}
	}
	public static void FireContentFailed(object sender, AdShowContentType type, string contentName) {
		if (ContentFailed != null) {
			ContentFailed(sender, type, contentName);
		}
	}
	public static void FireContentReceived(object sender, AdShowContentType type, string contentName) {
		if (ContentReceived != null) {
			ContentReceived(sender, type, contentName);
		}
	}
	/// <summary>
	/// Same pattern as the other Fire methods, but it also passes through the reward amount parsed
	/// in JsonResponse.
	/// </summary>
	public static void FireContentRewarded(object sender, AdShowContentType type, string contentName, int reward) {
		if (ContentRewarded != null) {
			ContentRewarded(sender, type, contentName, reward);
		}
	}

	public static void Log(string message) {
		Debug.Log(message);
	}

	/// <summary>
	/// Loads the resource named "AdShowSettings" on first access. If the asset is missing, the
	/// field stays null and every later access tries the load again.
	/// </summary>
	public static AdShowSettings Settings {
		get {
			if (settings == null) {
				settings = Resources.Load<AdShowSettings>("AdShowSettings");
			}
			return settings;
		}
	}

	public static string AppDataPath {
		get { return Application.dataPath; }
	}

	/// <summary>
	/// Builds a file-style URI to bundled content, choosing the root by platform at each call.
	/// </summary>
	public static Uri AppContentDataUri {
		get {
			// On iOS the root is the "Raw" folder under the data path, built through UriBuilder so
			// that the path is escaped into a file URI.
			if(Application.platform == RuntimePlatform.IPhonePlayer) 
			{
				string path = System.IO.Path.Combine(AppDataPath, "Raw");
				UriBuilder builder = new UriBuilder();
				builder.Scheme = "file";
				builder.Path = path;
				return builder.Uri;
			}
			else if(Application.platform == RuntimePlatform.Android) 
			{
				// On Android, bundled assets live inside the package archive, so the URI uses the
				// jar scheme with "!/assets" addressing the entry inside it.
				string url = "jar:file://" + Application.dataPath + "!/assets";
				return new Uri (url);
			}
			else 
			{
				// Every other platform uses the StreamingAssets folder under the data path.
				string path = System.IO.Path.Combine(AppDataPath, "StreamingAssets");
				UriBuilder builder = new UriBuilder();
				builder.Scheme = "file";
				builder.Path = path;
				return builder.Uri;
			}
		}
	}

	/// <summary>
	/// Strips the last two path components from the data path. For example, "/a/b/c" becomes "/b"
	/// removed from "/a/b" and then "/a".
	/// </summary>
	public static string GetAppSandboxPathIOS() {
		string path = AppDataPath;
		path = System.IO.Path.GetDirectoryName (path);
		path = System.IO.Path.GetDirectoryName (path);
		return path;
	}
	
	/// <summary>
	/// Appends "Documents" to the root returned by GetAppSandboxPathIOS.
	/// </summary>
	public static string GetAppPersistencePathIOS() {
		string root = AdShow.GetAppSandboxPathIOS ();
		return Path.Combine (root, "Documents");
	}

	/// <summary>
	/// Each of these openers creates a fresh Java plugin object, forwards one call by method name,
	/// and disposes the object at the end of the using block. They depend on AndroidJavaObject and
	/// so target Android.
	/// </summary>
	public static void OpenDeveloperPage(string developerId) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("OpenDeveloperPage", developerId);
			}
		}
	}

	public static void OpenStore(string appId) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("OpenStore", appId);
			}
		}
	}

	public static void OpenFacebookPage(string pageId) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("OpenFacebookPage", pageId);
			}
		}
	}

	public static void OpenTwitterPage(string userId) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("OpenTwitterPage", userId);
			}
		}
	}

	public static void OpenLink(string url) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("OpenLink", url);
			}
		}
	}

	public static void OpenYoutube(string videoId) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("OpenYoutube", videoId);
			}
		}
	}
	
	public static void MailTo(string email) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("MailTo", email);
			}
		}
	}

	public static void ShowMessage(string title, string message) {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				pluginClass.Call("ShowMessageBox", title, message);
			}
		}
	}

	/// <summary>
	/// Returns the plugin's answer. The trailing return true is reached only if pluginClass is
	/// null.
	/// </summary>
	public static bool DeviceIsTablet() {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				return pluginClass.Call <bool>("IsTablet");
			}
		}
		return true;
	}
	/// <summary>
	/// Same pattern as DeviceIsTablet, with the same fallback to true.
	/// </summary>
	public static bool DeviceIsPhone() {
		using (var pluginClass = new AndroidJavaObject("com.syderix.AdShow.AdShow")) {
			if (pluginClass != null) {
				return pluginClass.Call <bool>("IsPhone");
			}
		}
		return true;
	}

	/// <summary>
	/// Indexes Settings.Stores with Settings.ActiveStore on first access and caches the result.
	/// Changing ActiveStore later has no effect on this value.
	/// </summary>
	public static AdShowStore SelectedStore {
		get {
			if (selectedStore == null) {
				// An ActiveStore value outside the Stores range makes this indexer throw.
				selectedStore = AdShow.Settings.Stores[AdShow.Settings.ActiveStore];
				Debug.Log("AdShow Selected Store: " + selectedStore.name);
			}
			return selectedStore;
		}
	}

	/// <summary>
	/// Set by ReadSystemState and compared against each content's display flags in
	/// IsSuitableContent.
	/// </summary>
	public static AdShowPlatform SystemPlatform = AdShowPlatform.Unknown;
	/// <summary>
	/// Maps the device language to a coarse region, returning Unknown for any language not listed.
	/// </summary>
	public AdShowRegion GetRegion(){
		switch(Application.systemLanguage){
		case SystemLanguage.Afrikaans:
			return AdShowRegion.Africa;
		case SystemLanguage.Arabic:
		case SystemLanguage.Chinese:
			return AdShowRegion.Asia;
		case SystemLanguage.Basque:
		case SystemLanguage.Belarusian:
		case SystemLanguage.Bulgarian:
		case SystemLanguage.Catalan:
		case SystemLanguage.Czech:
		case SystemLanguage.Danish:
		case SystemLanguage.Dutch:
		case SystemLanguage.English:
		case SystemLanguage.Estonian:
		case SystemLanguage.Faroese:
			return AdShowRegion.Europe;
		default:
			return AdShowRegion.Unknown;
		}
	}
	private AdShowConnection GetConnection(){
		return AdShowConnection.None;
	}
	/// <summary>
	/// Compared against each content's ConnectionLevel in IsSuitableContent; content passes when
	/// its level is at or below this value.
	/// </summary>
	public static AdShowConnection SystemConnection = AdShowConnection.None;
	/// <summary>
	/// Registered providers keyed by ProviderName, which is the key the response handlers rebuild
	/// from the provider token.
	/// </summary>
	public static Dictionary<string, AdShowProvider> Providers = new Dictionary<string, AdShowProvider>();
	
	/// <summary>
	/// Pairs one provider with one of its content entries. Instances are created once in AddContent
	/// and then compared by reference in Contains and Remove calls.
	/// </summary>
	private class AdShowContentItem {
		public AdShowProvider Provider { get; private set; }
		public AdShowContent Content { get; private set; }
		public float ResponseTimer;
		/// <summary>
		/// Set to true by the response handlers when a popup or banner reports it was received or
		/// failed.
		/// </summary>
		public bool Responsed;
		public AdShowContentItem(AdShowProvider Provider, AdShowContent Content){
			this.Provider = Provider;
			this.Content = Content;
		}
	}
	
	/// <summary>
	/// Candidate lists keyed by content name, in the order BuildContents added them. Banner and
	/// popup candidates are kept apart by placement type.
	/// </summary>
	private static Dictionary<string, List<AdShowContentItem>> bannerItems = new Dictionary<string, List<AdShowContentItem>>();
	private static Dictionary<string, List<AdShowContentItem>> popupItems = new Dictionary<string, List<AdShowContentItem>>();
	
	/// <summary>
	/// At most one outstanding popup per content name. An entry is removed when that popup closes,
	/// is clicked, fails, is used, or is destroyed.
	/// </summary>
	private static Dictionary<string, AdShowContentItem> requestedPopups = new Dictionary<string, AdShowContentItem>();
	/// <summary>
	/// Banners currently requested for the active banner placement. DestroyBannersWithLessPriority
	/// always keeps index 0.
	/// </summary>
	private static List<AdShowContentItem> requestedBanners = new List<AdShowContentItem>();
	/// <summary>
	/// Banners that already reported failure, so that a repeated failure report does not advance
	/// the priority level twice.
	/// </summary>
	private static List<AdShowContentItem> failedBanners = new List<AdShowContentItem>();
	/// <summary>
	/// Items already chosen by RandomContentItem since the cache was last cleared. They are left
	/// out of the next weighted draw, so fallback draws try a different candidate.
	/// </summary>
	private static Dictionary<string, List<AdShowContentItem>> contentCaches = new Dictionary<string, List<AdShowContentItem>>();
	
	/// <summary>
	/// Current fallback level. It rises by one on each failure and is matched exactly against
	/// Content.Priority. PopupPriorityLevel is shared across all popup names.
	/// </summary>
	private static int BannerPriorityLevel = 0;
	private static int PopupPriorityLevel = 0;
	
	public static bool ConnectedToInternet = false;
	/// <summary>
	/// Compared with each content's Regions flags in IsSuitableContent.
	/// </summary>
	public static AdShowRegion SystemRegion = AdShowRegion.Unknown;
	
	//Initializations:
	public static void ReadSystemState(){
		deviceIsPhone = DeviceIsPhone();
		deviceIsTablet = DeviceIsTablet();

		if (deviceIsPhone == true) {
			SystemPlatform = AdShowPlatform.Phone;
		}
		else if (deviceIsTablet == true) {
			SystemPlatform = AdShowPlatform.Tablet;
		}
		else {
			SystemPlatform = AdShowPlatform.Computer;
		}
	}

	/// <summary>
	/// Ignores a provider whose name is already registered, so the first registration under a name
	/// wins.
	/// </summary>
	public static void AddProvider(AdShowProvider provider){
		if (Providers.ContainsKey(provider.ProviderName) == false) {
			Debug.Log("AddProvider: " + provider.ProviderName);
			Providers.Add(provider.ProviderName, provider);
		}
	}

	/// <summary>
	/// Content qualifies only if all three checks pass: a display flag matches the current
	/// platform, the required connection level is met, and the region check succeeds.
	/// </summary>
	public static bool IsSuitableContent(AdShowContent content) {
		bool SuitablePlatform = false;
		bool SuitableConnection = false;
		bool SuitableRegion = false;
		
		if(content.DisplayOnPhones == true && SystemPlatform == AdShowPlatform.Phone)
			SuitablePlatform = true;
		
		if(content.DisplayOnTablets == true && SystemPlatform == AdShowPlatform.Tablet)
			SuitablePlatform = true;
		
		if(content.DisplayOnComputers == true && SystemPlatform == AdShowPlatform.Computer)
			SuitablePlatform = true;
		
		if(content.ConnectionLevel <= SystemConnection)
			SuitableConnection = true;
		
		// Flag test: every bit set in SystemRegion must also be set in content.Regions. For
		// example, content for Europe|Asia passes on a Europe device, while content for Asia alone
		// does not.
		if((content.Regions & SystemRegion) == SystemRegion)
			SuitableRegion = true;
		
		return (SuitablePlatform == true && SuitableConnection == true && SuitableRegion == true);
	}
	
	/// <summary>
	/// Appends qualifying content to the candidate lists. It reads SystemPlatform, SystemConnection
	/// and SystemRegion at this moment, so those must be set beforehand; changing them later does
	/// not refilter.
	/// </summary>
	public static void BuildContents(){		
		foreach (AdShowProvider provider in Providers.Values) {
			// Every registered provider needs settings in the selected store, because
			// settings.Contents is read without a null check.
			AdShowProviderSettings settings = SelectedStore.FindSettings(provider.ProviderName);	
			foreach(AdShowContent content in settings.Contents) {
				
				if(content.Enabled == true && IsSuitableContent(content)) {
					AddContent(provider, content);
				}
			}
		}
	}
	
	/// <summary>
	/// Routes content by its placement's type. Any type other than Banner goes to the popup lists.
	/// The placement is looked up by ContentName, so content names double as placement ids.
	/// </summary>
	public static void AddContent (AdShowProvider provider, AdShowContent content) {
		AdShowPlacement placement = AdShow.Settings.FindPlacement(content.ContentName);
		if(placement.PlacementType == AdShowPlacementType.Banner) {
			if(bannerItems.ContainsKey(content.ContentName) == false) {
				bannerItems.Add(content.ContentName, new List<AdShowContentItem>());
			}
			bannerItems[content.ContentName].Add(new AdShowContentItem(provider, content));
		}
		else {
			if(popupItems.ContainsKey(content.ContentName) == false) {
				popupItems.Add(content.ContentName, new List<AdShowContentItem>());
			}
			popupItems[content.ContentName].Add(new AdShowContentItem(provider, content));
		}
	}
	
	/// <summary>
	/// Only the presence of the key matters; the stored value is never read.
	/// </summary>
	public static bool AdsRemoved {
		get {
			return PlayerPrefs.HasKey("AdShowAdsRemoved");
		}
	}
	
	// Call this function when user removed ads (Purchase)
	public static void RemoveAds () {
		if(AdsRemoved == false) {
			PlayerPrefs.SetInt("AdShowAdsRemoved", 1);
			
			foreach(AdShowPlacement placement in AdShow.Settings.Placements) {
				if(placement.Removable == true) {
					if(bannerItems.ContainsKey(placement.PlacementId) == true) {
						bannerItems.Remove(placement.PlacementId);
					}
					if(popupItems.ContainsKey(placement.PlacementId) == true) {
						popupItems.Remove(placement.PlacementId);
					}
					DestroyContent(placement.PlacementId);
				}
			}
		}
	}
	
	// Restore Ads
	public static void RestoreAds () {
		PlayerPrefs.DeleteKey("AdShowAdsRemoved");
	}
	
	//Banners controller
	private static bool bannersIsRunning = true;
	public static void StopBanners(){
		if (bannersIsRunning) {
			bannersIsRunning = false;
		}
	}
	/// <summary>
	/// Reloads the last requested banner from scratch. The shown or hidden state is read before
	/// DestroyContent because DestroyContent sets that state to false for the current banner, and
	/// the banner is hidden again after the request if it was hidden before.
	/// </summary>
	public static void StartBanners(){
		if (bannersIsRunning == false) {
			bannersIsRunning = true;
			//Request current banner
			if(currentBannerContent != null) {
				string contentName = currentBannerContent;
				bool state = bannerState[currentBannerContent];
				DestroyContent(contentName);
				RequestContent (contentName);
				if(state == false) {
					HideContent(contentName);
				}
			}
		}
	}

	/// <summary>
	/// Name of the last banner placement passed to RequestContent; DestroyContent clears it back to
	/// null.
	/// </summary>
	private static string currentBannerContent = null;
	/// <summary>
	/// True while a banner placement should be visible and false after hide or destroy. A failure
	/// report only starts a fallback request while this is true.
	/// </summary>
	private static Dictionary<string, bool> bannerState = new Dictionary<string, bool>();
	//Popups controller

	private static Dictionary<string, DateTime> ShowTimer = new Dictionary<string, DateTime>();
	private static Dictionary<string, int> ShowCounter = new Dictionary<string, int>();

	/// <summary>
	/// Only popups with an outstanding request can be ready; the check is delegated to that
	/// provider. Unknown names and banners return false.
	/// </summary>
	public static bool IsContentReady(string contentName){
		AdShowPlacement placement = AdShow.Settings.FindPlacement(contentName);
		if (placement != null) {
			if (placement.PlacementType == AdShowPlacementType.Popup) {
				if(requestedPopups.ContainsKey(contentName)){
					AdShowContentItem item = requestedPopups[contentName];
					return item.Provider.IsContentReady(item.Content);
				}
				
			}
		}
		return false;
	}
	
	/// <summary>
	/// An unknown placement counts as removed, which makes the public RequestContent and
	/// HideContent do nothing for it.
	/// </summary>
	public static bool IsContentRemoved(string contentName){
		AdShowPlacement placement = AdShow.Settings.FindPlacement(contentName);
		if (placement != null) {
			return AdsRemoved && placement.Removable;
		}
		return true;
	}
	
	
	/// <summary>
	/// The public entry always clears the cache, so the choice starts again from priority 0 or from
	/// the full random pool.
	/// </summary>
	public static void RequestContent (string contentName) {
		if (IsContentRemoved(contentName) == false) {
			RequestContent(contentName, true);
		}
	}
	
	/// <summary>
	/// The clearCache false path is used by failure fallbacks: it keeps the raised
	/// PopupPriorityLevel and the draw cache so the next candidate is tried.
	/// </summary>
	private static void RequestContent (string contentName, bool clearCache) {
		Debug.Log("AdShow.RequestContent(" + contentName + ")");
		AdShowPlacement placement = AdShow.Settings.FindPlacement(contentName);
		if (AdsRemoved == false || placement.Removable == false) {
			
			if(contentCaches.ContainsKey(contentName) == false) {
				contentCaches.Add(contentName, new List<AdShowContentItem>());
			}
			if(clearCache == true) {
				// This resets the popup level even when a banner is being requested, because
				// PopupPriorityLevel is a single shared value.
				PopupPriorityLevel = 0;
				contentCaches[contentName].Clear();
			}
			
			// Request!
			switch (placement.PlacementType) {
			case AdShowPlacementType.Popup:
				AdShowContentItem popupItem = null;
				// Percentage placements draw at random by weight; all others take the item whose
				// priority equals the current level.
				if (placement.PriorityType == AdShowPriorityType.Percentage) {
					popupItem = RandomContentItem (contentName);
				} else {
					popupItem = PrioritizedPopup (contentName, PopupPriorityLevel);
				}
				if (popupItem != null) {
					// A second request for a name that already has a popup outstanding is only
					// logged, so one provider load per name is in flight at a time.
					if (requestedPopups.ContainsKey (contentName) == false) {
						Debug.Log ("AdShow.RequestContent (" + contentName + ")");
						requestedPopups.Add (contentName, popupItem);
						Debug.Log ("AdShow.RequestContent () - " + popupItem.Provider.ProviderName);
						popupItem.Provider.RequestContent (popupItem.Content);
					} else {
						Debug.Log ("AdShow.RequestContent (" + contentName + ") - Already requested!");
					}
				} else {
					Debug.Log ("AdShow.RequestContent (" + contentName + ") - Not found available content!");					
					//Sometimes popup ad need few second to preload - request again later
					if(clearCache == false && IsContentReady(contentName) == false) {
						AdShowRequest.CreateRequest(contentName, 60);
					}
				}
				break;
			case AdShowPlacementType.Banner:
				// Requesting a banner also marks it visible, the same as ShowContent does.
				currentBannerContent = contentName;
				if(bannerState.ContainsKey(contentName) == false) {
					bannerState.Add(contentName, true);
				}
				else {
					bannerState[contentName] = true;
				}
				// Switching to a different banner placement destroys every requested banner and
				// restarts the fallback at priority 0.
				if(requestedBanners.Count > 0 && contentName != requestedBanners[0].Content.ContentName) {
					Debug.Log("Remove all banners!");
					foreach(AdShowContentItem request in requestedBanners) {
						request.Provider.DestroyContent(request.Content);
					}
					requestedBanners.Clear();
					BannerPriorityLevel = 0;
				}
				Debug.Log("AdShow.RequestBanner: Priority: " + BannerPriorityLevel.ToString());
				// Returns null when no candidate has exactly this priority, which ends the
				// fallback chain for this banner.
				AdShowContentItem bannerItem = PrioritizedBanner(contentName, BannerPriorityLevel);
				if (bannerItem != null) {
					// Identity check, so the same item is not loaded twice while it is still
					// listed.
					if (requestedBanners.Contains (bannerItem) == false) {
						Debug.Log ("AdShow Provider: " + bannerItem.Provider.ProviderName);
						requestedBanners.Add (bannerItem);
						bannerItem.Provider.RequestContent (bannerItem.Content);
					}
				} else {
					Debug.Log("Banner not found!");
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Decides whether a popup may be shown now and records the attempt. Timer placements need
	/// Interval seconds since the last successful show. Counter placements pass on every
	/// (Interval+1)-th call.
	/// </summary>
	private static bool IsItShowTime(string contentName){
		AdShowPlacement placement = AdShow.Settings.FindPlacement(contentName);
		if(placement != null) {
			if(placement.IntervalType == AdShowIntervalType.Timer) {
				Debug.Log("Use Interval Timer");
				if(ShowTimer.ContainsKey(contentName) == false) {
					// Seeds the last show time 5000 seconds in the past, so the first check passes
					// for any interval up to 5000.
					ShowTimer.Add(contentName, DateTime.Now - TimeSpan.FromSeconds(5000));
				}
				DateTime showTime = ShowTimer[contentName];
				TimeSpan span = DateTime.Now - showTime;
				if(span.TotalSeconds >= placement.Interval) {
					// The timestamp moves only on success, so refused attempts do not push the
					// next allowed show further away.
					ShowTimer[contentName] = DateTime.Now;
					return true;
				}
			}
			else {
				Debug.Log("Use Interval Counter");
				if(ShowCounter.ContainsKey(contentName) == false) {
					ShowCounter.Add(contentName, 0);
				}
				int counter = ShowCounter[contentName];
				// The counter advances on every call. With Interval 2, counters 0,1,2,3,4,5,6 give
				// v = 0,1,2,0,1,2,0, so calls 1, 4 and 7 pass. With Interval 0, every call passes.
				int v = counter % (placement.Interval + 1);
				ShowCounter[contentName] = counter + 1;
				Debug.Log("Count: " + counter.ToString() + " Interval: " + placement.Interval.ToString() + " Value: " + v.ToString());
				if(v == 0) {
					return true;
				}
			}
		}
		return false;
	}
	
	
	public static void ShowContent (string contentName) {
		AdShowPlacement placement = AdShow.Settings.FindPlacement(contentName);

		if (AdsRemoved == false || placement.Removable == false) {
			switch (placement.PlacementType) {
			case AdShowPlacementType.Popup:
				// Readiness is checked first, and && short-circuits, so IsItShowTime (and its
				// counter) runs only when a popup is ready.
				if (IsContentReady (contentName) && IsItShowTime (contentName)) {
					Debug.Log ("AdShow.ShowContent - " + contentName);
					if (requestedPopups.ContainsKey (contentName)) {
						AdShowContentItem item = requestedPopups [contentName];
						item.Provider.ShowContent (item.Content);
					}
				} else {
					Debug.Log ("AdShow.ShowContent (Popup) - Too soon!");
				}
				break;
			case AdShowPlacementType.Banner:
				// Marks the placement visible, then shows every requested banner whatever its
				// name, since only one banner placement is kept in requestedBanners.
				if (bannerState.ContainsKey (contentName) == false) {
					bannerState.Add (contentName, true);
				} else {
					bannerState [contentName] = true;
				}
				for (int i = 0; i < requestedBanners.Count; i++) {
					AdShowContentItem item = requestedBanners [i];
					item.Provider.ShowContent (item.Content);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// For popups this hides the outstanding item. For banners it records the placement as hidden,
	/// which stops failure fallbacks, and hides every requested banner.
	/// </summary>
	public static void HideContent (string contentName) {
		if (IsContentRemoved(contentName) == false) {
			AdShowPlacementType contentType = AdShow.Settings.FindPlacement (contentName).PlacementType;
			if (contentType == AdShowPlacementType.Popup) {
				Debug.Log ("AdShow.HideContent (Popup)");
				if (requestedPopups.ContainsKey (contentName)) {
					AdShowContentItem item = requestedPopups [contentName];
					item.Provider.HideContent (item.Content);
				}
			}
			if(contentType == AdShowPlacementType.Banner){
				if (bannerState.ContainsKey (contentName) == false) {
					bannerState.Add (contentName, false);
				} else {
					bannerState [contentName] = false;
				}
				Debug.Log ("AdShow.HideContent (Banner)");
				for (int i = 0; i < requestedBanners.Count; i++) {
					AdShowContentItem request = requestedBanners [i];
					request.Provider.HideContent (request.Content);
				}
			}
		}
	}
	
	/// <summary>
	/// A banner destroy tears down all requested banners, forgets past failures and resets the
	/// level to 0. bannerState is changed only when the name is the current banner. A popup destroy
	/// removes just that name's outstanding item.
	/// </summary>
	public static void DestroyContent(string contentName){
		AdShowPlacementType placementType = AdShow.Settings.FindPlacement (contentName).PlacementType;
		if (placementType == AdShowPlacementType.Banner) {
			if(currentBannerContent == contentName) {
				currentBannerContent = null;
				bannerState[contentName] = false;
			}
			Debug.Log("AdShow.DestroyContent (Banner)");
			for (int i = 0; i < requestedBanners.Count; i++) {
				requestedBanners[i].Provider.DestroyContent(requestedBanners[i].Content);
			}
			requestedBanners.Clear();
			failedBanners.Clear();
			BannerPriorityLevel = 0;
		}
		if (placementType == AdShowPlacementType.Popup) {
			Debug.Log("AdShow.DestroyContent (Popup)");
			if(requestedPopups.ContainsKey(contentName)) {
				requestedPopups[contentName].Provider.DestroyContent(requestedPopups[contentName].Content);
				requestedPopups.Remove(contentName);
			}
		}
	}
	//Sorting ...	
	//Banners
	private static AdShowContentItem PrioritizedBanner(string contentName, int priority){
		if(bannerItems.ContainsKey(contentName)){
			List<AdShowContentItem> contents = bannerItems[contentName];
			foreach(AdShowContentItem item in contents){
				if(item.Content.Priority == priority){
					return item;
				}
			}
		}
		return null;
	}
	
	//Popups
	private static AdShowContentItem PrioritizedPopup(string contentName, int priority){
		if(popupItems.ContainsKey(contentName)){
			List<AdShowContentItem> contents = popupItems[contentName];
			foreach(AdShowContentItem item in contents){
				if(item.Content.Priority == priority){
					return item;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Weighted draw among candidates not yet in the draw cache. The values array holds running
	/// totals of Percentage. For example, weights 30 and 70 give [0,30,100], and a roll of 45 falls
	/// in [30,100) and picks the second item.
	/// </summary>
	private static AdShowContentItem RandomContentItem(string contentName){
		Debug.Log("RandomContentItem");
		if(popupItems.ContainsKey(contentName)){
			List<AdShowContentItem> candidates = new List<AdShowContentItem>(popupItems[contentName]);
			if(contentCaches.ContainsKey(contentName)){
				List<AdShowContentItem> caches = contentCaches[contentName];
				foreach(AdShowContentItem item in caches) {
					if(candidates.Contains(item)){
						// Items drawn earlier since the last clear are left out, so after a
						// failure the next draw cannot return the same candidate.
						candidates.Remove(item);
					}
				}
			}
			if(candidates.Count > 0){
				
				
				int[] values = new int[candidates.Count + 1];
				values[0] = 0;
				for(int i = 0; i < candidates.Count; i++) {
					values[i + 1] = values[i] + candidates[i].Content.Percentage;
				}
				
				// When every remaining weight is 0 the total is 0, so the method returns null;
				// this also avoids a modulo by zero.
				if(values[candidates.Count] > 0) {
					// Random.Range with int arguments excludes the upper bound, so the roll is 0
					// to 9998 before being reduced into 0 to total-1.
					int value = UnityEngine.Random.Range(0, 9999) % values[candidates.Count];
					for(int i = 0; i < candidates.Count; i++) {
						Debug.Log (candidates[i].Provider.ProviderName + " Range: " + values[i].ToString() + " - " + values[i +1].ToString());
						// The width check keeps zero-weight candidates, whose ranges are empty,
						// from being chosen.
						if(value >= values[i] && value < values[i + 1] && (values[i + 1] - values[i]) > 0) {
							Debug.Log("Choice: " + candidates[i].Provider.ProviderName);
							if(contentCaches.ContainsKey(contentName)) {
								// Records the pick so the next fallback draw for this name skips
								// it. The cache entry exists whenever RequestContent ran first.
								contentCaches[contentName].Add(candidates[i]);
							}
							return candidates[i];
						}
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Finds the first candidate under this name whose provider matches, or returns null. Any
	/// exception is logged and also yields null.
	/// </summary>
	private static AdShowContentItem GetBannerItem (string contentName, string providerName) {
		try {
			if(bannerItems.ContainsKey(contentName)){
				List<AdShowContentItem> contents = bannerItems[contentName];
				foreach(AdShowContentItem item in contents){
					if(providerName == item.Provider.ProviderName){
						return item;
					}
				}
			}
		}
		catch(Exception error){
			Debug.Log("GetBannerItem");
			Debug.Log(error.Message);
		}
		return null;
	}
	
	// DestroyBannersWithLessPriority(1) - Destroy all banners with less than prority 1. Keep one with priority zero.
	private static void DestroyBannersWithLessPriority(int priority){
		try {
			
			// Iterates over a snapshot array because items are removed from the list inside the
			// loop.
			AdShowContentItem[] arr = requestedBanners.ToArray();
			// Starts at 1, so the first requested banner is never destroyed here.
			for(int i = 1; i < arr.Length; i++) {
				AdShowContentItem request = arr[i];
				if(request.Content.Priority > priority) {
					request.Provider.DestroyContent(request.Content);
					Debug.Log("Remove requested item: " + request.Provider.ProviderName);
					requestedBanners.Remove(request);
				}
			}
			arr = failedBanners.ToArray();
			for(int i = 0; i < arr.Length; i++) {
				AdShowContentItem request = arr[i];
				if(request.Content.Priority >= priority) {
					Debug.Log("Remove failed item: " + request.Provider.ProviderName);
					failedBanners.Remove(request);
				}
			}
		}
		catch(Exception error){
			Debug.Log("DestroyBannersWithLessPriority");
			Debug.Log(error.Message);
		}
		
		// Moves the fallback level to the priority that just loaded.
		BannerPriorityLevel = priority;
	}
	
	/// <summary>
	/// Handles a provider report given as a dictionary with "provider", "content" and "state", plus
	/// "reward" for rewards. The Dictionary indexer throws KeyNotFoundException when any of these
	/// keys is missing.
	/// </summary>
	public static void JsonResponse(Dictionary<string, string> details){
		Debug.Log("JsonResponse");
		// Rebuilds the registry key by prefixing "AdShow" to the reported provider token.
		string providerName = "AdShow" + details["provider"];
		string contentName = details["content"];
		string state = details["state"];
		AdShowPlacementType contentType = AdShow.Settings.FindPlacement (contentName).PlacementType;
		if (contentType == AdShowPlacementType.Popup) {
			if (Providers.ContainsKey (providerName)) {
				AdShowProvider provider = Providers [providerName];
				// Popup reports are ignored unless that name still has an outstanding request.
				if(requestedPopups.ContainsKey(contentName)) {
					AdShowContentItem requestedPopup = requestedPopups [contentName];
					switch(state){
					case "AdRequested":
						FireContentRequested(provider, requestedPopup.Content.Type, contentName);
						break;
					case "AdReceived":
						requestedPopup.Responsed = true;
						FireContentReceived(provider, requestedPopup.Content.Type, contentName);
						break;
					case "AdClosed":
						// The entry is removed before the event fires and before the new request,
						// so the "already requested" check in RequestContent lets the replacement
						// through.
						if(requestedPopups.ContainsKey(contentName)) {
							requestedPopups.Remove(contentName);
						}
						FireContentClosed(provider, requestedPopup.Content.Type, contentName);
						RequestContent(contentName, true);
						break;
					case "AdClicked":
						if(requestedPopups.ContainsKey(contentName)) {
							requestedPopups.Remove(contentName);
						}
						FireContentClicked(provider, requestedPopup.Content.Type, contentName);
						RequestContent(contentName, true);
						break;
					case "AdFailed":
						requestedPopup.Responsed = true;
						if(requestedPopups.ContainsKey(contentName)) {
							requestedPopups.Remove(contentName);
						}
						FireContentFailed(provider, requestedPopup.Content.Type, contentName);
						// A failure raises the shared popup level and requests again without
						// clearing, so the next priority level or an undrawn random candidate is
						// tried.
						PopupPriorityLevel++;
						RequestContent(contentName, false);
						break;
					case "AdPresented":
						FireContentPresented(provider, requestedPopup.Content.Type, contentName);
						break;
					case "AdUsed":
						if(requestedPopups.ContainsKey(contentName)) {
							requestedPopups.Remove(contentName);
						}
						RequestContent(contentName, true);
						break;
					case "AdRewarded":
						// int.Parse throws FormatException if the reward text is not an integer.
						int score = int.Parse(details["reward"]);
						FireContentRewarded(provider, requestedPopup.Content.Type, contentName, score);
						break;
					}
				}
			}
		}
		if (contentType == AdShowPlacementType.Banner) {
			if (Providers.ContainsKey (providerName)) {
				AdShowProvider provider = Providers [providerName];
				switch(state){
				case "AdRequested":
					FireContentRequested(provider, AdShowContentType.Banner, contentName);
					break;
				case "AdReceived":
					FireContentReceived(provider, AdShowContentType.Banner, contentName);
					AdShowContentItem banner = GetBannerItem(contentName, provider.ProviderName);
					if(banner != null) {
						banner.Responsed = true;
						// A loaded banner removes its lower-preference fallbacks and fixes the
						// level at its own priority.
						DestroyBannersWithLessPriority(banner.Content.Priority);
					}
					break;
				case "AdClosed":
					FireContentClosed(provider, AdShowContentType.Banner, contentName);
					break;
				case "AdClicked":
					FireContentClicked(provider, AdShowContentType.Banner, contentName);
					break;
				case "AdFailed":
					FireContentFailed(provider, AdShowContentType.Banner, contentName);
					Debug.Log ("Banner Ad Failed! " + provider.ProviderName);
					AdShowContentItem request = GetBannerItem(contentName, provider.ProviderName);
					if (request == null) {
						break;
					}
					request.Responsed = true;
					// Falls back only for a banner not already recorded as failed and only while
					// the placement should be visible. bannerState must already hold this name,
					// which RequestContent ensures.
					if (failedBanners.Contains (request) == false && (bannerState[contentName] == true)) {
						Debug.Log ("Request next banner");
						failedBanners.Add (request);
						BannerPriorityLevel++;
						RequestContent (contentName, false);
					} else {
						Debug.Log ("Already failed banner!");
					}
					break;
				case "AdPresented":
					FireContentPresented(provider, AdShowContentType.Banner, contentName);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Handles a report string of the form Provider-content-state, for example
	/// "RevMob-Main-AdReceived" resolves to provider "AdShowRevMob", content "Main" and state
	/// "AdReceived". Fewer than three tokens are ignored, and tokens after the third are dropped.
	/// </summary>
	public static void ProviderResponse (string response) {
		Debug.Log ("ProviderResponse");
		Debug.Log (response);
		// Splitting on '-' means a content name containing '-' shifts the tokens, so state is read
		// from the wrong part.
		string[] tokens = response.Split(new char[] { '-' });
		if (tokens.Length > 2) {
			string providerName = "AdShow" + tokens [0];
			string contentName = tokens [1];
			string state = tokens [2];
			AdShowPlacementType contentType = AdShow.Settings.FindPlacement (contentName).PlacementType;
			if (contentType == AdShowPlacementType.Popup) {
				if (Providers.ContainsKey (providerName)) {
					AdShowProvider provider = Providers [providerName];
					if(requestedPopups.ContainsKey (contentName)) {
						AdShowContentItem requestedPopup = requestedPopups [contentName];
						switch (state) {
						case "AdRequested":
							FireContentRequested(provider, requestedPopup.Content.Type, contentName);
							break;
						case "AdReceived":
							FireContentReceived(provider, requestedPopup.Content.Type, contentName);
							break;
						case "AdClosed":
							Debug.Log ("AdShow.ProviderResponse() - AdClosed");
							if(requestedPopups.ContainsKey(contentName)) {
								requestedPopups.Remove(contentName);
							}
							FireContentClosed (provider, requestedPopup.Content.Type, contentName);
							Debug.Log ("AdShow.ProviderResponse() - Request new content");
							RequestContent (contentName, true);
							break;
						case "AdClicked":
							Debug.Log ("AdShow.ProviderResponse() - AdClicked");
							if(requestedPopups.ContainsKey(contentName)) {
								requestedPopups.Remove(contentName);
							}
							FireContentClicked (provider, requestedPopup.Content.Type, contentName);
							Debug.Log ("AdShow.ProviderResponse() - Request new content");
							RequestContent (contentName, true);
							break;
						case "AdFailed":
							Debug.Log ("AdShow.ProviderResponse() - AdFailed");
							if(requestedPopups.ContainsKey(contentName)) {
								requestedPopups.Remove(contentName);
							}
							FireContentFailed (provider, requestedPopup.Content.Type, contentName);
							PopupPriorityLevel++;
							Debug.Log ("AdShow.ProviderResponse() - Request new content");
							RequestContent (contentName, false);
							break;
						case "AdPresented":
							FireContentPresented (provider, requestedPopup.Content.Type, contentName);
							break;
						// The string format carries no reward amount, so no reward event is raised
						// on this path.
						case "AdRewarded": 
							break;
						case "AdUsed":
							if(requestedPopups.ContainsKey(contentName)) {
								requestedPopups.Remove(contentName);
							}
							RequestContent (contentName, true);
							break;
						}
					}
				}
			}
			if (contentType == AdShowPlacementType.Banner) {
				if(Providers.ContainsKey(providerName)) {
					AdShowProvider provider = Providers[providerName];
					switch (state) {
					case "AdRequested":
						FireContentRequested(provider, AdShowContentType.Banner, contentName);
						break;
					case "AdReceived":
						FireContentReceived(provider, AdShowContentType.Banner, contentName);
						AdShowContentItem banner = GetBannerItem(contentName, provider.ProviderName);
						if(banner != null) {
							// Same pruning as JsonResponse, but this path does not set Responsed
							// on the banner item.
							DestroyBannersWithLessPriority(banner.Content.Priority);
						}
						break;
					case "AdClosed":
						FireContentClosed(provider, AdShowContentType.Banner, contentName);
						break;
					case "AdClicked":
						FireContentClicked(provider, AdShowContentType.Banner, contentName);
						break;
					case "AdFailed":
						FireContentFailed(provider, AdShowContentType.Banner, contentName);
						Debug.Log ("Banner Ad Failed! " + provider.ProviderName);
						AdShowContentItem request = GetBannerItem(contentName, provider.ProviderName);
						// Unlike JsonResponse, this path falls back without consulting
						// bannerState.
						if (failedBanners.Contains (request) == false) {
							Debug.Log ("Request next banner");
							failedBanners.Add (request);
							BannerPriorityLevel++;
							RequestContent (contentName, false);
						} else {
							Debug.Log ("Already failed banner!");
						}
						break;
					case "AdPresented":
						FireContentPresented(provider, AdShowContentType.Banner, contentName);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Cached results of the plugin queries, written by ReadSystemState.
	/// </summary>
	private static bool deviceIsTablet;
	private static bool deviceIsPhone;
}
