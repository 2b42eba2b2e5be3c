using Xunit;
using static Game;

public class CutTests
{
    static readonly string[] OneLine = {
        "axis SnapH -1", "axis SnapV -1", "frames 2", "press Cut", "frames 30", "axis SnapV 1", "frames 2", "press Cut", "frames 40",
        "axis SnapH 0", "axis SnapV 0" };

    [Fact]
    public void StakesCloseALoopThatTurnsTheInsideIntoHolesRaisesCutShapesAndScoresTenATile()
    {
        Game game = new Game(StartRound);

        string shown = game.Show(Lines(SquareAroundPlayerOne, new[] { "frames 100" }));

        Assert.Contains("9 holes, 6 cut shapes", shown);
        Assert.Contains("score 90-0", shown);
        Assert.Contains("    Yellow Team: 90\n", shown);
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
    public void AProtectedTileOnTheLineStopsItsMiddleFromBeingCut()
    {
        Game game = new Game(StartRound);
        GridTile middle = game.Grid.Tiles[5 * 24 + 6].GetComponent<GridTile>();
        middle.SetProtected();

        string shown = game.Show(OneLine);

        Assert.Equal(GridTile.TileState.Protected, middle.State);
        Assert.Contains("2 cut line, 0 holes", shown);
    }

    [Fact]
    public void RetractDropsAStakeInProgressAndTheNextCutStartsAgain()
    {
        Game game = new Game(StartRound);

        Assert.Contains("player P1 team 1: at (-5.0, 0.0, -10.0) staked", game.Show("press Cut", "frames 30"));
        Assert.DoesNotContain("staked", game.Show("press Retract", "frames 2"));

        string shown = game.Show("press Cut", "frames 30", "press Cut", "frames 40");
        Assert.DoesNotContain("staked", shown);
        Assert.Contains("cut line", shown);
    }
}
