using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using TELRELIN.GameData;
using UnityEngine;
using Xunit;

// The login as a user makes it: from the scene holding GameMainObject, frame by frame, against the
// game-server stand-in on a free loopback port, through character creation to the main screen.
[Collection("Engine")]   // the engine stand-in is static: tests that run frames must not run in parallel
public class LoginTests
{
    [Fact]
    public void NewAccountLogsInToTheMainScreen()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = new GameServer { Log = s => { } };
        Assert.True(server.Start(port));
        bool running = true;
        var serverThread = new Thread(() => { while (Volatile.Read(ref running)) { server.Think(); Thread.Sleep(2); } });
        serverThread.Start();
        try
        {
            EngineLoop.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "telrelin-login-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            BuildScene();
            _GAMEDATA_<uint, _CONNECTION_>.GetByIndex(0).wPort = port;
            RunUntil(() => false, 60);

            UICamera.Touch(Await("Touch"));
            UICamera.Type(Await("m_CreateName"), "Tester");
            UICamera.Touch(Await("NameOK"));
            UICamera.Touch(Await("TypeOK"));
            UICamera.Touch(Await("ServantOK"));
            UICamera.Touch(Await("Yes"));
            GameObject name = Await("m_MainName");
            Assert.True(RunUntil(() => name.GetComponent<UILabel>().text == "Tester"));
        }
        finally
        {
            Volatile.Write(ref running, false);
            serverThread.Join();
            server.Stop();
        }
    }

    // The scene as the host builds it: GameMainObject with DataLoadManager, its cameras and main panel.
    static void BuildScene()
    {
        var game = new GameObject("GameMainObject");
        game.SetActive(false);
        var main = game.AddComponent<GameMainObject>();
        game.AddComponent<DataLoadManager>();
        Func<string, Camera> cam = n => new GameObject(n).AddComponent<Camera>();
        main.m_CameraClear = cam("CameraClear");
        main.m_CameraShadow = cam("CameraShadow");
        main.m_CameraBackground = cam("CameraBackground").gameObject.AddComponent<UICamera>();
        main.m_CameraMain = cam("CameraMain").gameObject.AddComponent<UICamera>();
        main.m_CameraMap = cam("CameraMap").gameObject.AddComponent<UICamera>();
        main.m_CameraBattle = cam("CameraBattle").gameObject.AddComponent<UICamera>();
        main.m_CameraForeground = cam("CameraForeground").gameObject.AddComponent<UICamera>();
        main.m_CameraTalk = cam("CameraTalk").gameObject.AddComponent<UICamera>();
        main.m_CameraPopup = cam("CameraPopup").gameObject.AddComponent<UICamera>();
        main.m_MainPanel = new GameObject("MainPanel").AddComponent<UIPanel>();
        main.g_ServerType = GData.SERVERTYPE.LOCAL;
        main.g_SettingType = GData.SettingType.LOCAL_TW;
        main.m_bNormalLogin = true;
        game.SetActive(true);
    }

    // Runs frames (about real time, so replies and timeouts keep their order) until the condition holds.
    static bool RunUntil(Func<bool> done, int frames = 900)
    {
        for (int i = 0; i < frames; i++)
        {
            if (done()) return true;
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        return done();
    }

    static GameObject Await(string name)
    {
        GameObject found = null;
        Assert.True(RunUntil(() => (found = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name)) != null), "no active " + name);
        return found;
    }
}
