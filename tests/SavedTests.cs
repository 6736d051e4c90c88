/*
 * Tests that progress, scores, achievements and a half-made move survive in the prefs file, and
 * that legacy keys migrate into it. Most tests drive a `Play` session by keys and commands, quit
 * it, and reopen the same prefs file with a second `Play` to act as a restart. Prefs are read only
 * after "quit" or "pause", since the file is parsed straight from disk.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class SavedTests
{
	/// <summary>
	/// Seven moves, each a pair of source and target tower keys; seven is 2^3−1, enough to finish
	/// the three-disc level 3.
	/// </summary>
	const string Solve3 = "13" + "12" + "32" + "13" + "21" + "23" + "13";

	/// <summary>
	/// Parses the whole file on each call and returns null when the key is absent, which the legacy
	/// test checks for.
	/// </summary>
	static string Pref(Play play, string key)
	{
		JsonElement value;
		return JsonDocument.Parse(File.ReadAllText(play.prefsFile)).RootElement.TryGetProperty(key, out value) ? value.ToString() : null;
	}

	[Fact]
	public void TheScoreScreenShowsTheWonLevelAlsoAfterARestart()
	{
		string file;
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys(Solve3);
			play.Do("key Menu", "button Score");
			Assert.Contains("Label High Score\n  Label 300\n  Label Level\n  Label 3\n  Label 300", Engine.Screen());
			play.Do("quit");
			file = play.prefsFile;
		}
		// A null first argument with the earlier file reopens the saved state, so the 300 below
		// must come from disk.
		using (Play play = new Play(null, file)) {
			play.Do("tap", "button Score");
			Assert.Contains("Label High Score\n  Label 300\n  Label Level\n  Label 3\n  Label 300", Engine.Screen());
		}
	}

	[Fact]
	public void AGameQuitDuringLevelFourContinuesAtTheNextStart()
	{
		string file;
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys(Solve3);
			// Waiting lets the won level 3 hand over to level 4 before the next move.
			play.Do("wait 6");
			play.Keys("12");
			play.Do("quit");
			file = play.prefsFile;
		}
		using (Play play = new Play(null, file)) {
			play.Do("tap", "button Continue Game (Lvl:4)");
			// Four discs, one moved by "12": three left on the first tower, one on the second.
			Assert.Equal(new int[] { 3, 1, 0 }, play.Stacks());
			Assert.Contains("Text ScoreText: Score: 300", Engine.Screen());
			play.Do("pause");
			// Pausing writes the save, so the file holds the single move made.
			Assert.Contains("<moves>1</moves>", Pref(play, "SaveGame"));

			play.Do("button Menu", "button Restart Level");
			// Restarting puts all four discs back on the first tower, although the move count was
			// restored.
			Assert.Equal(new int[] { 4, 0, 0 }, play.Stacks());
		}
	}

	[Fact]
	public void FiveMinutesOfDemoInTheMenuCompleteTheDemoAchievement()
	{
		using (Play play = new Play()) {
			// 301 seconds of menu demo is one second past five minutes.
			play.Do("tap", "wait 301");
			Assert.Contains("Menu Achievement achieved!", play.Output);
			Assert.Contains("PercentCompleted=\"100\"", Pref(play, HanoiSocial.A_DEMO));
			play.Do("quit");
			Assert.Contains("title=Mesmerised", play.Output);
		}
	}

	[Fact]
	public void LegacyScoresMoveIntoTheScoreScreen()
	{
		// Old top-level keys that the score screen must take over.
		using (Play play = new Play("{\"HighScore\": 1234, \"Level3\": 250}")) {
			play.Do("tap", "button Score");
			// 1234 is shown grouped as "1,234".
			Assert.Contains("Label High Score\n  Label 1,234\n  Label Level\n  Label 3\n  Label 250", Engine.Screen());
			play.Do("quit");
			// After migration and quit, the legacy keys are gone from the file.
			Assert.Null(Pref(play, "HighScore"));
			Assert.Null(Pref(play, "Level3"));
		}
	}

	[Fact]
	public void FromLevelFiveEachDiscHasItsNumber()
	{
		using (Play play = new Play()) {
			play.Do("wait 14");
			Assert.Equal(5, play.game.currentLevel);
			// Split gives one part more than the matches, so this counts five quads, one per disc.
			Assert.Equal(5, Engine.Screen().Split("Mesh Quad").Length - 1);
		}
	}

	[Fact]
	public void AnAchievementStandsOnceAndABoardKeepsItsScoresAfterSaveAndLoad()
	{
		using (Play play = new Play()) {
			XMLSocialPlatform platform = new XMLSocialPlatform();
			platform.ReportProgress("a", 100, null);
			XMLScore friend = new XMLScore();
			friend.userID = "friend";
			friend.value = 70;
			platform.GetOrCreateLeaderboard("b").ReportScore("friend", friend);
			platform.Save();

			XMLSocialPlatform loaded = XMLSocialPlatform.Load();
			// One progress report gives exactly one achievement after loading.
			Assert.Single(loaded.achievements);
			Assert.Equal(70, loaded.GetLeaderboard("b").GetScore("friend").value);
		}
	}

	[Fact]
	public void LevelTwentyHasNoBoardAndScoresNothing()
	{
		HanoiSocial social = new HanoiSocial();
		social.InitLocalPlatform(new XMLSocialPlatform());
		// Level 20 has no board, so adding a score reports false.
		Assert.False(social.AddLevelScore(20, 500));
	}

	[Fact]
	public void AnAddedDescriptionStandsOnceWithItsOwnUnachievedText()
	{
		XMLSocialPlatform platform = new XMLSocialPlatform();
		XMLAchievementDescription desc = new XMLAchievementDescription();
		desc.id = "a1";
		desc.achievedDescription = "done";
		desc.unachievedDescription = "not yet";
		platform.AddAchievementDescription(desc);

		IAchievementDescription[] loaded = null;
		platform.LoadAchievementDescriptions(descs => loaded = descs);
		Assert.Equal("not yet", Assert.Single(loaded).unachievedDescription);
	}

	[Fact]
	public void ARestoredLiftedDiscDropsOnTheClickedTower()
	{
		string file;
		using (Play play = new Play()) {
			play.NewGame();
			// "13" finishes a move; the lone "1" lifts a disc without dropping it.
			play.Keys("13" + "1");
			play.Do("quit");
			file = play.prefsFile;
		}
		using (Play play = new Play(null, file)) {
			play.Do("tap", "button Continue Game (Lvl:3)");
			Assert.Equal(1, play.game.GetHover().index);
			play.Keys("2");
			play.Do("wait 1");

			// The lifted disc lands on tower 2, leaving one disc on each tower.
			Assert.Equal(new int[] { 1, 1, 1 }, play.Stacks());
			// The dropped disc sits centred on its tower, within two decimal places.
			Assert.Equal(0, play.game.getTop(1).transform.localPosition.x, 2);
		}
	}
}
