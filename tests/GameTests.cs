// The calls that no screen reaches, and the rules under the jobs, from a caller's code: the game
// runs in this process from mainScene, built by the start's own scenes, in a folder of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Created once for the whole "Game" collection, so every test in GameTests shares one loaded game,
/// and whatever one test leaves in scenes, static events or saved values is what the next one
/// starts from.
/// </summary>
public class GameFixture {
	public GameFixture() {
		// Directory.SetCurrentDirectory is process-wide; pointing it at a new temp folder before
		// any scene loads makes relative paths the game uses resolve there instead of beside the
		// test assemblies.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game").FullName);
		// Set before the first load, so that mainScene is built by Scenes.Build.
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene("mainScene");
		// One frame after the load gives the new scene a step to run before any test reads it.
		Engine.Step(Frame);
	}

	/// <summary>
	/// The step length used for every frame here: 1/60 s, about 0.0167 s, so 60 steps advance one
	/// simulated second.
	/// </summary>
	public const float Frame = 1f / 60f;
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

[Collection("Game")]
public class GameTests {
	/// <summary>
	/// Key of the billing plugin in AndroidJavaObject.Plugins; the unlock test swaps the factory
	/// stored under it and then puts the original back.
	/// </summary>
	const string Billing = "com.syderix.InAppManager.InAppManager";

	/// <summary>
	/// Loads the scene by name and steps two frames before returning, so callers that look up
	/// objects right after find the scene already running.
	/// </summary>
	static void Load(string scene) {
		Application.LoadLevel(scene);
		Engine.Step(GameFixture.Frame);
		Engine.Step(GameFixture.Frame);
	}

	/// <summary>
	/// Swaps Console.Out for a StringWriter while action runs and returns what was written; the
	/// finally restores the previous writer even when action throws, so later output is not
	/// swallowed. The swap is process-wide, so writes from any thread during the call are captured
	/// too.
	/// </summary>
	static string Output(Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>
	/// The game's labels are TextMesh components, so the shown text is read from the object found
	/// by name.
	/// </summary>
	static string Text(string name) {
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}

	// The store answering paid: set by the test alone.
	class PaidStore : AndroidPlugin {
		public PaidStore() : base("PaidStore") { }
		/// <summary>
		/// Every method name gets the same answer, the Purchased state as an int, so whatever the
		/// manager asks this store reads as a completed purchase.
		/// </summary>
		public override object Call(string method, object[] args) { return (int)InAppPurchaseState.Purchased; }
	}

	// A provider of no network, to reach the base class's own rules with a flag of its own.
	class ProbeProvider : AdShowProvider {
		/// <summary>
		/// Static, so every ProbeProvider instance shares this one flag, and it keeps its value
		/// from test to test within the process.
		/// </summary>
		static bool probeInitialized;
		/// <summary>
		/// Whatever the base class reads or writes through this property lands in the static field
		/// above.
		/// </summary>
		protected override bool initialized { get { return probeInitialized; } set { probeInitialized = value; } }
		/// <summary>
		/// The key this instance is found under in AdShow.Providers.
		/// </summary>
		public override string ProviderName { get { return "AdShowProbe"; } }
		public override string Version { get { return "1.0"; } }
		/// <summary>
		/// Null for all four lists and no-op content calls: the probe brings nothing of its own
		/// beyond its name and its flag.
		/// </summary>
		public override string[] RequiredPermissions { get { return null; } }
		public override string[] OptionalPermissions { get { return null; } }
		public override string[] RequiredFrameworks { get { return null; } }
		public override string[] OptionalFrameworks { get { return null; } }
		public override void RequestContent(AdShowContent content) { }
		public override void ShowContent(AdShowContent content) { }
		public override void HideContent(AdShowContent content) { }
		public override void DestroyContent(AdShowContent content) { }
		public override bool IsContentReady(AdShowContent content) { return false; }
	}

	// Signed in, but every report fails, as when the network is down.
	class OfflinePlatform : ISocialPlatform, ILocalUser {
		/// <summary>
		/// The platform serves as its own local user, so one object answers both roles.
		/// </summary>
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return true; } }
		/// <summary>
		/// Authentication succeeds at once and authenticated is always true, so the manager treats
		/// this platform as signed in.
		/// </summary>
		public void Authenticate(Action<bool> callback) { callback(true); }
		public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}

