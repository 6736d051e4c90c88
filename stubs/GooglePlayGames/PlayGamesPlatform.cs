// Stand-in for the Play Games plug-in's platform (not the plug-in): it signs in through the project's own
// PlayGamesClientFactory, whose DummyClient signs a stand-in player in, and keeps what is reported to it
// in memory for the run. No Play Games service is reached.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		private static PlayGamesPlatform instance;

		private IPlayGamesClient client = PlayGamesClientFactory.GetPlatformPlayGamesClient();
		private SortedDictionary<string, PlayGamesAchievement> achievements = new SortedDictionary<string, PlayGamesAchievement>();
		private SortedDictionary<string, PlayGamesScore> scores = new SortedDictionary<string, PlayGamesScore>();

		public static PlayGamesPlatform Instance { get { return instance; } }

		public static PlayGamesPlatform Activate()
		{
			if (instance == null) instance = new PlayGamesPlatform();
			return instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			client.Authenticate(callback);
		}

		public bool IsAuthenticated()
		{
			return client.IsAuthenticated();
		}

		public void SignOut()
		{
			client.SignOut();
		}

		public ILocalUser localUser { get { return new PlayGamesLocalUser(this, client); } }

		/// <summary>
		/// Null while no one is signed in, as a failed load.
		/// </summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(IsAuthenticated() ? new List<IAchievement>(achievements.Values).ToArray() : null);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			PlayGamesScore score;
			if (!IsAuthenticated()) callback(null);
			else callback(scores.TryGetValue(leaderboardID, out score) ? new IScore[] { score } : new IScore[0]);
		}

		/// <summary>
		/// Progress adds up to at most 100.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (IsAuthenticated()) {
				PlayGamesAchievement a;
				if (!achievements.TryGetValue(achievementID, out a)) {
					achievements[achievementID] = a = new PlayGamesAchievement { id = achievementID };
				}
				a.percentCompleted = Math.Min(100.0, a.percentCompleted + progress);
				a.lastReportedDate = DateTime.UtcNow;
			}
			if (callback != null) callback(IsAuthenticated());
		}

		/// <summary>
		/// Each board keeps the player's best score.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (IsAuthenticated()) {
				PlayGamesScore s;
				if (!scores.TryGetValue(board, out s) || s.value < score) {
					scores[board] = new PlayGamesScore { value = score, leaderboardID = board, userID = client.GetUserId(), date = DateTime.UtcNow, rank = 1 };
				}
			}
			if (callback != null) callback(IsAuthenticated());
		}

		public void ShowAchievementsUI()
		{
			// This stub only writes the count and each achievement's progress to the log, unlike
			// the Play Games plug-in, which opens its achievements screen.
			Debug.Log("Play Games achievements: " + achievements.Count);
			foreach (PlayGamesAchievement a in achievements.Values) {
				Debug.Log("  " + a.id + " " + a.percentCompleted + "%");
			}
		}

		public void ShowLeaderboardUI()
		{
			// This stub only logs each board's kept score, unlike the plug-in, which opens the
			// leaderboard screen.
			Debug.Log("Play Games leaderboards: " + scores.Count);
			foreach (PlayGamesScore s in scores.Values) {
				Debug.Log("  " + s.leaderboardID + " " + s.userID + " " + s.value);
			}
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		private PlayGamesPlatform platform;
		private IPlayGamesClient client;

		internal PlayGamesLocalUser(PlayGamesPlatform platform, IPlayGamesClient client)
		{
			this.platform = platform;
			this.client = client;
		}

		public string id { get { return client.GetUserId(); } }
		public string userName { get { return client.GetUserDisplayName(); } }
		public Texture2D image { get { return null; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return UserState.Online; } }
		public bool authenticated { get { return client.IsAuthenticated(); } }
		public bool underage { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			platform.Authenticate(callback);
		}
	}

	public class PlayGamesAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public bool hidden { get { return false; } }
		public DateTime lastReportedDate { get; set; }
	}

	public class PlayGamesScore : IScore
	{
		public long value { get; set; }
		public string userID { get; set; }
		public DateTime date { get; set; }
		public string formattedValue { get { return "" + value; } }
		public string leaderboardID { get; set; }
		public int rank { get; set; }
	}
}
