// Stand-in for the Unity engine (not Unity): the social platform API, as far as the scripts use it.
using System;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Starts as null in this stub, so localUser throws until a platform is assigned; Unity's
		/// Social.Active picks a default platform when none is set.
		/// </summary>
		public static SocialPlatforms.ISocialPlatform Active { get; set; }

		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadAchievements(Action<IAchievement[]> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
		bool isFriend { get; }
		UserState state { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
		string userID { get; }
		DateTime date { get; }
		string formattedValue { get; }
		string leaderboardID { get; set; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; }
		string title { get; }
		IScore localUserScore { get; }
		IScore[] scores { get; }
		Range range { get; }
		TimeScope timeScope { get; }
		UserScope userScope { get; }
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		Texture2D image { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public enum TimeScope { Today, Week, AllTime }
	public enum UserScope { Global, FriendsOnly }
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class AchievementDescription : IAchievementDescription
	{
		public AchievementDescription(string id, string title, Texture2D image, string achievedDescription, string unachievedDescription, bool hidden, int points)
		{
			this.id = id;
			this.title = title;
			this.image = image;
			this.achievedDescription = achievedDescription;
			this.unachievedDescription = unachievedDescription;
			this.hidden = hidden;
			this.points = points;
		}

		public string id { get; private set; }
		public string title { get; private set; }
		public Texture2D image { get; private set; }
		public string achievedDescription { get; private set; }
		public string unachievedDescription { get; private set; }
		public bool hidden { get; private set; }
		public int points { get; private set; }
	}
}