	/// <summary>
	/// Gives the rejection test a flag of its own; sharing ProbeProvider's static flag could carry
	/// over a value set by an earlier test.
	/// </summary>
	class RejectedProbe : ProbeProvider {
		static bool rejectedInitialized;
		protected override bool initialized { get { return rejectedInitialized; } set { rejectedInitialized = value; } }
	}

	[Fact]
	public void J4UnlockFiresTheStoreAnswerAndOnlyAPaidStoreUnlocks() {
		// Collects each state the manager reports, in order, through the static
		// PurchaseStateChanged event.
		List<InAppPurchaseState> answers = new List<InAppPurchaseState>();
		EventHandler<InAppPurchaseArgs> record = (sender, args) => answers.Add(args.State);
		// The original factory, kept so the finally can restore it; the table is shared by every
		// later test.
		Func<AndroidPlugin> store = AndroidJavaObject.Plugins[Billing];
		InAppManager.PurchaseStateChanged += record;
		try {
			// In inappScene, next moves to the second ball and select tries to buy it from the
			// default store, which refuses, so SelectText still reads unlock.
			Load("inappScene");
			Program.Execute("press next");
			Program.Execute("press select");
			string refused = Text("SelectText");
			// From here the table hands out a PaidStore, so the same select now succeeds.
			AndroidJavaObject.Plugins[Billing] = () => new PaidStore();
			Program.Execute("press select");

			Assert.Equal("unlock", refused);
			// One answer per select, in order: Failed from the default store, then Purchased from
			// PaidStore.
			Assert.Equal(new[] { InAppPurchaseState.Failed, InAppPurchaseState.Purchased }, answers);
			Assert.Equal("select", Text("SelectText"));
			Assert.True(InAppManager.IsProductAvailable("ball_gold"));
		} finally {
			// A failed assertion leaves neither the paid store nor the recording handler behind.
			AndroidJavaObject.Plugins[Billing] = store;
			InAppManager.PurchaseStateChanged -= record;
		}
	}

	[Fact]
	public void J5ACatchAfterTheEndCountsNothing() {
		Load("gameScene");
		// One catch while the round is still running.
		Program.Execute("catch");
		// Steps one frame at a time until the round ends by itself, so the catch below comes after
		// the end.
		while (!GameController.isGameEnd) {
			Engine.Step(GameFixture.Frame);
		}
		Program.Execute("catch");

		// The round has moved to resultScene with Result still 1: the late catch changed neither
		// the saved value nor PointText.
		Assert.Equal("resultScene", Engine.LoadedScene);
		Assert.Equal(1, PlayerPrefs.GetInt("Result"));
		Assert.Equal("1", Text("PointText"));
	}

	[Fact]
	public void J7MusicFadesOutAndBackWithoutSavingAndItsControlsWork() {
		MusicManager music = MusicManager.Instance;
		// Volume 0.8, then a 0.5 s fade out; the one-second wait covers the whole fade before the
		// values are read.
		music.SetVolume(0.8f);
		music.FadeStop(0.5f);
		Program.Execute("wait 1");
		float faded = music.Volume;
		bool playedFaded = music.IsPlaying;
		// Fading back in over 0.5 s must return to the 0.8 set before the fade.
		music.FadePlay(0.5f);
		Program.Execute("wait 1");

		Assert.Equal(0f, faded);
		Assert.False(playedFaded);
		Assert.Equal(0.8f, music.Volume);
		Assert.True(music.IsPlaying);
		Assert.Equal(0.8f, music.GetVolume());
		// Pause, Play and Stop each flip IsPlaying at once, with no frame step in between.
		music.Pause();
		Assert.False(music.IsPlaying);
		music.Play();
		Assert.True(music.IsPlaying);
		music.Stop();
		Assert.False(music.IsPlaying);
		// Sound volume is the global AudioListener.volume, so 0.3 shows there and comes back
		// through GetVolume.
		SoundManager.Instance.SetVolume(0.3f);
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.Equal(0.3f, SoundManager.Instance.GetVolume());
	}

