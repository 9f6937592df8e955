/*
 * Wraps Play Games sign-in, the leaderboard and achievement screens, score reports and milestone
 * achievements behind one shared instance that is created on first use. Authenticate activates the
 * platform and starts sign-in. The screen methods sign in first when needed and open their screen
 * from the sign-in callback. UpdateAchievements, called once per game while signed in, raises a
 * stored games count and a count of distinct days in PlayerPrefs. It then reports each milestone
 * that is not yet flagged, and each milestone has its own PlayerPrefs flag so it is reported only
 * once.
 */
using UnityEngine;
using System;
using GooglePlayGames;

public class SocialManager
{
	/// <summary>
	/// Order matters: indexes 0 to 3 are the 50, 100, 250 and 500 game milestones, and 4 to 7 are
	/// the 2, 5, 10 and 30 day milestones used by UpdateAchievements.
	/// </summary>
	private string[] achievements = {
		"YOUR_ACHIEVEMENT_ID_50",
		"YOUR_ACHIEVEMENT_ID_100",
		"YOUR_ACHIEVEMENT_ID_250",
		"YOUR_ACHIEVEMENT_ID_500",
		"YOUR_ACHIEVEMENT_ID_2DAILYPLAY",
		"YOUR_ACHIEVEMENT_ID_5DAILYPLAY",
		"YOUR_ACHIEVEMENT_ID_10DAILYPLAY",
		"YOUR_ACHIEVEMENT_ID_30DAILYPLAY"
	};

    private static SocialManager _Instance = null;

