// Stand-in for the Play Games sign-in service: sign-in succeeds at once for a local player;
// reported scores and achievement progress are kept for the run, and the leaderboard and
// achievements screens print them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static bool DebugLogEnabled { get; set; }

		public readonly List<(string board, long score)> Scores = new List<(string, long)>();
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
		string defaultLeaderboard;

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public void SetDefaultLeaderboardForUI(string leaderboardId) { defaultLeaderboard = leaderboardId; }

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get; private set; }

		/// <summary>
		/// Sign-in and reports call back with true before they return. The real service answers
		/// later and can fail.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			Debug.Log("PlayGames: signed in as local player");
			callback(true);
		}

		public void SignOut() {
			authenticated = false;
			Debug.Log("PlayGames: signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Scores.Add((board, score));
			Debug.Log("PlayGames: score " + score + " reported to " + board);
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Achievements[achievementID] = progress;
			Debug.Log("PlayGames: achievement " + achievementID + " at " + progress);
			callback(true);
		}

		public void ShowLeaderboardUI() {
			Debug.Log("PlayGames leaderboard " + defaultLeaderboard + ": " + string.Join(", ", Scores.Select(s => s.board + " " + s.score)));
		}

		public void ShowAchievementsUI() {
			Debug.Log("PlayGames achievements: " + string.Join(", ", Achievements.Select(a => a.Key + " " + a.Value)));
		}
	}
}