	[Fact]
	public void J9ScoresOnlyWhenSignedInMilestonesOnceDaysOncePerDay() {
		SocialManager social = SocialManager.Instance;
		PlayGamesPlatform games = PlayGamesPlatform.Instance;
		// Signed out first, so the score of 11 must not reach the platform's recorded scores;
		// after Authenticate the score of 12 must.
		social.SignOut();
		social.SubmitScore(11, "board");
		bool signedOutSubmitted = games.Scores.Contains(("board", 11L));
		social.Authenticate();
		social.SubmitScore(12, "board");

		Assert.False(signedOutSubmitted);
		Assert.Contains(("board", 12L), games.Scores);

		// A failed report is sent again at the next update.
		PlayerPrefs.SetInt("Achievements", 49);
		// Reports go through Social.Active, so swapping it makes this update run against the
		// failing platform; games is put back right after.
		Social.Active = new OfflinePlatform();
		social.UpdateAchievements();
		Social.Active = games;
		// Saved values are reset so the next two updates can be traced: each adds one to
		// Achievements, 49 to 50 and then 50 to 51, and a day count of 1 dated on a long-past day
		// becomes 2 on the first update only.
		PlayerPrefs.SetInt("Achievements", 49);
		PlayerPrefs.SetInt("AchDateCount", 1);
		PlayerPrefs.SetString("AchDate", "2000-01-01");
		// Cleared so the comparison holds only what this update reports.
		games.Achievements.Clear();
		social.UpdateAchievements();
		// The first update reaches the 50 milestone and a second play day, and reports them in
		// this order.
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_50", "YOUR_ACHIEVEMENT_ID_2DAILYPLAY" }, games.Achievements.Keys);

		// A second update on the same day, at 51, reports nothing: no new milestone, and the day
		// was already counted.
		games.Achievements.Clear();
		social.UpdateAchievements();
		Assert.Empty(games.Achievements);
		Assert.Equal(51, PlayerPrefs.GetInt("Achievements"));
		Assert.Equal(2, PlayerPrefs.GetInt("AchDateCount"));
	}

	[Fact]
	public void J10AnswersInBothFormsRaiseTheEventsThenAdsAreRemovedAndRestored() {
		List<string> events = new List<string>();
		// Each handler writes a short label, so the list shows which events fired and in what
		// order.
		AdShowContentReceived received = (sender, type, name) => events.Add("Received " + type);
		AdShowContentPresented presented = (sender, type, name) => events.Add("Presented " + type);
		AdShowContentRewarded rewarded = (sender, type, name, reward) => events.Add("Rewarded " + reward);
		// The sender is the provider component, so its ProviderName, AdShowAdMob, is what gets
		// recorded.
		AdShowContentClicked clicked = (sender, type, name) => events.Add("Clicked " + ((AdShowProvider)sender).ProviderName);
		AdShowContentClosed closed = (sender, type, name) => events.Add("Closed " + name);
		AdShowContentFailed failed = (sender, type, name) => events.Add("Failed " + name);
		AdShow.ContentReceived += received;
		AdShow.ContentPresented += presented;
		AdShow.ContentRewarded += rewarded;
		AdShow.ContentClicked += clicked;
		AdShow.ContentClosed += closed;
		AdShow.ContentFailed += failed;
		// JSON form of an answer; doubled braces are literal braces for string.Format, and {0}
		// takes the state.
		string json = "send AdShowAdMob Response {{\"provider\":\"AdMob\",\"content\":\"main_full\",\"state\":\"{0}\",\"reward\":\"5\"}}";
		try {
			// Destroyed and requested again so main_full starts fresh; readiness is read right
			// after the request.
			AdShow.DestroyContent("main_full");
			AdShow.RequestContent("main_full");
			bool ready = AdShow.IsContentReady("main_full");
			// Answers alternate between the dash form provider-content-state and the JSON form,
			// and each must raise its own event.
			Program.Execute("send AdShowAdMob Response AdMob-main_full-AdReceived");
			Program.Execute(string.Format(json, "AdPresented"));
			Program.Execute(string.Format(json, "AdRewarded"));
			Program.Execute("send AdShowAdMob Response AdMob-main_full-AdClicked");
			Program.Execute(string.Format(json, "AdClosed"));
			Program.Execute("send AdShowAdMob Response AdMob-main_full-AdFailed");

			Assert.True(ready);
			// main_full is reported as Interstitial, and Rewarded carries the JSON reward value 5.
			Assert.Equal(new[] { "Received Interstitial", "Presented Interstitial", "Rewarded 5", "Clicked AdShowAdMob", "Closed main_full", "Failed main_full" }, events);
		} finally {
			// The events are static, so the handlers are removed even on failure, keeping later
			// tests from writing into this list.
			AdShow.ContentReceived -= received;
			AdShow.ContentPresented -= presented;
			AdShow.ContentRewarded -= rewarded;
			AdShow.ContentClicked -= clicked;
			AdShow.ContentClosed -= closed;
			AdShow.ContentFailed -= failed;
		}

		// The plugin reports banner calls on the console, so they are checked through captured
		// output; ShowContent passes False as its second value.
		string banner = Output(() => {
			AdShow.HideContent("main_banner");
			AdShow.ShowContent("main_banner");
		});
		Assert.Contains("plugin: HideContent(main_banner)", banner);
		Assert.Contains("plugin: ShowContent(main_banner, False)", banner);

		// RemoveAds marks main_full and main_banner removed but not more_games, saves
		// AdShowAdsRemoved and destroys main_full, and a later request for main_full no longer
		// reaches the plugin.
		string removing = Output(AdShow.RemoveAds);
		Assert.True(AdShow.IsContentRemoved("main_full"));
		Assert.True(AdShow.IsContentRemoved("main_banner"));
		Assert.False(AdShow.IsContentRemoved("more_games"));
		Assert.True(PlayerPrefs.HasKey("AdShowAdsRemoved"));
		Assert.Contains("plugin: DestroyContent(main_full)", removing);
		Assert.DoesNotContain("RequestContent(main_full", Output(() => AdShow.RequestContent("main_full")));
		// Restored so later tests in the collection see ads again.
		AdShow.RestoreAds();
		Assert.False(AdShow.IsContentRemoved("main_full"));
	}

