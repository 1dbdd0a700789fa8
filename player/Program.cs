// The start of the game outside the engine: it does what the engine does for a built game, and no
// more. It puts into the world the persistent objects of scene "load" that the boot needs before any
// window exists, each on a GameObject named as the code finds it and carrying the game's own
// scripts, found by class name in the game's assembly as the engine finds a scene's scripts. Then
// it runs the engine stand-in's frame loop until the game quits or the time given runs out.
// No scene or window is laid out: where the boot reaches a window that only a scene holds, the
// log shows the script's exception there, and the frames go on, as they would in the engine.
//
// Usage: Player [--seconds N] [--server URL]
//   --seconds N   stop after N seconds of game time (default: run until the game quits)
//   --server URL  the game server's address, set as GAME_SERVER_URL, the setting NetworkComm.Start
//                 reads; without it the environment's GAME_SERVER_URL is used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Player
{
    // Scene "load": each object's name, then its scripts. The managers keep themselves across
    // scene loads (DontDestroyOnLoad); MainTutorialManager doesn't, so it sits on GameManager's
    // object, with the setter that registers its tutorial states beside it. "UI Root" carries the
    // registry of the foreground UI layer, kept across scene loads, while each later scene lays its
    // own UI on "ui"; the windows it would register come only with a scene. AssetBundleManager
    // loads henches and zones on demand. MasterAudio is set to persist between scenes, with the
    // buses SoundManager mutes by name.
    static readonly string[][] LoadScene =
    {
        new[] { "GameManager", "GameManager", "MainTutorialManager", "TFSSetterForMainTutorialManager" },
        new[] { "NetworkComm", "NetworkComm" },
        new[] { "M3FacebookComm", "M3FacebookComm" },
        new[] { "GameServiceManager", "GameServiceManager" },
        new[] { "IAPManager", "IAPManager" },
        new[] { "AnalyticsManager", "AnalyticsManager" },
        new[] { "AssetBundleManager", "AssetBundleManager" },
        new[] { "AdManager", "AdManager" },
        new[] { "SceneLoader", "SceneLoader" },
        new[] { "MasterAudio", "MasterAudio", "SoundManager" },
        new[] { "UI Root", "UICompRegister" },
        new[] { "AdTimer", "AdTimer" },
    };

    static int Main(string[] args)
    {
        float seconds = float.PositiveInfinity;
        for (int i = 0; i < args.Length; i += 2)
        {
            if (args[i] == "--seconds" && i + 1 < args.Length) seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
            else if (args[i] == "--server" && i + 1 < args.Length) Environment.SetEnvironmentVariable("GAME_SERVER_URL", args[i + 1]);
            else
            {
                Console.Error.WriteLine("Usage: Player [--seconds N] [--server URL]");
                return 2;
            }
        }
        Console.SetOut(new CollapsingWriter(Console.Out));
        Console.SetError(new CollapsingWriter(Console.Error));
        Console.WriteLine("Player: game server " + (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "(the game's own address)"));

        // As a scene loads: every object with its scripts and settings first, then each wakes up.
        foreach (GameObject go in CreateLoadScene()) go.SetActive(true);

        Console.WriteLine("Player: running frames" + (float.IsPositiveInfinity(seconds) ? " until the game quits" : " for " + seconds + " s"));
        Engine.Run(seconds);
        Console.Error.Flush();
        Console.WriteLine("Player: " + (Engine.HasQuit ? "the game quit" : "time is up") + " after " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        GameObject manager = GameObject.Find("GameManager");
        Component game = manager != null ? manager.GetComponent("GameManager") : null;
        if (game != null) Console.WriteLine("Player: GameManager's state: " + game.GetType().GetField("CurrentGameState").GetValue(game));
        Console.Out.Flush();
        return 0;
    }

    // The objects of scene "load" with their scripts and settings, not yet awake (inactive).
    public static GameObject[] CreateLoadScene()
    {
        // The scripts are looked up by name among the loaded assemblies.
        Assembly.Load("Game");

        GameObject[] objects = new GameObject[LoadScene.Length];
        for (int i = 0; i < LoadScene.Length; i++)
        {
            objects[i] = new GameObject(LoadScene[i][0]);
            objects[i].SetActive(false);
            for (int s = 1; s < LoadScene[i].Length; s++)
            {
                Component script = objects[i].AddComponent(LoadScene[i][s]);
                if (script == null) continue;
                if (LoadScene[i][s] == "UICompRegister")
                {
                    objects[i].layer = LayerMask.NameToLayer("ui_foreground");
                    script.GetType().GetField("PersistAcrossScenes").SetValue(script, true);
                }
                if (LoadScene[i][s] == "AssetBundleManager") script.GetType().GetField("EnableLoadOnDemand").SetValue(script, true);
                Console.WriteLine("Player: created " + LoadScene[i][s] + " on '" + LoadScene[i][0] + "'"
                    + (LoadScene[i][s] == "UICompRegister" ? " on layer " + LayerMask.LayerToName(objects[i].layer) : "")
                    + (LoadScene[i][s] == "AssetBundleManager" ? ", loading on demand" : ""));
                MasterAudio audio = script as MasterAudio;
                if (audio != null)
                {
                    audio.persistBetweenScenes = true;
                    audio.groupBuses = new List<GroupBus> { new GroupBus("EFFECTSOUND"), new GroupBus("BGMSOUND") };
                }
            }
        }
        return objects;
    }
}

// A line logged again right after itself, such as a script's exception thrown anew each frame, is
// counted instead of printed again, as the engine's console does when it collapses repeats.
sealed class CollapsingWriter : TextWriter
{
    // Shared by standard output and error, so that the count follows the order of the lines.
    static readonly object ourLock = new object();
    static TextWriter ourLastOut;
    static string ourLast;
    static int ourRepeats;

    readonly TextWriter myOut;

    public CollapsingWriter(TextWriter output) { myOut = output; }

    public override Encoding Encoding { get { return myOut.Encoding; } }

    public override void Write(char value) { myOut.Write(value); }

    public override void WriteLine(string value)
    {
        lock (ourLock)
        {
            if (value == ourLast && myOut == ourLastOut)
            {
                ourRepeats++;
                return;
            }
            Flush();
            myOut.WriteLine(value);
            ourLast = value;
            ourLastOut = myOut;
        }
    }

    public override void Flush()
    {
        lock (ourLock)
        {
            if (ourRepeats > 0) ourLastOut.WriteLine("  (the line above " + ourRepeats + " more times)");
            ourRepeats = 0;
            myOut.Flush();
        }
    }
}
