/*
 * Plays round one from StartRound and checks running, dashing, stakes, plants, powerups and
 * falling through the show dump and the live scene objects. Manager.players[0] is player 1, on
 * team 1. The helpers Run and LandedPowerup both advance frames, so calling them moves the game
 * on.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class PlayerTests
{
    [Fact]
    public void APlayerRunsWithTheStickAndADashIntoAnOpponentStunsThem()
    {
        Game game = new Game(StartRound);

        // 85 frames with the stick held move player 1 from x -5.0 to 14.1.
        string shown = game.Show("axis MoveH 1", "frames 85", "axis MoveH 0", "frames 1");
        Assert.Contains("player P1 team 1: at (14.1, 0.0, -10.0)", shown);

        shown = game.Show("press Dash", "frames 30");
        // The dash ends against player 2 at x 24.7, and player 2 is then shown as stunned.
        Assert.Contains("player P2 team 2: at (24.7, 0.0, -10.0) stunned (Stun)", shown);

        // Sixty frames later player 2 is back at 25.0 and no longer stunned.
        Assert.Contains("player P2 team 2: at (25.0, 0.0, -10.0) (Blue)", game.Show("frames 60"));

        // Running on, player 1 stops short of the opponent and does not push it.
        shown = game.Show("axis MoveH 1", "frames 100", "axis MoveH 0", "frames 1");
        Assert.Contains("player P1 team 1: at (24.0, 0.0, -10.0)", shown);
        Assert.Contains("player P2 team 2: at (25.0, 0.0, -10.0)", shown);
    }

    [Fact]
    public void ADashWaitsForItsCooldownAndIsRefusedWhileAStakeIsPlaced()
    {
        Game game = new Game(StartRound);

        // A one-frame nudge and release come before the first dash.
        game.Play("axis MoveH 1", "frames 1", "axis MoveH 0", "frames 1", "press Dash", "frames 30");
        Vector3 afterDash = game.Manager.players[0].transform.position;
        // A second dash within the cooldown must leave the position exactly where the first dash
        // ended.
        game.Play("press Dash", "frames 5");
        Assert.Equal(afterDash, game.Manager.players[0].transform.position);

        // After 40 more frames a stake is in progress from the Cut, and the dash is refused
        // because of it.
        game.Play("frames 40", "press Cut", "frames 30", "press Dash", "frames 30");
        Assert.Equal(afterDash, game.Manager.players[0].transform.position);
    }

    /// <summary>How far player 1 runs along x in 50 frames with the stick held, then stopped.</summary>
    static float Run(Game game, int direction)
    {
        // Starts from wherever player 1 stands, so successive calls run back and forth from the
        // last position.
        float start = game.Manager.players[0].transform.position.x;
        // The 20 frames after release let player 1 stop before the distance is measured.
        game.Play("axis MoveH " + direction, "frames 50", "axis MoveH 0", "frames 20");
        return Mathf.Abs(game.Manager.players[0].transform.position.x - start);
    }

    [Fact]
    public void AStakeRetractedOrADashFinishedGivesBackTheTunedSpeed()
    {
        Game game = new Game(StartRound);
        // The reference distance for unmodified speed; later runs must land within 0.5 of it.
        float atRoundStart = Run(game, 1);

        game.Play("press Cut", "frames 30", "press Retract", "frames 30");
        Assert.InRange(Run(game, -1), atRoundStart - 0.5f, atRoundStart + 0.5f);

        game.Play("press Dash", "frames 60");
        Assert.InRange(Run(game, 1), atRoundStart - 0.5f, atRoundStart + 0.5f);
    }

    [Fact]
    public void APlantSpreadsAndScoresFiftyWhenItsTileIsCutOut()
    {
        Game game = new Game(StartRound);

        // The plant goes on the tile to player 1's SnapH -1 side.
        string shown = game.Show("axis SnapH -1", "frames 2", "press Plant", "frames 2", "axis SnapH 0", "frames 1");
        Assert.Contains("plants: 5\n", shown);
        Assert.Contains("plants: 25\n", game.Show("frames 300"));

        shown = game.Show(Lines(SquareAroundPlayerOne, new[] { "frames 100" }));
        // The same square cut scores 90 without the plant in CutTests, so the plant adds 100 here.
        Assert.Contains("score 190-0", shown);
        Assert.Contains("    Yellow Team: 190\n", shown);
    }

    [Fact]
    public void APlantOnACutLineIsDestroyedAndScoresForNobody()
    {
        Game game = new Game(StartRound);
        game.Play("axis SnapH -1", "frames 2", "press Plant", "frames 2", "axis SnapH 0", "frames 300");
        // The plant sits on tile 126, the one the OneLine cut crosses.
        Plant onTheLine = game.Grid.GridTiles[5 * 24 + 6].mPlant;
        Assert.NotNull(onTheLine);

        string shown = game.Show("axis SnapH -1", "axis SnapV -1", "frames 2", "press Cut", "frames 30", "axis SnapV 1", "frames 2",
            "press Cut", "frames 100", "axis SnapH 0", "axis SnapV 0");

        // A plain == is used here, not Assert.Null: UnityEngine.Object's equality operator reports
        // a destroyed object as null even though the C# reference still exists.
        Assert.True(onTheLine == null);
        Assert.Contains("score 0-0", shown);
    }

    /// <summary>Plays until the first powerup has landed.</summary>
    static GameObject LandedPowerup(Game game)
    {
        // Polls in 10-frame steps, up to 500 frames, until the first powerup exists and reports it
        // has landed.
        for (int i = 0; i < 50 && !(game.Grid.powerups.Count > 0 && game.Grid.powerups[0].GetComponent<HandlePowerup>().FellFromSky); i++)
            game.Play("frames 10");
        return game.Grid.powerups[0];
    }

    [Fact]
    public void ACutAroundAPowerupClaimsItForTheTeamWhoseHudShowsItsEffect()
    {
        Game game = new Game(StartRound);
        Vector3 powerup = LandedPowerup(game).transform.position;

        // Player 1 stands on the powerup's tile, or the next one in from the border, and cuts the square around itself.
        game.WalkTo(X(Mathf.Clamp(TileX(powerup.x), 2, 21)), Z(Mathf.Clamp(TileZ(powerup.z), 2, 21)));
        string shown = game.Show(Lines(SquareAroundPlayerOne, new[] { "frames 5" }));

        Assert.Contains("YELLOW TEAM +STAKE RADIUS", shown);
        // The regex accepts any fill from 90% to 100%, since the timer may already have started to
        // run down.
        Assert.Matches(@"\[T1ReachPowerup (9\d|100)%\]", shown);
        Assert.DoesNotContain("powerup: ", shown);
        // players[2] gets the radius of 8, while players[1] keeps 4.
        Assert.Equal(8f, game.Manager.players[2].GetComponent<CutScript>().StakePlacingRadius);
        Assert.Equal(4f, game.Manager.players[1].GetComponent<CutScript>().StakePlacingRadius);
    }

    [Fact]
    public void AnUnclaimedPowerupShrinksAwayAfterTwentyFiveSeconds()
    {
        Game game = new Game(StartRound);
        GameObject powerup = LandedPowerup(game);

        game.Play("frames 1240");
        // The powerup is still there before the last 120 frames and gone after them; == uses
        // Unity's destroyed-object check, as in the plant test.
        Assert.True(powerup != null);
        string shown = game.Show("frames 120");

        Assert.True(powerup == null);
        Assert.DoesNotContain("TEAM +", shown);
        Assert.Contains("[T1ReachPowerup 0%]", shown);
    }

    [Fact]
    public void APlayerOverACutFallsIsEliminatedAndTheOtherTeamGetsFifty()
    {
        Game game = new Game(StartRound);

        // The y value may be -0.x or 0.x, because the fall has only just begun.
        Assert.Matches(@"player P1 team 1: at \(-5\.0, -?0\.\d, -10\.0\) falling", game.Show(Lines(SquareAroundPlayerOne, new[] { "frames 20" })));

        string shown = game.Show("frames 180");
        Assert.Contains("player P1 team 1: hidden", shown);
        // Team 1 keeps its 90 from the cut, and team 2 gets 50 for the fall.
        Assert.Contains("score 90-50", shown);
        Assert.Contains("    eliminated\n", shown);
        Assert.Contains("    Blue Team: 50\n", shown);
        // Player 1's Rigidbody mass is 1 after the fall and elimination.
        Assert.Equal(1f, game.Manager.players[0].GetComponent<Rigidbody>().mass);
    }
}