	[Fact]
	public void J10DelayedRequestAndShowWaitTheirTime() {
		// A request for more_games due in 2 s, and a display of it due in 1 s.
		AdShowRequest.CreateRequest("more_games", 2);
		AdShowDisplay display = new GameObject("Display").AddComponent<AdShowDisplay>();
		display.ContentName = "more_games";
		display.DelayTime = 1;
		// After 0.9 s neither is due; 0.9 + 0.2 = 1.1 s passes the display's 1 s but not the
		// request's 2 s; one more second reaches 2.1 s and the request fires.
		string early = Output(() => Program.Execute("wait 0.9"));
		string shown = Output(() => Program.Execute("wait 0.2"));
		string requested = Output(() => Program.Execute("wait 1"));

		Assert.DoesNotContain("more_games", early);
		Assert.Contains("Use Interval Counter", shown);
		// The display destroys itself once shown, and a destroyed UnityEngine object compares
		// equal to null.
		Assert.True(display == null);
		Assert.DoesNotContain("AdShow.RequestContent(more_games)", shown);
		Assert.Contains("AdShow.RequestContent(more_games)", requested);
	}

	[Fact]
	public void J10SettingsLookUpsAndAdditions() {
		AdShowSettings settings = AdShow.Settings;
		AdShowProviderSettings admob = AdShow.SelectedStore.FindSettings("AdShowAdMob");

		// These lookups run on the settings the running game loaded.
		Assert.Same(settings.Stores[0], settings.FindStore("GooglePlay"));
		Assert.Null(settings.FindStore("Nowhere"));
		Assert.Null(settings.FindPlacement("nowhere"));
		// more_games is the third of three placements, index 2, but an unknown name also gives 0,
		// the same as main_banner, so 0 alone does not mean not found.
		Assert.Equal(2, settings.PlacementIndex("more_games"));
		Assert.Equal(0, settings.PlacementIndex("nowhere"));
		Assert.Equal("main_full", settings.PlacementName(1));
		Assert.Equal(new[] { "main_banner", "main_full", "more_games" }, settings.PlacementNames);
		Assert.Null(AdShow.SelectedStore.FindSettings("AdShowNone"));
		Assert.Single(admob.ContentsWithName("main_full"));
		Assert.True(admob.IsTestDeviceIncluded("TEST-DEVICE-0001"));
		Assert.False(admob.IsTestDeviceIncluded("OTHER"));

		// On fresh objects, adding the same store twice, an empty placement name, or a second
		// provider settings with an existing name leaves each list unchanged.
		AdShowSettings added = new AdShowSettings();
		AdShowStore store = new AdShowStore();
		added.AddStore(store);
		added.AddStore(store);
		added.AddPlacement("");
		added.AddPlacement("bonus");
		store.AddSettings(new AdShowProviderSettings("AdShowHouse"));
		store.AddSettings(new AdShowProviderSettings("AdShowHouse"));
		Assert.Single(added.Stores);
		Assert.Equal(new[] { "bonus" }, added.PlacementNames);
		Assert.Single(store.ProviderSettings);
	}

