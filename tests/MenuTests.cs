/*
 * Walks the main menu, Options, Controls and team select with pushed axes and one-frame presses,
 * then reads the text dump, where "  > " marks the line the cursor is on. Game("frames 3") leaves
 * each test on the main menu with the cursor on Play. Push holds an axis for a frame and releases
 * it for a frame, so each push counts as one step.
 */
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void MainMenuCursorStepsOneLineAPushStopsAtBothEndsAndQuitQuits()
    {
        Game game = new Game("frames 3");

        // Pushing up on Play keeps the cursor there, and two pushes down go Play, Options,
        // Controls. Three more push past Quit, which shows the cursor stops at the last of the
        // four entries.
        Assert.Contains("  > Play\n", game.Show(Lines(Push("MoveV", 1))));
        Assert.Contains("  > Controls\n", game.Show(Lines(Push("MoveV", -1), Push("MoveV", -1))));
        Assert.Contains("  > Quit\n", game.Show(Lines(Push("MoveV", -1), Push("MoveV", -1), Push("MoveV", -1))));

        // Space on Quit prints "quit" as the last output.
        Assert.EndsWith("quit\n", game.Play(Lines(Press("space"), new[] { "frames 5" })));
    }

    [Fact]
    public void HoldingTheStickMovesTheCursorOnceUntilItIsLetGo()
    {
        Game game = new Game("frames 3");

        // Ten frames with the stick held move the cursor one line, from Play to Options, because
        // it steps again only after the stick is let go.
        string shown = game.Show("axis MoveV -1", "frames 10");

        Assert.Contains("  > Options\n", shown);
    }

    [Fact]
    public void OptionsToggleSoundAndFullscreenStepTheSlidersIntoTheMixerAndBackReturns()
    {
        Game game = new Game("frames 3");
        // Brings the cursor to Options and presses space on it.
        game.Play(Lines(Push("MoveV", -1), Press("space"), new[] { "frames 1" }));

        // Another space here leaves the state at OptionsMenu, with volume 0 and fullscreen
        // unchanged at True.
        string shown = game.Show(Press("space"));
        Assert.Contains("state: OptionsMenu", shown);
        Assert.Contains("settings: volume 0, fullscreen True", shown);

        // One step down, then space grabs the slider. Three frames of MoveH -1 move it to 0.7, the
        // mixer receives -21 dB, and a second space lets the slider go.
        shown = game.Show(Lines(Push("MoveV", -1), Press("space"), new[] { "axis MoveH -1", "frames 3", "axis MoveH 0", "frames 1" }, Press("space")));
        Assert.Contains("MusicVolume -21 dB", shown);
        Assert.Contains("[Slider 0.7]", shown);

        // Two more steps down and a space turn fullscreen from True to False.
        shown = game.Show(Lines(Push("MoveV", -1), Push("MoveV", -1), Press("space")));
        Assert.Contains("fullscreen False", shown);

        // The entry one below is Back, and it returns to the main menu.
        shown = game.Show(Lines(Push("MoveV", -1), Press("space")));
        Assert.Contains("state: MainMenu", shown);
    }

    [Fact]
    public void AGrabbedSliderStopsAtItsEndsAndTheEffectsSliderSetsSfxVolume()
    {
        Game game = new Game("frames 3");
        // Opens Options and steps down twice to the effects slider.
        game.Play(Lines(Push("MoveV", -1), Press("space"), new[] { "frames 1" }, Push("MoveV", -1), Push("MoveV", -1)));

        // Right for 4 frames, then left for 30: the slider ends clamped at 0.0. Retract releases
        // the grab.
        string shown = game.Show(Lines(Press("space"), new[] { "axis MoveH 1", "frames 4", "axis MoveH -1", "frames 30", "axis MoveH 0", "frames 1" }, Press("Retract")));

        Assert.Contains("SfxVolume -70 dB", shown);
        // Only the effects slider wrote to the mixer, so no music level is printed.
        Assert.DoesNotContain("MusicVolume", shown);
        Assert.Contains("  > Effects\n    [Slider 0.0]", shown);
    }

    [Fact]
    public void ControlsScreenOpensAndBackReturns()
    {
        Game game = new Game("frames 3");

        // Controls is two steps down from Play.
        string shown = game.Show(Lines(Push("MoveV", -1), Push("MoveV", -1), Press("space"), new[] { "frames 1" }));
        Assert.Contains("state: ControlsScreen", shown);
        Assert.Contains("  > Back", shown);

        Assert.Contains("state: MainMenu", game.Show(Press("space")));
    }

    [Fact]
    public void TeamSelectJoinsPadsAndKeyboardShowsTheBannerWhenFullAndStartsPlay()
    {
        // Three pads are plugged in before the first frame, so pads 1 to 3 can join.
        Game game = new Game("pads 3", "frames 3");
        game.Play(Lines(new[] { "pad 1 A", "frames 1" }, new[] { "frames 12" }));

        // Pads 1 and 2 plus the keyboard fill three boxes. That is not full, so the start banner
        // must not show yet.
        string shown = game.Show("pad 1 A", "frames 1", "press space", "frames 1", "pad 2 A", "frames 1");
        Assert.Contains("state: TeamSelectScreen", shown);
        Assert.DoesNotContain("Press Start to play", shown);

        shown = game.Show("pad 3 A", "frames 1");
        Assert.Contains("Press Start to play", shown);

        shown = game.Show(Press("Retract"));
        Assert.DoesNotContain("Press Start to play", shown);
        // Three controller boxes remain after Retract, so the box that left was the keyboard's and
        // the pads stayed in.
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(shown, @"\[Controller\]").Count);

        // Start on any joined pad begins play; here it is pad 2, not the pad that joined first.
        shown = game.Show("pad 2 Start", "frames 1");
        Assert.Contains("state: InGame", shown);
    }

    [Fact]
    public void BackLeavesAJoinedBoxAndWithNobodyInReturnsToTheMainMenu()
    {
        Game game = new Game("frames 3");
        game.Play(Lines(Press("space"), new[] { "frames 12" }));

        // The keyboard joins a box with space.
        string shown = game.Show(Lines(Press("space")));
        Assert.Contains("[Keyboard]", shown);

        // The first Retract takes the keyboard out of its box and stays on team select.
        shown = game.Show(Lines(Press("Retract")));
        Assert.Contains("state: TeamSelectScreen", shown);
        Assert.DoesNotContain("[Keyboard]", shown);

        // With no box filled, Retract goes back to the main menu.
        Assert.Contains("state: MainMenu", game.Show(Lines(Press("Retract"))));
    }

    [Fact]
    public void StartWithNobodyJoinedStaysOnTeamSelect()
    {
        Game game = new Game("frames 3");
        game.Play(Lines(Press("space"), new[] { "frames 12" }));

        // Submit with nobody joined is ignored, even after five more frames.
        Assert.Contains("state: TeamSelectScreen", game.Show(Lines(Press("Submit"), new[] { "frames 5" })));
    }
}
