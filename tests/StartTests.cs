// The jobs through the start: each run is a fresh process in its own folder, fed typed lines.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests {
	/// <summary>
	/// Read once, when the class is first used, in the yyyy-MM-dd form the saved dates are compared
	/// in.
	/// </summary>
	static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

	// A folder for a run, with the saved preferences given as "type key value" lines.
	static string Folder(params string[] prefs) {
		// Every space in a pref line becomes a tab, so "int Result 3" is saved as int, tab,
		// Result, tab, 3, the same form the assertions later search for; values given here
		// therefore carry no spaces. With no prefs the file is written empty.
		string folder = Directory.CreateTempSubdirectory("start").FullName;
		File.WriteAllLines(Path.Combine(folder, "PlayerPrefs.txt"), Array.ConvertAll(prefs, p => p.Replace(' ', '\t')));
		return folder;
	}

	/// <summary>
	/// The raw saved file after the run, which the assertions search for tab-separated lines.
	/// </summary>
	static string Prefs(string folder) {
		return File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt"));
	}

	static string Run(string folder, string lines, string scene = null, string version = null) {
		// Uses the host named by DOTNET_HOST_PATH when set, else dotnet from the PATH; the run's
		// working folder is where its PlayerPrefs.txt is read and written.
		ProcessStartInfo info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			WorkingDirectory = folder
		};
		// The game assembly beside the tests; a scene argument, when given, follows it, and a
		// version goes in APP_VERSION.
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		if (scene != null) {
			info.ArgumentList.Add(scene);
		}
		if (version != null) {
			info.Environment["APP_VERSION"] = version;
		}
		using (Process process = Process.Start(info)) {
			// All lines are written and stdin closed before reading, so the game meets end of
			// input after the last line; ReadToEnd returns once the process closes its output.
			process.StandardInput.Write(lines);
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			// A run that has not exited within 60 s fails the test.
			Assert.True(process.WaitForExit(60000));
			return output;
		}
	}

	static int Count(string output, string text) {
		// Regex.Escape makes parentheses and dots match literally, so "Initialize(2)" is counted
		// as written.
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	// The text after the n-th "scene:" line, where the n-th look begins.
	static string AfterLook(string output, int n) {
		// at starts at -1 so the first search begins at 0, and each next search starts one past
		// the last hit: with hits at 10 and 50, n = 2 returns from 50. A failed search sets at to
		// -1 and the next one starts over from 0; if the last search fails, or n is 0,
		// Substring(-1) throws.
		int at = -1;
		for (int i = 0; i < n; i++) {
			at = output.IndexOf("scene: ", at + 1);
		}
		return output.Substring(at);
	}

	[Fact]
	public void J1LaunchSetsUpTheGameOnceAndLoadingMainAgainRunsNothingTwice() {
		string folder = Folder();
		// options then main loads mainScene a second time; each set-up line below is expected
		// exactly once, so the second load repeats none of it.
		string output = Run(folder, "press options\npress main\nlook\n");

		foreach (string setting in new[] { "qualityLevel = 1", "antiAliasing = 0", "pixelLightCount = 0", "targetFrameRate = 60", "vSyncCount = 0" }) {
			Assert.Equal(1, Count(output, "QualitySettings " + setting));
		}
		Assert.Equal(1, Count(output, "PlayGames: signed in as local player"));
		foreach (string placement in new[] { "main_banner", "main_full", "more_games" }) {
			Assert.Equal(1, Count(output, "AdShow.RequestContent(" + placement + ")"));
		}
		Assert.Equal(1, Count(output, "AudioSource.Play music (loop) volume 0.5"));
		Assert.Equal(1, Count(output, "GameRateBox plugin: Initialize(2)"));
		// Seven provider plugins initialize, one line each.
		Assert.Equal(7, Regex.Matches(output, @"AdShow\w+ plugin: Initialize\(").Count);
		Assert.Contains("AdShowAdMob plugin: AddTestDevice(TEST-DEVICE-0001)", output);
		Assert.DoesNotContain("Reject()", output);
		// The look output: scene name, its buttons in order, then music volume with its state,
		// then sound volume.
		Assert.Contains("scene: mainScene\nbuttons: options game more ach scores rate facebook twitter gplus\nmusic: 0.5 playing\nsound: 0.5", output);
		// The first launch counts one session.
		Assert.Contains("int\tGameRateBoxSessions\t1", Prefs(folder));
	}

	[Fact]
	public void J2MainMenuButtonsReachTheirScreensAndServices() {
		// Each press goes through its button; game comes last because it leaves the menu.
		string output = Run(Folder(), "press more\npress more\npress ach\npress scores\npress rate\npress facebook\npress twitter\npress gplus\npress game\nlook\n");

		// Either provider may be the one asked for more_games, so both names are accepted.
		Assert.Matches(@"AdShow(Chartboost|Upsight) plugin: ShowContent\(more_games, False\)", output);
		Assert.Contains("Phone plugin: ShowMessageBox(More games, No content available, check device network settings!)", output);
		Assert.Contains("PlayGames achievements: ", output);
		Assert.Contains("PlayGames leaderboard YOUR_LEADERBOARD_ID: ", output);
		Assert.Contains("GameRateBox plugin: OpenRateLink(com.example.candycatch)", output);
		Assert.Contains("Phone plugin: OpenFacebookPage(FACEBOOK_PAGE_ID)", output);
		Assert.Contains("Phone plugin: OpenTwitterPage(ExampleStudioDev)", output);
		Assert.Contains("scene: gameScene", output);
	}

	[Fact]
	public void ExitDialogAnswersNoMoreAndBack() {
		// Replace fills {0} rather than string.Format, which would read the JSON braces as
		// placeholders.
		string answer = "send ButtonListener Response {\"messageId\":\"ExitGame\",\"buttonId\":\"{0}\"}\n";
		// back opens the exit box; buttonId 2 is the third button in the shown list and 0 the
		// first; escape is sent last.
		string output = Run(Folder(), "back\n" + answer.Replace("{0}", "2") + "look\n" + answer.Replace("{0}", "0") + answer.Replace("{0}", "0")
			+ answer.Replace("{0}", "escape") + "look\n");

		Assert.Contains("SysMessageBox plugin: Show(ButtonListener, ExitGame, Exit Game?, null, [More Games, Yes, No])", output);
		// The first look, after the answer 2, still shows mainScene.
		Assert.Contains("scene: mainScene", AfterLook(output, 1));
		Assert.Matches(@"AdShow(Chartboost|Upsight) plugin: ShowContent\(more_games, False\)", output);
		Assert.Contains("Phone plugin: OpenDeveloperPage(Example+Studio+Games)", output);
		Assert.Contains("AdShowHouse.OnApplicationQuit", output);
		// Only the first look printed a scene line; the second, after the last answer, printed
		// none, alongside the quit logged above.
		Assert.Equal(1, Count(output, "scene: "));
	}

	[Fact]
	public void J3OptionsBarsStartAtTheSavedVolumesAndSaveTheirMoves() {
		string folder = Folder();
		// Two runs share one folder, so the second starts from what the first saved.
		string first = Run(folder, "press options\nlook\nbar MusicVolume 0\nbar SoundVolume 0.8\nlook\n");
		string second = Run(folder, "press options\nlook\nbar MusicVolume 0.3\nback\nlook\n");

		Assert.Contains("bar MusicVolume: 0.5\nbar SoundVolume: 0.5", first);
		Assert.Contains("AudioSource.Stop music", first);
		// Music at 0 is stopped, not only silent.
		Assert.Contains("music: 0 stopped\nsound: 0.8", AfterLook(first, 2));
		// The second run's bars open at the first run's 0 and 0.8.
		Assert.Contains("bar MusicVolume: 0\nbar SoundVolume: 0.8", second);
		Assert.Contains("scene: mainScene", AfterLook(second, 2));
		// After back to the menu, music plays again at the moved 0.3, which is saved as a float.
		Assert.Contains("music: 0.3 playing", AfterLook(second, 2));
		Assert.Contains("float\tMusicVolume\t0.3", Prefs(folder));
	}

	[Fact]
	public void J4BallSelectWrapsSavesAndTheStoreRefusesAnUnlock() {
		string folder = Folder();
		// Trace: Classic, next to Gold, select asks to buy ball_gold and the store refuses; prev
		// twice goes from Gold to Classic, then wraps to the last ball, Rainbow; next wraps back
		// to Classic, and select starts gameScene with SelectedBall 0.
		string output = Run(folder, "look\npress next\npress select\nlook\npress prev\npress prev\nlook\npress next\npress select\nlook\n", "inappScene");

		Assert.Contains("text BallName: Classic\ntext BallNameS: Classic\nsprite Picture: Classic\ntext SelectText: select", AfterLook(output, 1));
		Assert.Contains("Billing plugin: PurchaseProduct(ball_gold)", output);
		Assert.Contains("text BallName: Gold\ntext BallNameS: Gold\nsprite Picture: Gold\ntext SelectText: unlock\ntext SelectTextS: unlock", AfterLook(output, 2));
		Assert.Contains("text BallName: Rainbow", AfterLook(output, 3));
		Assert.Contains("scene: gameScene", AfterLook(output, 4));
		Assert.Contains("int\tSelectedBall\t0", Prefs(folder));
	}

	[Fact]
	public void J5RoundCountsCatchesAndEndsOnTheResultScene() {
		string folder = Folder();
		// Two catches, a look while the round still runs, then 8 s of waiting before the next
		// look, by which time resultScene shows 2 and Result is saved.
		string output = Run(folder, "catch\ncatch\nlook\nwait 8\nlook\n", "gameScene");

		Assert.Contains("scene: gameScene", AfterLook(output, 1));
		Assert.Contains("scene: resultScene\ntext PointText: 2\ntext PointTextS: 2", AfterLook(output, 2));
		Assert.Contains("int\tResult\t2", Prefs(folder));
	}

	[Fact]
	public void J6ResultPlaysTheRightSoundAfterASecondAndSubmitsOnlyWhenSignedIn() {
		// Result 3 under Record 5 plays tryagain; a second run with 7 over 5 plays record.
		string folder = Folder("int Result 3", "int Record 5");
		string output = Run(folder, "look\nwait 0.5\nlook\nwait 1\npress inapp\npress menu\nlook\n", "resultScene");
		string record = Run(Folder("int Result 7", "int Record 5"), "wait 1.5\n", "resultScene");

		Assert.Contains("text PointText: 3\ntext PointTextS: 3\ntext PromoText: Try Candy Match\nbuttons: options game menu more ach scores rate\n", AfterLook(output, 1));
		// Up to the second look, at 0.5 s, no sound has played; the sound comes only after it.
		Assert.DoesNotContain("PlayOneShot", output.Substring(0, output.IndexOf("scene: ", output.IndexOf("scene: ") + 1)));
		Assert.Contains("AudioSource.PlayOneShot tryagain", AfterLook(output, 2));
		// Started straight in resultScene, the player is not signed in, so the score is refused
		// and nothing reaches the platform.
		Assert.Contains("SubmitScore failed! Use not logged in!", output);
		Assert.DoesNotContain("PlayGames: score", output);
		// resultScene has no inapp button, so the press is reported and ignored; menu then returns
		// to mainScene.
		Assert.Contains("No button inapp", output);
		Assert.Contains("scene: mainScene", AfterLook(output, 3));
		// A lower result leaves the record at 5.
		Assert.Contains("int\tRecord\t5", Prefs(folder));
		Assert.Contains("AudioSource.PlayOneShot record", record);
	}

	[Fact]
	public void J6ASignedInRoundSubmitsShowsTheFullAdOnceAndMovesThePromotion() {
		// Started from the menu, and signed in there, two rounds with no catches, each given 8 s
		// to end.
		string output = Run(Folder(), "press game\nwait 8\nlook\npress game\nwait 8\nlook\n");

		Assert.Contains("PlayGames: score 0 reported to LEADERBOARD_ID", output);
		// The full ad shows once over two rounds; the second attempt is refused as too soon.
		Assert.Equal(1, Count(output, "AdShowAdMob plugin: ShowContent(main_full, False)"));
		Assert.Contains("AdShow.ShowContent (Popup) - Too soon!", output);
		Assert.Contains("text PromoText: Try Candy Match", AfterLook(output, 1));
		// The promotion text changes from the first result to the second.
		Assert.Contains("text PromoText: Try Ball Bounce", AfterLook(output, 2));
	}

	[Fact]
	public void J8RatePromptOpensWhenDueOnceAtATimeAndTheAnswersPostponeIt() {
		// Dated three days back, so the prompt is already due.
		string due = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd");
		string folder = Folder("int GameRateBoxSessions 9", "string GameRateBoxVersion 1.0", "string GameRateBoxDate " + due);
		// Pause opens the prompt and button 1 answers it; the second pause, after resume, must not
		// open it again.
		string output = Run(folder, "pause\nsend GameRateBox Response {\"button\":\"1\"}\nresume\npause\n");
		string laterAnswer = Prefs(folder);
		string declined = Folder("int GameRateBoxSessions 10", "string GameRateBoxVersion 1.0", "string GameRateBoxDate " + due);
		Run(declined, "send GameRateBox Response {\"button\":\"0\"}\n");
		string never = Folder("int GameRateBoxSessions 10", "string GameRateBoxVersion 1.0", "string GameRateBoxDate " + due);
		Run(never, "send GameRateBox Response {\"button\":\"2\"}\n");

		Assert.Equal(1, Count(output, "GameRateBox plugin: ShowRateBox(Candy Catch, com.example.candycatch)"));
		// Button 1 moves the date to today, and sessions go from the saved 9 to 11.
		Assert.Contains("string\tGameRateBoxDate\t" + Today, laterAnswer);
		Assert.Contains("int\tGameRateBoxSessions\t11", laterAnswer);
		// Buttons 0 and 2 both push the date 365 days ahead.
		Assert.Contains("string\tGameRateBoxDate\t" + DateTime.Now.AddDays(365).ToString("yyyy-MM-dd"), Prefs(declined));
		Assert.Contains("string\tGameRateBoxDate\t" + DateTime.Now.AddDays(365).ToString("yyyy-MM-dd"), Prefs(never));
	}

	[Fact]
	public void J8ANewGameVersionRestartsTheDays() {
		string folder = Folder("int GameRateBoxSessions 20", "string GameRateBoxVersion 1.0", "string GameRateBoxDate " + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd"));
		// With empty input the game only starts; version 2.0 against the saved 1.0 resets the date
		// to today and saves the new version, so 20 sessions and 30 days past no longer open the
		// prompt.
		string output = Run(folder, "", null, "2.0");

		Assert.DoesNotContain("ShowRateBox(", output);
		Assert.Contains("string\tGameRateBoxVersion\t2.0", Prefs(folder));
		Assert.Contains("string\tGameRateBoxDate\t" + Today, Prefs(folder));
	}

	[Fact]
	public void J11ProvidersStartWithTheirSettingsAndFollowTheAppsLife() {
		string output = Run(Folder(), "pause\nresume\nback\nquit\n");
		// The AdShowAdMob StartSession line marks the resume: what follows is resume, back and
		// quit, and what comes before is launch and pause.
		string resumed = output.Substring(output.IndexOf("AdShowAdMob plugin: StartSession()"));

		Assert.Contains("AdShowChartboost plugin: Initialize(chartboost-app-0001, chartboost-signature-0001)", output);
		Assert.Contains("AdShowUpsight plugin: Initialize(upsight-token-0001, upsight-secret-0001)", output);
		Assert.Contains("AdShowRevMob plugin: Initialize(True, 100)", output);
		// Image sizes as width times height: 4 × 4 = 16 ints for the close button, 4 × 6 = 24 for
		// the interstitial and 8 × 2 = 16 for the banner.
		Assert.Contains("AdShowHouse plugin: Initialize(15, 30)\nAdShowHouse plugin: SetupCloseButton(16 ARGB ints, first 0xFFFFFFFF, 4, 4)", output);
		Assert.Contains("AdShowHouse plugin: AddInterstitialImage(24 ARGB ints, first 0xFFFFFFFF, 4, 6, market://details?id=com.example.othergame)", output);
		Assert.Contains("AdShowHouse plugin: AddBannerImage(16 ARGB ints, first 0xFFFFFFFF, 8, 2, market://details?id=com.example.othergame)", output);
		Assert.Contains("AdShowHouse plugin: AddPopup(market://details?id=com.example.othergame)", output);
		Assert.Contains("AdShowChartboost plugin: StopSession()", output.Substring(0, output.Length - resumed.Length));
		// On resume the banner is destroyed and then requested again, in that order.
		Assert.Contains("AdShowAdMob plugin: DestroyContent(main_banner)\nAdShow.RequestContent(main_banner)", resumed);
		Assert.Contains("AdShowChartboost plugin: StartSession()", resumed);
		Assert.Contains("AdShowChartboost plugin: BackButtonDown()", resumed);
		Assert.Contains("AdShowHouse plugin: DestroySession()", resumed);
	}

	[Fact]
	public void J10PopupsAndBannersFallBackByPriorityInBothAnswerForms() {
		// main_full fails on four providers in turn, from AdShowAdMob to AdShowRevMob, in both
		// answer forms; then 59 s pass, a look marks the time, and 2 s more reach 61 s, past the
		// 60 s retry delay. The banner then fails on AdShowAdMob and AdShowAmazon.
		string output = Run(Folder(), "send AdShowAdMob Response AdMob-main_full-AdFailed\n"
			+ "send AdShowAmazon Response {\"provider\":\"Amazon\",\"content\":\"main_full\",\"state\":\"AdFailed\"}\n"
			+ "send AdShowAppLovin Response AppLovin-main_full-AdFailed\n"
			+ "send AdShowRevMob Response RevMob-main_full-AdFailed\nwait 59\nlook\nwait 2\n"
			+ "send AdShowAdMob Response AdMob-main_banner-AdFailed\n"
			+ "send AdShowAmazon Response {\"provider\":\"Amazon\",\"content\":\"main_banner\",\"state\":\"AdFailed\"}\n");

		string[] order = { "AdShowAdMob plugin: RequestContent(main_full", "AdShowAmazon plugin: RequestContent(main_full", "AdShowAppLovin plugin: RequestContent(main_full",
			"AdShowRevMob plugin: RequestContent(main_full", "CreateRequest - delay: 60", "scene: ", "AdShowAdMob plugin: RequestContent(main_full",
			"AdShowAmazon plugin: RequestContent(main_banner", "AdShowHouse plugin: RequestContent(main_banner" };
		// Each step is searched from where the previous one matched, so they must appear in this
		// order; the scene line puts the retry of main_full after the 59 s.
		int at = 0;
		foreach (string step in order) {
			at = output.IndexOf(step, at);
			Assert.True(at >= 0, step);
		}
	}

	[Fact]
	public void J10CounterSpacesTheShowsAndPercentageLeavesOutWhatFailed() {
		// Any network's answer about more_games concerns the one that was asked.
		string output = Run(Folder(), "press more\nsend AdShowChartboost Response Chartboost-more_games-AdClosed\npress more\npress more\n"
			+ "send AdShowChartboost Response Chartboost-more_games-AdFailed\nsend AdShowChartboost Response Chartboost-more_games-AdFailed\n");
		// Only output after the close is searched for choices.
		string afterClose = output.Substring(output.IndexOf("AdClosed"));
		MatchCollection choices = Regex.Matches(afterClose, @"Choice: (\w+)");

		// Three presses show more_games twice; one is refused as too soon by the interval counter.
		Assert.Equal(2, Count(output, "AdShow.ShowContent - more_games"));
		Assert.Equal(1, Count(output, "AdShow.ShowContent (Popup) - Too soon!"));
		Assert.Equal(2, choices.Count);
		// The second choice differs from the first, since the provider that failed is left out.
		Assert.NotEqual(choices[0].Groups[1].Value, choices[1].Groups[1].Value);
		// After the two failures a new request is scheduled 60 s out.
		Assert.Contains("CreateRequest - delay: 60", afterClose);
	}
}