	[Fact]
	public void J10MediationListsItsProvidersAndUploads() {
		AdShowMediation mediation = GameObject.Find("AdShowMediation").GetComponent<AdShowMediation>();
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "uploaded");
		string text = null;
		// A file URI goes through the same upload path as a web address; the callback stores the
		// body once it arrives.
		mediation.Upload(new Uri(file).AbsoluteUri, www => text = www.text);
		// The read runs on the thread pool, which the parallel start tests may keep busy for a while.
		for (int i = 0; i < 3000 && text == null; i++) {
			// Up to 3000 rounds of 10 ms, about 30 s in all; each round also steps a frame, so a
			// callback delivered during a frame can arrive.
			Thread.Sleep(10);
			Engine.Step(GameFixture.Frame);
		}

		// Seven providers, the same count of Initialize lines the start test expects.
		Assert.Equal(7, mediation.Providers.Length);
		Assert.True(mediation.IsProviderIncluded("AdShowHouse"));
		Assert.False(mediation.IsProviderIncluded("AdShowNone"));
		Assert.Equal("uploaded", text);
	}

	[Fact]
	public void J11AProviderRegistersOnceAndLooseCopiesOrRejectedOnesGo() {
		// loose has no parent; first, second and an AdShowAmazon share one parent.
		GameObject parent = new GameObject("Parent");
		GameObject loose = new GameObject("Loose");
		loose.AddComponent<ProbeProvider>().Initialize();
		GameObject first = new GameObject("First");
		first.transform.parent = parent.transform;
		first.AddComponent<ProbeProvider>().Initialize();
		GameObject second = new GameObject("Second");
		second.transform.parent = parent.transform;
		second.AddComponent<ProbeProvider>().Initialize();
		GameObject amazon = new GameObject("AdShowAmazon");
		amazon.transform.parent = parent.transform;
		amazon.AddComponent<AdShowAmazon>().Initialize();

		// Only first survives and is the one registered: the parentless probe, the second probe
		// under the same name and the added AdShowAmazon are all destroyed.
		Assert.True(loose == null);
		Assert.True(first != null);
		Assert.Same(first.GetComponent<ProbeProvider>(), AdShow.Providers["AdShowProbe"]);
		Assert.True(second == null);
		Assert.True(amazon == null);
		// The parent is destroyed with its children, so nothing from this test stays in the scene.
		UnityEngine.Object.Destroy(parent);
	}

	[Fact]
	public void J11RejectDestroysOnlyAProviderNotYetInitialized() {
		GameObject rejected = new GameObject("Rejected");
		// RejectedProbe has never been initialized under its own flag, so Reject destroys it.
		rejected.AddComponent<RejectedProbe>().Reject();
		GameObject kept = new GameObject("AdShowAdMob");
		// A fresh AdShowAdMob that never called Initialize itself is kept, so the check does not
		// rest on this instance alone.
		kept.AddComponent<AdShowAdMob>().Reject();

		Assert.True(rejected == null);
		Assert.True(kept != null);
		// Removed by hand, since Reject left it in place.
		UnityEngine.Object.Destroy(kept);
	}

	[Fact]
	public void J12DeviceHelpersReachThePhone() {
		string output = Output(() => AdShow.OpenStore("com.example.app"));
		CultureInfo culture = CultureInfo.CurrentCulture;
		// GetRegion follows the current culture, set here to two cultures in turn and then
		// restored, so later code on this thread keeps the original.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		AdShowRegion english = new AdShow().GetRegion();
		CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
		AdShowRegion japanese = new AdShow().GetRegion();
		CultureInfo.CurrentCulture = culture;

		Assert.Contains("Phone plugin: OpenStore(com.example.app)", output);
		Assert.True(AdShow.DeviceIsPhone());
		Assert.False(AdShow.DeviceIsTablet());
		Assert.Equal(AdShowRegion.Europe, english);
		Assert.Equal(AdShowRegion.Unknown, japanese);
		Assert.Equal("jar:file://" + Application.dataPath + "!/assets", AdShow.AppContentDataUri.OriginalString);
	}
}
