using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class RoundTests
{
    [Fact]
    public void StartDropsTheGroundPlaysTheBeamsThenGameplayBeginsWithRoundOne()
    {
        Game game = new Game("frames 3", "press space", "frames 12", "press space", "frames 1", "press Submit", "frames 1");

        string shown = game.Show("frames 25");
        Assert.Contains("round: GroundSetup", shown);
        Assert.Matches(@"ground y [1-4]\d\.\d\n", shown);
        Assert.Contains("player P1 team 1: hidden", shown);

        shown = game.Show("frames 150");
        Assert.Contains("round: GroundSetup", shown);
        Assert.Contains("ground y 0.0", shown);
        Assert.NotNull(Object.FindObjectOfType<Beam>());

        shown = game.Show("frames 120");
        Assert.Contains("round: Gameplay (round 1", shown);
        Assert.Contains("player P1 team 1: at (-5.0, 0.0, -10.0)", shown);
        Assert.Contains("    Round 1\n", shown);
        Assert.Contains("    WASD - Click\n", shown);
    }
}
