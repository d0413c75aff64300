/*
 * Runs the client start chain and network stack end to end. The first test builds the scene and
 * steps the engine loop, then checks that settings tables were loaded and shown on the title
 * screen. The second exchanges a login and an entry protocol over a real loopback socket between a
 * TcpEndPoint and a Listener, using Pump to call Think on both sides until each step is done. The
 * last checks that two seeded random generators produce the same draws.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELRELIN.Debug.Loggers;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

public class StartChainTests
{
    // GameMainObject.Awake loads every shipped table from Resources/setting; the title screen shows them.
    [Fact]
    public void StartLoadsTheSettingsAndTheTitleScreenShowsThem()
    {
        EngineLoop.Reset();
        Program.BuildScene();
        EngineLoop.Step(30);

        // Index 0 of the connection table is expected to be the local server, the same name the
        // title label shows below.
        Assert.Equal("Local", _GAMEDATA_<uint, _CONNECTION_>.GetByIndex(0).pName);
        Assert.False(string.IsNullOrEmpty(_GAMEDATA_<uint, _STRINGDATA_>.GetData(1022).pString));
        Assert.True(_STRINGDATA_.IsFilterWord("a<b"));
        Assert.Equal("Local", Program.FindActive("m_ServerNow").GetComponent<UILabel>().text);
    }

    // The client's endpoint and the server side's Listener speak the same framing, both ways.
    [Fact]
    public void EndPointAndListenerPassProtocolsBothWays()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // Port 0 lets the system pick a free port, and the probe is stopped so that the Listener
        // can bind that same port.
        ushort port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Only the access to UnityLogger.Instance matters here; the local is never read.
        Logger unused = UnityLogger.Instance;
        var listener = new Listener();
        Assert.Equal(NetworkError.Success, listener.StartListen("127.0.0.1", port));
        TcpEndPoint serverSide = null;
        C2A_Login atServer = null;
        // The server-side BinaryReceived handler is attached inside Accepted, because that
        // endpoint only exists once a client has been accepted.
        listener.Accepted += (s, e) =>
        {
            serverSide = e.Endpoint;
            serverSide.BinaryReceived += (s2, e2) => { atServer = new C2A_Login(); atServer.Unpack(e2.binary); };
        };
        var client = new TcpEndPoint();
        ConnectedResult connected = ConnectedResult.Failure;
        A2C_EntryWorld atClient = null;
        client.Connected += (s, e) => connected = e.result;
        client.BinaryReceived += (s, e) => { atClient = new A2C_EntryWorld(); atClient.Unpack(e.binary); };
        try
        {
            client.StartConnect("127.0.0.1", port, 3000);
            // Both conditions must hold: the listener has accepted the client, and the client has
            // received a successful Connected result.
            Assert.True(Pump(listener, client, () => serverSide != null && connected == ConnectedResult.Success));

            Assert.Equal(NetworkError.Success, client.SendProtocol(new C2A_Login { pAccount = "acc1", uVersion = 7 }));
            Assert.True(Pump(listener, client, () => atServer != null));
            Assert.Equal("acc1", atServer.pAccount);
            Assert.Equal(7u, atServer.uVersion);

            // The reply carries the test's port so that the ushort field can be compared after it
            // arrives.
            serverSide.SendProtocol(new A2C_EntryWorld { login_id = 99, pIP = "127.0.0.1", wPort = port, server_time = 5 });
            Assert.True(Pump(listener, client, () => atClient != null));
            Assert.Equal(99, atClient.login_id);
            Assert.Equal(port, atClient.wPort);
        }
        finally
        {
            // Closing in finally frees both sockets even when an assert fails.
            client.CloseConnect();
            listener.Close();
        }
    }

    /// <summary>
    /// Calls Think on both sides every 2 ms until done holds or 5 seconds pass, then checks done
    /// once more, so a condition met on the last pass still counts.
    /// </summary>
    static bool Pump(Listener listener, TcpEndPoint client, Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            listener.Think();
            client.Think();
            Thread.Sleep(2);
        }
        return done();
    }

    // A battle is replayed from its seed: the same seed gives the same numbers.
    [Fact]
    public void SeededRandomRepeatsItsSequence()
    {
        // Both generators start from seed 1234, so their 50 draws must match, and each draw from
        // GetRandomInt(100) must lie between 0 and 99.
        var a = new TELRELIN.Random(1234);
        var b = new TELRELIN.Random(1234);
        for (int i = 0; i < 50; i++)
        {
            int x = a.GetRandomInt(100);
            Assert.Equal(x, b.GetRandomInt(100));
            Assert.InRange(x, 0, 99);
        }
        // The zero weight in the middle means both results must also agree on how an empty entry
        // is handled.
        Assert.Equal(a.CumulativeDistribution(new[] { 10, 0, 30 }), b.CumulativeDistribution(new[] { 10, 0, 30 }));
    }
}
