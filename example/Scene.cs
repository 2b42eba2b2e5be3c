// The start: builds the scene objects that Unity's scene would hold (the main camera with GlobalValues and
// its components, the scoreboard, the layer setting for falling players), then plays an input script one
// command a line. `show` prints the game state, the round state, the players and every visible UI text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Physics layer numbers: Build makes FallingPlayerLayer ignore collisions with the other two,
    /// so a falling player drops through the ground and through cut shapes.
    /// </summary>
    public const int GroundLayer = 8;
    public const int FallingPlayerLayer = 12;
    public const int CutShapeLayer = 10;

    /// <summary>The last state GameStateHandler announced.</summary>
    public static GameState State;
    /// <summary>
    /// The main camera object: it carries GlobalValues and the game-wide components that Build adds
    /// to it.
    /// </summary>
    public static GameObject Camera;
    public static ScoreboardManager Scoreboard;
    /// <summary>
    /// The scoreboard's position right after it is instantiated; Visible measures how far the board
    /// has slid from here to decide whether its texts count as shown.
    /// </summary>
    static Vector3 scoreboardHome;

    /// <summary>Builds the scene; the first frame then starts the game.</summary>
    public static void Build()
    {
        // State is reset first, and the listener then keeps it equal to the last state
        // GameStateHandler announces, which Show prints as "state".
        State = GameState.NullState;
        GameStateHandler.AddStateChangeListener(s => State = s);

        // The scoreboard is built before the camera so that it can be handed to GlobalValues
        // below.
        GameObject board = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Scoreboard")) as GameObject;
        scoreboardHome = board.transform.position;
        Scoreboard = board.GetComponent<ScoreboardManager>();

        Camera = new GameObject("Main Camera");
        Camera.transform.position = new Vector3(8.6f, 60f, -30f);
        Camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
        Camera.AddComponent<Camera>();
        // Show reads GlobalValues.global and prints only the frame and the state while that is
        // null.
        GlobalValues global = Camera.AddComponent<GlobalValues>();
        Camera.AddComponent<AudioSource>();
        Camera.AddComponent<ScoreChecker>();
        Camera.AddComponent<CameraShake>();
        Camera.AddComponent<RGBDisplacement>();

        // Yellow team: players 1 and 3; blue team: players 2 and 4.
        global.playerSpawns = new[] {
            new Vector3(-5f, 1f, -10f), new Vector3(22f, 1f, -10f), new Vector3(-5f, 1f, 17f), new Vector3(22f, 1f, 17f) };
        // The three material arrays are indexed by player 0 to 3, so indexes 0 and 2 are yellow
        // and 1 and 3 are blue, matching the spawns above.
        Color yellow = Color.yellow, blue = Color.cyan;
        // The materials are named because Show prints the body material's name, which shows
        // whether a player wears the team, dash or stun material.
        global.playerMaterials = new[] { Named("Yellow", yellow), Named("Blue", blue), Named("Yellow", yellow), Named("Blue", blue) };
        global.playerDashMaterials = new[] { Named("YellowDash", Color.white), Named("BlueDash", Color.white), Named("YellowDash", Color.white), Named("BlueDash", Color.white) };
        global.playerStunMaterial = Named("Stun", Color.red);
        // An empty array, so no lights are present in the scene.
        global.lights = new GameObject[0];
        global.Scoreboard = Scoreboard;

        // A falling player passes through the ground and the cut shapes.
        Physics.IgnoreLayerCollision(FallingPlayerLayer, GroundLayer);
        Physics.IgnoreLayerCollision(FallingPlayerLayer, CutShapeLayer);
    }

    static Material Named(string name, Color color)
    {
        return new Material { name = name, color = color };
    }

    /// <summary>Plays an input script; stops at its end or when the game quits.</summary>
    public static void Run(TextReader script, TextWriter output)
    {
        string line;
        // Quit is checked before each read, so once a frame quits the game, the remaining lines of
        // the script are not consumed.
        while (!Application.quitRequested && (line = script.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so
            // "frames   10" parses like "frames 10".
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            switch (words[0])
            {
                // "frames 50" runs 50 frames of 0.02 s, that is one second of game time, and stops
                // early if the game quits.
                case "frames": Host.Frames(int.Parse(words[1])); break;
                case "axis": Input.SetAxis(words[1], float.Parse(words[2])); break;
                case "press": Input.Press(words[1]); break;
                case "pads": XboxCtrlrInput.XCI.Plug(int.Parse(words[1])); break;
                case "pad":
                    int pad = int.Parse(words[1]);
                    // Four words set an axis and three words press a button: "pad 1 LeftStickX
                    // 0.5" holds an axis, and "pad 1 A" presses A. Enum.Parse is case-sensitive
                    // here, so the names must match the XboxAxis and XboxButton members exactly.
                    if (words.Length > 3)
                        XboxCtrlrInput.XCI.SetAxis(pad, (XboxCtrlrInput.XboxAxis)Enum.Parse(typeof(XboxCtrlrInput.XboxAxis), words[2]), float.Parse(words[3]));
                    else
                        XboxCtrlrInput.XCI.Press(pad, (XboxCtrlrInput.XboxButton)Enum.Parse(typeof(XboxCtrlrInput.XboxButton), words[2]));
                    break;
                case "show": Show(output); break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }
        // Printed once after the loop, so a transcript shows that the script ended because the
        // game quit.
        if (Application.quitRequested) output.WriteLine("quit");
    }

    public static void Show(TextWriter output)
    {
        output.WriteLine("== frame " + Time.frameCount);
        output.WriteLine("state: " + State);
        GlobalValues global = GlobalValues.global;
        if (global == null) return;
        InGameManager game = global.GameManager;
        // currentRound is printed 1-based, so a currentRound of 0 shows as "round 1".
        output.WriteLine("round: " + game.CurrState + " (round " + (RoundManager.currentRound + 1) + ", wins " + RoundManager.team1WinCount
            + "-" + RoundManager.team2WinCount + ", score " + global.Score.Team1Score + "-" + global.Score.Team2Score + ")");
        // The grid is taken from the first player's CutScript; while it is null, the grid and
        // powerup lines are left out.
        GridHolder grid = game.players[0].GetComponent<CutScript>().gridHolder;
        if (grid != null)
        {
            int holes = grid.Tiles.Count(t => t.GetComponent<GridTile>().State == GridTile.TileState.Hole);
            int lines = grid.Tiles.Count(t => t.GetComponent<GridTile>().State == GridTile.TileState.CutLine);
            output.WriteLine("grid: " + grid.Tiles.Count + " tiles, " + lines + " cut line, " + holes + " holes, " + grid.cutShapes.Count
                + " cut shapes, ground y " + grid.transform.position.y.ToString("F1") + (grid.gameObject.activeSelf ? "" : " (hidden)"));
            // Null entries in the powerup list are skipped.
            foreach (GameObject powerup in grid.powerups.Where(p => p != null))
                output.WriteLine("powerup: " + powerup.GetComponent<HandlePowerup>().CurrPowerupType + " at " + powerup.transform.position);
        }
        int plants = Host.ActiveObjects().Count(o => o.GetComponent<Plant>() != null);
        if (plants > 0) output.WriteLine("plants: " + plants);
        foreach (GameObject player in game.players)
        {
            PlayerToggler toggler = player.GetComponent<PlayerToggler>();
            CameraRelativeMovement movement = player.GetComponent<CameraRelativeMovement>();
            // A dead player prints "hidden" instead of a position, and no material name is added
            // for it.
            string how = toggler.dead ? "hidden" : "at " + player.transform.position;
            if (player.GetComponent<CutScript>().FirstStakePlaced) how += " staked";
            if (movement.IsStunned) how += " stunned";
            if (player.GetComponent<EdgeDetection>().shouldFall) how += " falling";
            Material body = player.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial;
            if (!toggler.dead && body != null && body.name != null) how += " (" + body.name + ")";
            // Each player is labelled by the text of its child TextMesh.
            output.WriteLine("player " + player.GetComponentInChildren<TextMesh>().text + " team " + player.GetComponent<PlayerIdentifier>().TeamNum + ": " + how);
        }
        // Settings are printed only while the options menu is the announced state.
        if (State == GameState.OptionsMenu)
        {
            OptionsMenu options = UnityEngine.Object.FindObjectOfType<OptionsMenu>();
            // The mixer is read by reflection from OptionsMenu's non-public audioMixer field.
            // Renaming that field makes GetField return null, and Show then throws.
            UnityEngine.Audio.AudioMixer mixer = (UnityEngine.Audio.AudioMixer)typeof(OptionsMenu)
                .GetField("audioMixer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(options);
            float music, sfx;
            // Each mixer level is printed only when GetFloat reports the parameter as found.
            output.WriteLine("settings: volume " + AudioListener.volume + ", fullscreen " + Screen.fullScreen
                + (mixer.GetFloat("MusicVolume", out music) ? ", MusicVolume " + music.ToString("0.##") + " dB" : "")
                + (mixer.GetFloat("SfxVolume", out sfx) ? ", SfxVolume " + sfx.ToString("0.##") + " dB" : ""));
        }
        foreach (GameObject o in Host.ActiveObjects())
        {
            Text text = o.GetComponent<Text>();
            Image image = o.GetComponent<Image>();
            Slider slider = o.GetComponent<Slider>();
            // Empty texts are skipped. Italic texts are printed with "  > " instead of four
            // spaces, which sets them apart in the transcript.
            if (text != null && Visible(text) && text.text != "")
                output.WriteLine(text.fontStyle == FontStyle.Italic ? "  > " + text.text : "    " + text.text);
            else if (text == null && image != null && Visible(image))
                output.WriteLine("    [" + o.name + (image.type == Image.Type.Filled ? " " + Mathf.Round(image.fillAmount * 100) + "%" : "") + "]");
            else if (slider != null && slider.enabled)
                output.WriteLine("    [" + o.name + " " + slider.value.ToString("0.0#") + "]");
        }
    }

    /// <summary>Enabled, not faded out, under an enabled canvas; the scoreboard only when slid in.</summary>
    static bool Visible(Graphic graphic)
    {
        // A graphic counts as hidden when it is disabled, nearly transparent, scaled to almost
        // nothing on x, or pushed further than a screen width sideways.
        if (!graphic.enabled || graphic.color.a <= 0.01f) return false;
        if (graphic.transform.localScale.x < 0.01f || Mathf.Abs(graphic.transform.localPosition.x) > Screen.width) return false;
        // Anything under the scoreboard is hidden once the board has moved more than 25 units on x
        // from where it was built.
        if (graphic.GetComponentInParent<ScoreboardManager>() != null
            && Mathf.Abs(Scoreboard.transform.position.x - scoreboardHome.x) > 25f) return false;
        // The walk goes up the parents: any CanvasGroup that is faded out hides the graphic, and
        // the first Canvas found decides by its enabled flag. With no Canvas above it, the graphic
        // counts as visible.
        for (Transform t = graphic.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0.01f) return false;
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null) return canvas.enabled;
        }
        return true;
    }
}
