/*
 * Plays the whole game through Play as a user would: taps, tower keys, mouse drags, menu buttons
 * and waits go in as text commands. Each test then checks the screen text from Engine.Screen, the
 * captured console output and the controller's state. Every test builds a new scene with its own
 * preferences file, so no score carries over. A new game starts at level 3, with three discs on
 * tower 1.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void TheDemoSolvesLevelThreeThenStartsLevelFour()
	{
		using (Play play = new Play()) {
			// Only the screen text from the first "Camera" onward is compared, so the demo's level
			// change must alter that part.
			string camera = Engine.Screen();
			play.Do("wait 5");

			Assert.True(play.game.IsDemoMode());
			Assert.Equal(4, play.game.currentLevel);
			Assert.Contains("Level = 4, moves = 15", play.Output);
			Assert.NotEqual(camera.Substring(camera.IndexOf("Camera")), Engine.Screen().Substring(Engine.Screen().IndexOf("Camera")));
		}
	}

	[Fact]
	public void TheMenuOpensAndClosesAndEscapeInTheExitDialogQuits()
	{
		using (Play play = new Play()) {
			play.Do("tap");
			Assert.Contains("Button Start New Game", Engine.Screen());
			Assert.Contains("Button Score", Engine.Screen());
			play.Do("key Escape");
			Assert.False(play.game.IsMainMenu());

			play.NewGame();
			play.Do("key Escape");
			Assert.Contains("Button Exit?", Engine.Screen());
			play.Do("tap");
			Assert.DoesNotContain("Button Exit?", Engine.Screen());
			// The tap closed the dialog, so this Escape opens it again and play goes on; the next
			// Escape, inside the dialog, quits.
			Assert.True(play.Do("key Escape"));
			Assert.False(play.Do("key Escape"));
			Assert.Contains("XMLSocialPlatform LocalUser", play.Output);
		}
		using (Play play = new Play()) {
			play.NewGame();
			play.Do("key Escape");
			Assert.False(play.Do("button Exit?"));
		}
	}

	[Fact]
	public void KeysAndTheMouseLiftAndDropDiscs()
	{
		using (Play play = new Play()) {
			play.NewGame();
			Assert.Equal(3, play.game.currentLevel);
			Assert.Contains("Text ScoreText: Score: 0", Engine.Screen());

			play.Keys("1");
			Assert.Equal(0, play.game.GetHover().index);
			play.Keys("3");
			// After keys 1 and 3 the stacks are 2, 0, 1; the drag from tower 0 to tower 1 then
			// moves the next disc, giving 1, 1, 1.
			play.Do("mouse down 0", "mouse enter 1", "mouse up 1");

			Assert.Equal(new int[] { 1, 1, 1 }, play.Stacks());
			Assert.Null(play.game.GetHover());
		}
	}

	[Fact]
	public void ADiscIsNotDroppedOnASmallerOne()
	{
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys("13" + "1");
			play.Keys("3");

			Assert.Contains("Audio Error plays", play.Output);
			Assert.Contains("Vibrate", play.Output);
			// The refused disc stays lifted and is counted on no tower, so the stacks hold two of
			// the three discs.
			Assert.Equal(new int[] { 1, 0, 1 }, play.Stacks());
			Assert.Equal(1, play.game.GetHover().index);
		}
	}

	[Fact]
	public void SolvingLevelThreeInSevenMovesWinsAndLevelFourFollows()
	{
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys("13" + "12" + "32" + "13" + "21" + "23" + "13");

			Assert.Contains("Text WinText: YOU WIN! | Level Score: 300 / 300", Engine.Screen());
			Assert.Contains("Text HighscoreText: New High Score: 300", Engine.Screen());
			play.Do("wait 6");
			Assert.Equal(4, play.game.currentLevel);
			Assert.Equal(new int[] { 4, 0, 0 }, play.Stacks());
		}
		// A restart during the wait after a win keeps the restarted level and its moves.
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys("13" + "12" + "32" + "13" + "21" + "23" + "13");
			play.Do("wait 1", "button Menu", "button Restart Level");
			play.Keys("12");
			play.Do("wait 6");
			Assert.Equal(3, play.game.currentLevel);
			Assert.Equal(new int[] { 2, 1, 0 }, play.Stacks());
		}
	}

	[Fact]
	public void AFullTowerZeroIsNoVictoryAndADropOnTheSameTowerNoMove()
	{
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys("11");
			Assert.DoesNotContain("WinText", Engine.Screen());

			play.Keys("13" + "12" + "32" + "13" + "21" + "23" + "13");
			Assert.Contains("Level Score: 300 / 300", Engine.Screen());
		}
	}

	[Fact]
	public void ExtraMovesLowerTheLevelScore()
	{
		using (Play play = new Play()) {
			play.NewGame();
			play.Keys("12" + "21");
			// Two extra moves, nine in all, take 140 of the 300 points.
			play.Keys("13" + "12" + "32" + "13" + "21" + "23" + "13");

			Assert.Contains("Level Score: 160 / 300", Engine.Screen());
		}
	}
}
