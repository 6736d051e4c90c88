/*
 * Tests the scripts beside the main game: the screenshot and shapes scenes, and LocalAchievements'
 * saving, merging and timed demo award. Scene tests read Engine.Screen's text after one or two
 * frames.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class OtherScriptsTests
{
	[Fact]
	public void TheScreenshotStacksFourDiscsWidestAtTheBottom()
	{
		using (Play play = new Play()) {
			GameScene.BuildScreenshot();
			Engine.Frame();
			Engine.Frame();

			// Captures each disc clone's y position and its largest x; ordered by y from the top
			// down, the widths must rise and all four must differ.
			MatchCollection discs = Regex.Matches(Engine.Screen(), @"Mesh Disc\(Clone\) at \(\S+ (\S+), \S+\): \d+ vertices, x \S+\.\.(\S+), material Disc_1\d");
			float[] radiiTopDown = discs.OrderByDescending(m => Number(m.Groups[1].Value)).Select(m => Number(m.Groups[2].Value)).ToArray();
			Assert.Equal(4, radiiTopDown.Length);
			Assert.Equal(radiiTopDown.OrderBy(r => r), radiiTopDown);
			Assert.Equal(4, radiiTopDown.Distinct().Count());
		}
	}

	[Fact]
	public void TheShapesExampleBuildsTheRoundEdgedDisc()
	{
		using (Play play = new Play()) {
			RoundEdgeDiscMesh disc = GameScene.BuildShapes();
			Engine.Frame();

			Assert.Contains("Mesh COG_20_WITH_HOLE", Engine.Screen());
			ShapesTests.AssertTrianglesWithin(disc.GetComponent<MeshFilter>().mesh);
		}
	}

	[Fact]
	public void LocalAchievementsSurviveSaveAndLoadKeepingTheHigherScore()
	{
		using (Play play = new Play()) {
			LocalAchievements stored = new LocalAchievements();
			stored.AddLevelScore(3, 100);
			stored.AddLevelScore(5, 900);
			stored.AddHighScore(1000);
			stored.AddAchievement("level");
			stored.Save();

			LocalAchievements loaded = new LocalAchievements();
			// Load keeps the higher value per level: 300 here beats the saved 100, while level 5
			// comes only from the file.
			loaded.AddLevelScore(3, 300);
			loaded.Load();

			Assert.Equal(300, loaded.GetLevelScore(3));
			Assert.Equal(900, loaded.GetLevelScore(5));
			Assert.Equal(1000, loaded.GetHighScore());
			Assert.True(loaded.HasAchievement("level"));
		}
	}

	[Fact]
	public void LocalAchievementsAwardTheDemoAchievementOnceAtFiveMinutes()
	{
		LocalAchievements achievements = new LocalAchievements();
		// 299999 plus 1 reaches 300000, five minutes in milliseconds, and only that call reports
		// the award.
		Assert.False(achievements.AddMenuTime(299999));
		Assert.True(achievements.AddMenuTime(1));
		Assert.False(achievements.AddMenuTime(1000));
		Assert.Single(achievements.GetAchievements());
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
