/*
 * Covers buying hints through OpenIAB and showing them. An unpaid purchase prints a failure that
 * clears after a wait, and a paid one adds a hundred. A shown hint is an arrow whose ends come
 * from the solver's first move for the current position.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using Xunit;

public class HintTests
{
	[Fact]
	public void BuyingHintsFailsUnpaidAndTheMessageClears()
	{
		using (Play play = new Play()) {
			play.NewGame();
			play.Do("button Buy Hints");
			Assert.Contains("Purchasing: hints_100", play.scene.debugText.text);
			Assert.Contains("Purchase Failed: ", play.scene.debugText.text);

			play.Do("wait 21");
			Assert.Equal("", play.scene.debugText.text);
			Assert.Contains("Button Buy Hints", Engine.Screen());
		}
	}

	[Fact]
	public void APaidPurchaseAddsAHundredHints()
	{
		using (Play play = new Play()) {
			play.NewGame();
			OpenIAB.PayNextPurchase();
			play.Do("button Buy Hints", "wait 0.1");
			Assert.Contains("Button Hint: 100", Engine.Screen());
		}
	}

	[Fact]
	public void AHintShowsTheSolversFirstMoveAndTheNextClickHidesIt()
	{
		// The preset preferences start the game with three hints, as the Hint button label shows.
		using (Play play = new Play("{\"H9x_c\": \"3\"}")) {
			play.NewGame();
			play.Keys("13" + "1");
			play.Do("button Hint: 3");

			Assert.True(play.scene.hint.activeSelf);
			Assert.Contains("Button Hint: 2", Engine.Screen());
			// The position after 13 with the lifted disc still on tower 1, which is the position
			// the hint is expected to solve.
			HanoiTower.GameState state = new HanoiTower.GameState(3);
			state.Add(HanoiTower.Tower.A, 2);
			state.Add(HanoiTower.Tower.A, 1);
			state.Add(HanoiTower.Tower.C, 0);
			HanoiTower.Move first = HanoiTower.Solve(state)[0];
			ArrowMesh arrow = play.scene.hint.GetComponent<ArrowMesh>();
			Assert.Equal(HanoiTower.TowerIndex(first.from) * 2 - 2, arrow.S);
			Assert.Equal(HanoiTower.TowerIndex(first.to) * 2 - 2, arrow.E);

			play.Keys("2");
			Assert.False(play.scene.hint.activeSelf);
		}
	}

	[Fact]
	public void AHintFirstPutsBackADiscLiftedFromAnotherTower()
	{
		using (Play play = new Play("{\"H9x_c\": \"3\"}")) {
			play.NewGame();
			// Key 3 lifts the disc just put on tower 3; the hint drops it back there before
			// showing the arrow, so the stacks read 2, 0, 1.
			play.Keys("13" + "3");
			play.Do("button Hint");

			Assert.Null(play.game.GetHover());
			Assert.Equal(new int[] { 2, 0, 1 }, play.Stacks());
			Assert.True(play.scene.hint.activeSelf);
		}
	}

	[Fact]
	public void WithNoHintsNoneIsConsumedOrShown()
	{
		using (Play play = new Play()) {
			play.NewGame();
			Assert.False(play.game.ConsumeHint());
			Assert.False(play.scene.hint.activeSelf);
		}
	}
}
