using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GameServerStandIn;
using TELRELIN.GameData;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's GData are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as a user runs it: the host's scene, frame by frame, against the game-server stand-in
// hosted in-process on a free loopback port. Typed input goes through the host, as a touch would.
public sealed class Game : IDisposable
{
    public readonly GameServer Server = new GameServer { Log = s => { } };
    bool running = true;
    readonly Thread serverThread;

    public Game()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        ushort port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Assert.True(Server.Start(port));
        serverThread = new Thread(() => { while (Volatile.Read(ref running)) { lock (Server) Server.Think(); Thread.Sleep(2); } });
        serverThread.Start();
        this.port = port;
        Restart(Path.Combine(Path.GetTempPath(), "telrelin-test-" + Guid.NewGuid().ToString("N")));
    }

    readonly ushort port;
    bool tutorial = true;

    // Starts the program anew (the same server; PlayerPrefs kept in that folder).
    public void Restart(string prefsFolder = null)
    {
        EngineLoop.Reset();
        FreshStatics();
        if (prefsFolder != null) Application.persistentDataPath = prefsFolder;
        Directory.CreateDirectory(Application.persistentDataPath);
        Program.BuildScene();
        GData.gameMainObject.m_bTutorial &= tutorial;
        Frames(30);
        // The settings' connection row names the stand-in's usual port; this one listens elsewhere.
        _GAMEDATA_<uint, _CONNECTION_>.GetByIndex(0).wPort = port;
    }

    // The game's statics outlive its scene; a new process has them as declared. A game the last test
    // left mid-transition, mid-battle or with a store order pending may not have cleared them.
    static void FreshStatics()
    {
        MainScreenControll.g_Lock = false;
        SkillOrderSet.g_Changing = SkillOrderSet.g_Eliminating = false;
        typeof(AdventurerControll).GetField("m_Casting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        ExploreWndControl.m_EndTime = new DateTime(0);
        ((IList)typeof(TELRELIN.BuyPointControll).GetField("m_Iabs", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    // A new account: character creation on the title screen, then login to the main screen. Tests that
    // aren't about the tutorial play an account that has done the first-run tutorial, on the build
    // without the per-screen tutorials. Unless the test is about the daily calendar, this device has
    // shown today's (the first screen of a day opens it).
    public static Game AtMainScreen(string name = "Tester", bool calendar = false)
    {
        var game = new Game();
        game.Server.NewPlayerFlag = 1;
        GData.gameMainObject.m_bTutorial = game.tutorial = false;
        game.Click("Touch");
        game.Type("m_CreateName", name);
        game.Click("NameOK");
        game.Click("TypeOK");
        game.Click("ServantOK");
        game.Click("Yes");
        Assert.True(game.Until(() => game.Label("m_MainName") == name), game.Screen);
        // The switching screen still covers the main screen until its Start has run.
        Assert.True(game.Until(() => MarkSwitching.g_Instance == null && !MainScreenControll.g_Lock), game.Screen);
        game.Frames(5);
        if (!calendar) PlayerPrefs.SetString("LOGINSIGN" + GData.PlayerParams.m_pInviteId, GData.ServerTime.ToString("yyyyMMdd") + GData.PlayerParams.m_pInviteId);
        return game;
    }

    public string Screen { get { return Program.ScreenText(); } }

    readonly Stopwatch waiting = new Stopwatch();
    float waitFrom;

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineLoop.Step();
            // While a request is out (the loading indicator shows), the game's time runs at most a second ahead
            // of real time: its network timeouts count frames' time, and a reply takes real time.
            if (NowLoading.g_Instance == null) waiting.Reset();
            else if (!waiting.IsRunning) { waiting.Start(); waitFrom = Time.time; }
            // Real time lost to slow frames (a cold start's) is not made up later in a burst of fast ones.
            else waitFrom = Math.Min(waitFrom, Time.time - (float)waiting.Elapsed.TotalSeconds);
            Thread.Sleep(waiting.IsRunning && Time.time - waitFrom > waiting.Elapsed.TotalSeconds + 1 ? 33 : 2);
        }
    }

    // Runs frames (at the pace Frames keeps) until the condition holds.
    public bool Until(Func<bool> done, int frames = 900)
    {
        for (int i = 0; i < frames; i++)
        {
            if (done()) return true;
            Frames(1);
        }
        return done();
    }

    // The server's record of its one player (a private class: its fields are read by name).
    public object Record { get { return typeof(GameServer).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server); } }

    // Seeds the server's dice: the fights it then makes (their seeds, drops and opponents) are the same each run.
    public void Seed(int seed) { typeof(GameServer).GetField("dice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Server, new System.Random(seed)); }

    // The active object of that name, as the host finds it, once it shows up.
    public GameObject Find(string name)
    {
        GameObject found = null;
        Assert.True(Until(() => (found = Program.FindActive(name)) != null), "no active " + name + "\n" + Screen);
        return found;
    }

    // As a user would, touches only once the screen has settled: no switching or loading screen, no transition playing.
    public void Click(string name) { Until(() => !Program.Busy()); UICamera.Touch(Find(name)); Frames(5); }

    // A tab or button the main screen's input lock would ignore: waits for the lock to clear first.
    public void Tap(string name)
    {
        Assert.True(Until(() => !MainScreenControll.g_Lock), Screen);
        Click(name);
    }

    public void Type(string name, string text) { UICamera.Type(Find(name), text); Frames(5); }

    // The text of the active label of that name, or null.
    public string Label(string name)
    {
        GameObject go = Program.FindActive(name);
        UILabel label = go != null ? go.GetComponent<UILabel>() : null;
        return label != null ? label.text : null;
    }

    public void Dispose()
    {
        Volatile.Write(ref running, false);
        serverThread.Join();
        Server.Stop();
    }
}
