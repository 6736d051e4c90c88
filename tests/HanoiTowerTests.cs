/*
 * Checks the solver on a four-disc position that has been through a save and load: each move must
 * lift the named top disc onto an empty tower or a larger disc, and all discs must end on tower B
 * or C.
 */
using System.Collections.Generic;
using Xunit;

public class HanoiTowerTests
{
	[Fact]
	public void SolveGathersEveryDiscFromASavedMidGamePosition()
	{
		HanoiTower.GameState state = new HanoiTower.GameState(4);
		state.Add(HanoiTower.Tower.A, 3);
		state.Add(HanoiTower.Tower.A, 0);
		state.Add(HanoiTower.Tower.C, 2);
		state.Add(HanoiTower.Tower.C, 1);
		state = HanoiTower.GameState.Deserialize(state.Serialize());
		Assert.Equal(0, state.GetSize(HanoiTower.Tower.B));

		List<HanoiTower.Move> moves = HanoiTower.Solve(state);

		foreach (HanoiTower.Move move in moves) {
			Assert.Equal(move.disc, state.GetTop(move.from));
			Assert.True(state.GetSize(move.to) == 0 || state.GetTop(move.to) > move.disc);
			state.Move(move.from, move.to);
		}
		Assert.True(state.GetSize(HanoiTower.Tower.B) == 4 || state.GetSize(HanoiTower.Tower.C) == 4);
	}
}
