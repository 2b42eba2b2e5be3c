/*
 * Drives round one through Game's script runner and checks what a closed or open line of stakes
 * does to tiles, score and a player's stake in progress. Each test starts a fresh scene with
 * StartRound and places stakes in one of two ways: with the snap stick around where player 1
 * stands, or by walking with Game.Stake. It then reads the last "show" dump or the live
 * GridHolder.
 */
using UnityEngine;
using Xunit;
using static Game;

public class CutTests
{
    /// <summary>
    /// Two stakes aimed from player 1's spot, first with SnapV -1 and then with SnapV 1, both with
    /// SnapH -1. The 40 frames after the second Cut match Game.Stake's wait for an end stake, and
    /// the sticks are released at the end so later lines start from rest.
    /// </summary>
    static readonly string[] OneLine = {
        "axis SnapH -1", "axis SnapV -1", "frames 2", "press Cut", "frames 30", "axis SnapV 1", "frames 2", "press Cut", "frames 40",
        "axis SnapH 0", "axis SnapV 0" };

    [Fact]
    public void StakesCloseALoopThatTurnsTheInsideIntoHolesRaisesCutShapesAndScoresTenATile()
    {
        Game game = new Game(StartRound);

        string shown = game.Show(Lines(SquareAroundPlayerOne, new[] { "frames 100" }));

        // Nine tiles at ten points each give 90, all of it to team 1.
        Assert.Contains("9 holes, 6 cut shapes", shown);
        Assert.Contains("score 90-0", shown);
        Assert.Contains("    Yellow Team: 90\n", shown);

        // Two seconds after the cut, every shape it raised has had its render queue switched.
        game.Play("frames 20");
        // Assert.All passes on an empty list, so only the "6 cut shapes" check above makes this
        // step meaningful.
        Assert.All(game.Grid.cutShapes, shape => Assert.Equal(1998, shape.GetComponent<Renderer>().material.renderQueue));
    }

    [Fact]
    public void ALineThatClosesTwoAreasAtOnceScoresEveryTileOfBothOnce()
    {
        Game game = new Game(StartRound);
        // The block spans columns i - 1 to i + 1 and rows j - 2 to j + 3. X and Z give tile
        // centres, and the 4f offsets stand player 1 just off an edge with the snap axes pointing
        // back across it.
        int i = 11, j = 10;

        // Three rows and the right column of a 3 x 6 block; the left column, drawn last, closes an area above and one below the middle row.
        game.Stake(X(i - 1), Z(j - 2) - 4f, 0, 1, false);
        game.Stake(X(i + 1), Z(j - 2) - 4f, 0, 1, true);
        game.Stake(X(i - 1) - 4f, Z(j), 1, 0, false);
        game.Stake(X(i + 1) + 4f, Z(j), -1, 0, true);
        game.Stake(X(i - 1), Z(j + 3) + 4f, 0, -1, false);
        game.Stake(X(i + 1), Z(j + 3) + 4f, 0, -1, true);
        game.Stake(X(i + 1) + 4f, Z(j - 2), -1, 0, false);
        game.Stake(X(i + 1) + 4f, Z(j + 3), -1, 0, true);
        game.Stake(X(i - 1) - 4f, Z(j - 2), 1, 0, false);
        game.Stake(X(i - 1) - 4f, Z(j + 3), 1, 0, true);

        string shown = game.Show("frames 100");
        // Eighteen tiles at ten each give 180, so a tile counted by both areas would push the
        // score above that.
        Assert.Contains("0 cut line, 18 holes, 12 cut shapes", shown);
        Assert.Contains("score 180-0", shown);
    }

    [Fact]
    public void ALineThatReachesTheBorderOnBothSidesCutsTilesButScoresNothing()
    {
        Game game = new Game(StartRound);

        string shown = game.Show(Lines(OneLine, new[] { "frames 100" }));

        Assert.Contains("3 cut line, 0 holes, 0 cut shapes", shown);
        Assert.Contains("score 0-0", shown);
    }

    [Fact]
    public void AProtectedTileOnTheLineStopsTheWholeLine()
    {
        Game game = new Game(StartRound);
        // With 24 tiles to a row, 5 * 24 + 6 = 126 is the tile that the OneLine cut crosses; the
        // plant test cuts through the same index.
        GridTile middle = game.Grid.Tiles[5 * 24 + 6].GetComponent<GridTile>();
        middle.SetProtected();

        string shown = game.Show(OneLine);

        Assert.Equal(GridTile.TileState.Protected, middle.State);
        // The leading space keeps this from matching "10 cut line" or any other count ending in 0.
        Assert.Contains(" 0 cut line, 0 holes", shown);
    }

    [Fact]
    public void RetractDropsAStakeInProgressAndTheNextCutStartsAgain()
    {
        Game game = new Game(StartRound);

        // The first Cut leaves a stake pending at player 1's spawn, and Retract must clear it.
        Assert.Contains("player P1 team 1: at (-5.0, 0.0, -10.0) staked", game.Show("press Cut", "frames 30"));
        Assert.DoesNotContain("staked", game.Show("press Retract", "frames 2"));

        // After the retract, two presses make a whole line, and no stake is left pending
        // afterwards.
        string shown = game.Show("press Cut", "frames 30", "press Cut", "frames 40");
        Assert.DoesNotContain("staked", shown);
        Assert.Contains("cut line", shown);
    }
}
