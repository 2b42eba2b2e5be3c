/*
 * Checks how a match moves through its states: the ground drops and the beams play, then gameplay
 * begins and ends. A round ends when one team is left or the ground runs low, a third win ends the
 * match, and the match ends in a rematch or a return to the menu. PlayUntil polls
 * Manager.CurrState in 10-frame steps. MatchPoint writes the static RoundManager.team1WinCount,
 * which stays within one test only because Game's constructor resets all static fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class RoundTests
{
    [Fact]
    public void StartDropsTheGroundPlaysTheBeamsThenGameplayBeginsWithRoundOne()
    {
        // Same as StartRound, but only one frame follows Submit, so the ground setup can be seen
        // from its start.
        Game game = new Game("frames 3", "press space", "frames 12", "press space", "frames 1", "press Submit", "frames 1");

        string shown = game.Show("frames 25");
        Assert.Contains("round: GroundSetup", shown);
        // Twenty-five frames in, the ground is still dropping, with y from 10.0 to 49.9.
        Assert.Matches(@"ground y [1-4]\d\.\d\n", shown);
        Assert.Contains("player P1 team 1: hidden", shown);

        shown = game.Show("frames 150");
        Assert.Contains("round: GroundSetup", shown);
        Assert.Contains("ground y 0.0", shown);
        // The ground has landed at 0.0, and a Beam object exists in the scene.
        Assert.NotNull(Object.FindObjectOfType<Beam>());

        shown = game.Show("frames 120");
        Assert.Contains("round: Gameplay (round 1", shown);
        Assert.Contains("player P1 team 1: at (-5.0, 0.0, -10.0)", shown);
        Assert.Contains("    Round 1\n", shown);
        Assert.Contains("    WASD - Click\n", shown);
    }
}

public class RoundEndTests
{
    static void PlayUntil(Game game, InGameManager.InGameStates state)
    {
        // Stops after 200 steps, or 2000 frames, without failing; the assertions after it catch a
        // state that was never reached.
        for (int i = 0; i < 200 && game.Manager.CurrState != state; i++) game.Play("frames 10");
    }

    [Fact]
    public void WithOneTeamLeftTheRoundEndsTheScoreboardShowsTheWinnerAndRoundTwoBegins()
    {
        Game game = new Game(StartRound);
        // Rings cut around both blue spawns leave team 1 as the only team.
        game.EliminateBlue();

        string shown = game.Show("frames 400");
        Assert.Contains("round: ShowWinner (round 1, wins 1-0", shown);
        Assert.Contains("    Yellow wins the round\n    Yellow round win\n", shown);

        PlayUntil(game, InGameManager.InGameStates.Gameplay);
        shown = game.Show("frames 40");
        Assert.Contains("round: Gameplay (round 2, wins 1-0, score 0-0)", shown);
        // Player 2 is back at its starting x of 22.0 for round two.
        Assert.Contains("player P2 team 2: at (22.0, 0.0, -10.0)", shown);
        Assert.Contains("    Round 2\n", shown);
        Assert.DoesNotContain("Yellow wins the round", shown);
    }

    /// <summary>Yellow has won two rounds; a ground limit above what is left ends the next round at once.</summary>
    static Game MatchPoint(int groundLimit, string[] beforeTheEnd)
    {
        Game game = new Game(StartRound);
        // With two wins already, the next round won ends the match.
        RoundManager.team1WinCount = 2;
        game.Play(beforeTheEnd);
        // The limit is set only after beforeTheEnd, so the cut in that script is scored before the
        // round ends.
        game.Grid.GetComponent<RoundManager>().groundLimit = groundLimit;
        PlayUntil(game, InGameManager.InGameStates.ShowWinner);
        return game;
    }

    [Fact]
    public void WhenTheGroundRunsLowTheRoundEndsAndAThirdWinEndsTheMatchThenSelectStartsARematch()
    {
        Game game = MatchPoint(480, Lines(SquareAroundPlayerOne, new[] { "frames 5" }));

        string shown = game.Show("frames 300");
        // The round counter still reads 1, while the wins read 3-0 and the square cut gives the
        // 90.
        Assert.Contains("round: ShowWinner (round 1, wins 3-0, score 90-0)", shown);
        Assert.Contains("    Yellow wins the match\n", shown);
        Assert.Contains("Select: rematch", shown);

        // Select on the final screen restarts at round 1, with wins and score back to zero.
        shown = game.Show("press space", "frames 60");
        Assert.Contains("round: GroundSetup (round 1, wins 0-0, score 0-0)", shown);
        PlayUntil(game, InGameManager.InGameStates.Gameplay);
        Assert.Contains("player P1 team 1: at (-5.0, 0.0, -10.0)", game.Show("frames 40"));
    }

    [Fact]
    public void BackAfterTheMatchReturnsToTheMainMenuWithTheGroundHidden()
    {
        Game game = MatchPoint(480, Lines(SquareAroundPlayerOne, new[] { "frames 5" }));
        game.Play("frames 300");

        string shown = game.Show("press Retract", "frames 60");

        Assert.Contains("state: MainMenu", shown);
        Assert.Contains("(hidden)\n", shown);
        Assert.Contains("  > Play\n", shown);
        Assert.Contains("player P1 team 1: hidden", shown);
    }

    [Fact]
    public void ATieCountsForNobodyAndTheRoundIsPlayedAgain()
    {
        // With no cut, both scores stay 0, so the round is a tie and the wins stay 2-0.
        Game game = MatchPoint(500, new string[0]);

        string shown = game.Show("frames 100");
        Assert.Contains("round: ShowWinner (round 1, wins 2-0, score 0-0)", shown);
        Assert.Contains("    Tie\n", shown);

        // Lowers the limit so the replayed round doesn't end again at once.
        game.Grid.GetComponent<RoundManager>().groundLimit = 150;
        PlayUntil(game, InGameManager.InGameStates.Gameplay);
        Assert.Contains("round: Gameplay (round 1, wins 2-0", game.Show("frames 40"));
    }
}
