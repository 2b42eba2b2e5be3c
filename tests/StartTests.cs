/*
 * Checks the scene as it first starts, with the main menu over a built grid and all four players
 * hidden, and checks that escape quits before any dump is printed.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuOverTheBuiltGridAndHiddenPlayers()
    {
        Game game = new Game();
        string shown = game.Show("frames 3");

        Assert.Contains("state: MainMenu", shown);
        Assert.Contains("  > Play\n    Options\n    Controls\n    Quit", shown);
        // A 24 x 24 grid gives 576 tiles.
        Assert.Contains("grid: 576 tiles", shown);
        Assert.Equal(4, game.Manager.players.Count);
        Assert.Contains("player P4 team 2: hidden", shown);
    }

    [Fact]
    public void EscapeQuitsTheGame()
    {
        Game game = new Game("frames 3");
        string printed = game.Play("press escape", "frames 10", "show");

        Assert.EndsWith("quit\n", printed);
        // Quitting stops the run, so the final "show" never prints a frame header.
        Assert.DoesNotContain("== frame", printed);
    }
}