    public static SocialManager Instance
    {
        get
        {
            // Created on first access and kept for the life of the process, so every caller shares
            // the sign-in flag below.
            if (_Instance == null)
            {
                _Instance = new SocialManager();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// True while a sign-in request is outstanding, which blocks a second Authenticate until the
    /// platform callback clears it.
    /// </summary>
    private bool mAuthenticating = false;

    /// <summary>
    /// Reports whether a sign-in is in progress, not whether the player is signed in; use
    /// Authenticated for that.
    /// </summary>
    public bool Authentication
    {
        get { return mAuthenticating; }
    }

    public bool Authenticated
    {
        get { return Social.Active.localUser.authenticated; }
    }

    // INITIALIZE PLAY GAMES AND AUTHENTICATE!
    public void Authenticate(Action<bool> callback = null)
    {
        // ignore the call while signed in or while a sign-in is running
        if (Authenticated || mAuthenticating)
        {
            Debug.Log("Ignoring repeated call to Authenticate()");
            return;
        }

        // print debug log
        PlayGamesPlatform.DebugLogEnabled = true;

        // THIS LINE IS FOR ACTIVATION
        PlayGamesPlatform.Activate();
        ((PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI("YOUR_LEADERBOARD_ID");

        // Set before the request starts so that repeated calls return early. The callback clears
        // it before running the caller's action, so that action may call Authenticate again.
        mAuthenticating = true;

        // authenticate user + callback action on completion
        Social.localUser.Authenticate((bool success) =>
        {
            mAuthenticating = false;

            if (callback != null)
                callback(success);

            if (success)
            {
                Debug.Log("Authenticated");
            }
            else
            {
                Debug.Log("Authentication failed!");
            }
        });
    }

    /// <summary>
    /// The cast holds only after PlayGamesPlatform.Activate has run, which happens in Authenticate.
    /// </summary>
    public void SignOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

	/* ===========================================
	 * Open Android user interface methods
	 * ===========================================
	 * */

    private void LeaderboardCallback(bool loggedIn)
    {
        if (loggedIn)
        {
            Social.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// When signed out, this signs in and LeaderboardCallback opens the screen only on success. If
    /// a sign-in is already running, Authenticate returns without calling back and nothing opens.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        if (Authenticated)
            Social.ShowLeaderboardUI();
        else
            Authenticate(LeaderboardCallback);
    }
    private void AchievementCallback(bool loggedIn)
    {
        if (loggedIn)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Same flow as ShowLeaderboardUI, opening the achievements screen instead.
    /// </summary>
    public void ShowAchievementsUI()
    {
        if (Authenticated)
            Social.ShowAchievementsUI();
        else
            Authenticate(AchievementCallback);
    }

	/* ===========================================
	 * Score methods
	 * ===========================================
	 * */

    private void ScoreSubmitted(bool submitted)
    {
        if (submitted)
            Debug.Log("Score submitted!");
        else
            Debug.Log("Score not submitted!");
    }

    /// <summary>
    /// A score sent while signed out is logged and dropped, not kept for later.
    /// </summary>
    public void SubmitScore(long score, string leaderboardID)
    {
        if (Authenticated)
        {
            Social.Active.ReportScore(score, leaderboardID, ScoreSubmitted);

        }
        else
        {
            Debug.Log("SubmitScore failed! Use not logged in!");
        }
    }
	
	
	
	/* ===========================================
	 * Achievement methods
	 * ===========================================
	 * */

    private void AchievementSubmitted(bool submitted)
    {
        if (submitted)
            Debug.Log("Achievement submitted!");
        else
            Debug.Log("Achievement not submitted!");
    }

    private int CalculateProgress(long score, long max)
    {
        // Gives a whole percentage: for example, a score of 25 with a max of 50 gives 2500 / 50 =
        // 50. Results over 100 are clamped to 100, and a max of zero throws on the division.
        return Mathf.Clamp((100 * (int)score) / (int)max, 0, 100);
    }
	
    public void UpdateAchievements()
    {
        // Nothing is counted while signed out, so games played then never add to the milestone
        // counts.
        if (Authenticated)
        {
            // 50, 100, 250, 500 games
            int games = PlayerPrefs.GetInt("Achievements");
            games++;
            PlayerPrefs.SetInt("Achievements", games);

            int reported = PlayerPrefs.GetInt("AchAtt50");
            // A report is sent only while the flag is 0, and the callback sets the flag to 1 on
            // success so that later calls skip this milestone; a failed report is sent again.
            if (games >= 50 && reported == 0)
            {
                Social.ReportProgress(achievements[0], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchAtt50", 1);
                });
            }
            reported = PlayerPrefs.GetInt("AchAtt100");
            if (games >= 100 && reported == 0)
            {
                Social.ReportProgress(achievements[1], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchAtt100", 1);
                });
            }
            reported = PlayerPrefs.GetInt("AchAtt250");
            if (games >= 250 && reported == 0)
            {
                Social.ReportProgress(achievements[2], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchAtt250", 1);
                });
            }
            reported = PlayerPrefs.GetInt("AchAtt500");
            if (games >= 500 && reported == 0)
            {
                Social.ReportProgress(achievements[3], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchAtt500", 1);
                });
            }
            // dailyplay
            int daycounter = PlayerPrefs.GetInt("AchDateCount");
            // Dates are compared as local calendar-day strings, so several sessions on one day add
            // at most one, and a gap of days does not reset the count.
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            string storedDay = PlayerPrefs.GetString("AchDate");
            if (storedDay != null)
            {
                if (today != storedDay)
                {
                    daycounter++;
                }
            }
            else
            {
                daycounter++;
            }
            // Today's date is stored after the comparison so that later calls on the same day do
            // not count again.
            PlayerPrefs.SetInt("AchDateCount", daycounter);
            PlayerPrefs.SetString("AchDate", today);

            reported = PlayerPrefs.GetInt("AchDay2");
            // Uses the same report-once flag scheme as the games milestones.
            if (daycounter >= 2 && reported == 0)
            {
                Social.ReportProgress(achievements[4], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchDay2", 1);
                });
            }
            reported = PlayerPrefs.GetInt("AchDay5");
            if (daycounter >= 5 && reported == 0)
            {
                Social.ReportProgress(achievements[5], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchDay5", 1);
                });
            }
            reported = PlayerPrefs.GetInt("AchDay10");
            if (daycounter >= 10 && reported == 0)
            {
                Social.ReportProgress(achievements[6], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchDay10", 1);
                });
            }
            reported = PlayerPrefs.GetInt("AchDay30");
            if (daycounter >= 30 && reported == 0)
            {
                Social.ReportProgress(achievements[7], 100.0f, (bool success) =>
                {
                    if (success)
                        PlayerPrefs.SetInt("AchDay30", 1);
                });
            }
        }
    }

}
