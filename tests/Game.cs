// Test helper: starts the game the way the example does, in a fresh scene, and plays script lines.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    public readonly StringWriter Output = new StringWriter();

    /// <summary>A fresh scene: the stand-in cleared, the game's static state back to its initial values.</summary>
    public Game(params string[] script)
    {
        Host.Reset();
        Host.Log = Output;
        foreach (System.Type type in typeof(GlobalValues).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer != null) RunStaticInitializer(type.TypeInitializer);
        }
        Scene.Build();
        Play(script);
    }

    /// <summary>Runs a type's static initializer again (reflection runs it only once).</summary>
    static void RunStaticInitializer(ConstructorInfo initializer)
    {
        DynamicMethod run = new DynamicMethod("init", null, System.Type.EmptyTypes, initializer.Module, true);
        ILGenerator il = run.GetILGenerator();
        il.Emit(OpCodes.Call, initializer);
        il.Emit(OpCodes.Ret);
        ((System.Action)run.CreateDelegate(typeof(System.Action)))();
    }

    /// <summary>Plays script lines and gives back what they printed.</summary>
    public string Play(params string[] script)
    {
        int start = Output.GetStringBuilder().Length;
        Scene.Run(new StringReader(string.Join("\n", script)), Output);
        Assert.Empty(Host.Errors);
        return Output.ToString().Substring(start);
    }

    /// <summary>The last `show` in what the lines printed.</summary>
    public string Show(params string[] script)
    {
        string printed = Play(script.Concat(new[] { "show" }).ToArray());
        return printed.Substring(printed.LastIndexOf("== frame"));
    }

    /// <summary>One push of an axis: held for a frame, then let go for a frame.</summary>
    public static string[] Push(string axis, float value)
    {
        return new[] { "axis " + axis + " " + value, "frames 1", "axis " + axis + " 0", "frames 1" };
    }

    /// <summary>A key or button down for one frame.</summary>
    public static string[] Press(string name)
    {
        return new[] { "press " + name, "frames 1" };
    }

    /// <summary>From the main menu: the keyboard joins box 1 (player 1, yellow) and starts; round 1 is in play.</summary>
    public static readonly string[] StartRound = {
        "frames 3", "press space", "frames 12", "press space", "frames 1", "press Submit", "frames 300" };

    /// <summary>Player 1 stands still and aims four stakes with the snap stick around the tile it stands on.</summary>
    public static readonly string[] SquareAroundPlayerOne = {
        "axis SnapH -1", "axis SnapV -1", "frames 2", "press Cut", "frames 30", "axis SnapV 1", "frames 2", "press Cut", "frames 40",
        "press Cut", "frames 30", "axis SnapH 1", "frames 2", "press Cut", "frames 40",
        "press Cut", "frames 30", "axis SnapV -1", "frames 2", "press Cut", "frames 40",
        "press Cut", "frames 30", "axis SnapH -1", "frames 2", "press Cut", "frames 30", "axis SnapH 0", "axis SnapV 0" };

    public static string[] Lines(params string[][] parts)
    {
        return parts.SelectMany(p => p).ToArray();
    }

    /// <summary>Steers player 1 with the move stick until it stands at x, z.</summary>
    public void WalkTo(float x, float z)
    {
        Transform player = Manager.players[0].transform;
        for (int i = 0; i < 600; i++)
        {
            float dx = x - player.position.x, dz = z - player.position.z;
            if (Mathf.Abs(dx) < 0.2f && Mathf.Abs(dz) < 0.2f) break;
            Play("axis MoveH " + Mathf.Clamp(dx, -1f, 1f).ToString(CultureInfo.InvariantCulture),
                 "axis MoveV " + Mathf.Clamp(dz, -1f, 1f).ToString(CultureInfo.InvariantCulture), "frames 1");
        }
        Play("axis MoveH 0", "axis MoveV 0", "frames 1");
    }

    /// <summary>The world x and z of a tile's centre, and the tile under a world x or z.</summary>
    public static float X(int tile) { return -20f + GridHolder.GridSquareSize * (tile + 0.5f); }
    public static float Z(int tile) { return -25f + GridHolder.GridSquareSize * (tile + 0.5f); }
    public static int TileX(float x) { return (int)((x + 20f) / GridHolder.GridSquareSize); }
    public static int TileZ(float z) { return (int)((z + 25f) / GridHolder.GridSquareSize); }

    /// <summary>Player 1 walks to x, z and drops a stake aimed with the snap stick; an end stake also waits for the slice.</summary>
    public void Stake(float x, float z, int snapH, int snapV, bool isEnd)
    {
        WalkTo(x, z);
        Play("axis SnapH " + snapH, "axis SnapV " + snapV, "frames 2", "press Cut", isEnd ? "frames 40" : "frames 30", "axis SnapH 0", "axis SnapV 0");
    }

    /// <summary>Player 1, standing outside, cuts a ring of eight tiles around tile (i, j) so that whoever stands there falls.</summary>
    public void CutRingAround(int i, int j)
    {
        Stake(X(i - 1) - 4f, Z(j - 1), 1, 0, false);
        Stake(X(i - 1) - 4f, Z(j + 1), 1, 0, true);
        Stake(X(i - 1), Z(j + 1) + 4f, 0, -1, false);
        Stake(X(i + 1), Z(j + 1) + 4f, 0, -1, true);
        Stake(X(i + 1) + 4f, Z(j + 1), -1, 0, false);
        Stake(X(i + 1) + 4f, Z(j - 1), -1, 0, true);
        Stake(X(i + 1), Z(j - 1) - 4f, 0, 1, false);
        Stake(X(i - 1), Z(j - 1) - 4f, 0, 1, true);
    }

    /// <summary>Player 1 cuts the blue players (at their spawns) out: yellow is the one team left.</summary>
    public void EliminateBlue()
    {
        CutRingAround(17, 6);
        CutRingAround(17, 17);
    }

    public InGameManager Manager { get { return GlobalValues.global.GameManager; } }
    public GridHolder Grid { get { return Manager.players[0].GetComponent<CutScript>().gridHolder; } }
}
