// Stands in for the game server: the console entry. Port from the first argument, else from the
// _CONNECTION_ row of Resources/setting (the first row whose ip is 127.0.0.1), else 9800.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ushort port = args.Length > 0 ? ushort.Parse(args[0]) : PortFromSettings();
            // The game's Listener shares its port, so a running server is looked for first.
            using (var probe = new TcpClient())
            {
                try { probe.Connect("127.0.0.1", port); } catch (SocketException) { }
                if (probe.Connected)
                {
                    Console.WriteLine("game server stand-in: one is already running on port " + port);
                    return 1;
                }
            }
            // The game's award rules read the day from GData.ServerTime, which a GameMainObject holds; this
            // process has no scene, so an inactive one holds the server's own clock.
            var holder = new GameObject("GameMainObject");
            holder.SetActive(false);
            GData.gameMainObject = holder.AddComponent<GameMainObject>();
            var server = new GameServer();
            if (!server.Start(port))
            {
                Console.WriteLine("game server stand-in: cannot listen on port " + port);
                return 1;
            }
            while (true)
            {
                GData.ServerTime = DateTime.Now;
                server.Think();
                Thread.Sleep(5);
            }
        }

        static ushort PortFromSettings()
        {
            for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
            {
                string file = Path.Combine(dir, "Resources", "setting", "connection.xml");
                if (!File.Exists(file)) continue;
                Match m = Regex.Match(File.ReadAllText(file), "127\\.0\\.0\\.1[^0-9]+?port[^0-9]*([0-9]+)");
                if (m.Success) return ushort.Parse(m.Groups[1].Value);
            }
            return 9800;
        }
    }
}
