/*
 * Tests signing in to Google Play Games and syncing between it and the local XML platform, either
 * through the menu buttons or by setting up both platforms directly. The platform object outlives
 * a test, so a test that changes it puts it back. A stored SignedIn value of 1 makes the game sign
 * in at start, and the tests read that value back from the preferences file or from PlayerPrefs.
 */
using System;
using System.IO;
using System.Reflection;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class PlayGamesTests
{
	const string Solve3 = "13" + "12" + "32" + "13" + "21" + "23" + "13";

	[Fact]
	public void SigningInSyncsAndShowsTheBoardsAndAchievements()
	{
		using (Play play = new Play()) {
			play.Do("tap");
			Assert.Contains("Button Scores\n  Button SignIn", Engine.Screen());
			play.Do("button SignIn");

			Assert.Contains("SignedIn True", play.Output);
			Assert.Contains("\"SignedIn\": 1", File.ReadAllText(play.prefsFile));
			Assert.Contains("Reported achievement to remote platform. LocalAchievemet=XMLAchievement id=" + HanoiSocial.A_DEMO, play.Output);
			Assert.Contains("Button Leaderb.\n  Button Achievs.\n  Button SignOut", Engine.Screen());
			play.Do("button Achievs.");
			Assert.Contains("  " + HanoiSocial.A_DEMO + " ", play.Output);

			// Waiting over five minutes earns the demo achievement, which the list then shows at
			// 100%.
			play.Do("wait 301", "button Achievs.");
			Assert.Contains("  " + HanoiSocial.A_DEMO + " 100%", play.Output);
		}
	}

	private class FailingClient : IPlayGamesClient
	{
		/// <summary>
		/// Throws instead of answering, so every sign-in through this client fails.
		/// </summary>
		public void Authenticate(Action<bool> callback) { throw new InvalidOperationException("sign-in failed"); }
		public bool IsAuthenticated() { return false; }
		public void SignOut() {}
		public string GetUserId() { return string.Empty; }
		public string GetUserDisplayName() { return string.Empty; }
	}

	[Fact]
	public void AFailedSignInAtTheStartKeepsTheSavedScores()
	{
		string file;
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys(Solve3);
			play.Do("quit");
			file = play.prefsFile;
		}
		// PLAYERPREFS_FILE still names the first run's file, so this marks that file as signed in
		// for the next start.
		PlayerPrefs.SetInt("SignedIn", 1);
		PlayerPrefs.Save();
		// Swaps the platform's private client for the failing one; the finally block puts the old
		// one back so later tests can still sign in.
		FieldInfo client = typeof(PlayGamesPlatform).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance);
		object signIn = client.GetValue(PlayGamesPlatform.Activate());
		client.SetValue(PlayGamesPlatform.Activate(), new FailingClient());
		try {
			using (Play play = new Play(null, file)) {
				play.exceptionExpected = true;
				play.Do("quit");
				Assert.Contains("sign-in failed", play.Output);
				// The scores saved by the first run, after the LeaderboardIds key, must survive
				// the failed sign-in.
				Assert.Contains(HanoiSocial.L_SCORE, File.ReadAllText(file).Split("LeaderboardIds")[1]);
			}
		} finally {
			client.SetValue(PlayGamesPlatform.Activate(), signIn);
		}
	}

	[Fact]
	public void ALevelWonWhileSignedInIsReported()
	{
		using (Play play = new Play("{\"SignedIn\": 1}")) {
			play.NewGame();
			play.Keys(Solve3);
			play.Do("key Menu", "button Leaderb.");

			Assert.Contains("  " + HanoiSocial.L_LEVEL3 + " stand-in-player 300", play.Output);
			Assert.Contains("  " + HanoiSocial.L_SCORE + " stand-in-player ", play.Output);
		}
	}

	[Fact]
	public void SigningOutStoresItAndOffersSignInAgain()
	{
		using (Play play = new Play("{\"SignedIn\": 1}")) {
			play.Do("tap", "button SignOut");

			// The -1 default tells an absent key apart from a stored 0.
			Assert.Equal(0, PlayerPrefs.GetInt("SignedIn", -1));
			Assert.Contains("Button SignIn", Engine.Screen());
		}
	}

	[Fact]
	public void AStartWithSignedInSignsInWithoutAClick()
	{
		using (Play play = new Play("{\"SignedIn\": 1}")) {
			play.Do("tap");
			Assert.Contains("SignedIn True", play.Output);
			Assert.Contains("Button SignOut", Engine.Screen());
		}
	}

	[Fact]
	public void SyncSendsLocalOnlyProgressAndTakesHigherRemoteProgress()
	{
		using (Play play = new Play()) {
			string localOnly = Guid.NewGuid().ToString(), higherRemote = Guid.NewGuid().ToString();
			XMLSocialPlatform local = new XMLSocialPlatform();
			HanoiSocial social = new HanoiSocial();
			social.InitLocalPlatform(local);
			// Local progress has one achievement only here, at 40, and another at 20, which the
			// remote side then raises to 70.
			local.ReportProgress(localOnly, 40, null);
			local.ReportProgress(higherRemote, 20, null);
			social.AddLevelScore(19, 250);
			PlayGamesPlatform remote = PlayGamesPlatform.Activate();
			remote.Authenticate(null);
			remote.ReportProgress(higherRemote, 70, null);

			// Setting the remote platform runs the sync that the asserts below check.
			social.SetRemotePlatform(remote);

			Assert.True(local.GetAchievement(localOnly).IsReportedToRemote(HanoiSocial.REMOTEID));
			Assert.True(local.GetLeaderboard(HanoiSocial.L_LEVEL19).IsReportedToRemote(HanoiSocial.REMOTEID));
			Assert.Equal(70, local.GetAchievement(higherRemote).percentCompleted);
			remote.LoadAchievements(all => Assert.Contains(all, a => a.id == localOnly && a.percentCompleted == 40));
			remote.LoadScores(HanoiSocial.L_LEVEL19, scores => Assert.Equal(250, Assert.Single(scores).value));
		}
	}
}
