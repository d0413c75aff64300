// Stands in for the game server: one listener on 127.0.0.1 plays both the account server and the
// map server, keeps one player's record in memory and answers the login requests of the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TELRELIN.GameData;
using UnityEngine;
using TELRELIN.Debug.Loggers;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // A reply that carries only its protocol ID (e.g. A2C_NoAccount).
        class BareReply : ProtocolBase
        {
            public BareReply(ProtocolID id) { ID = id; }
            public override void DefaultPack(bool packID)
            {
                var packer = new BinaryPacker();
                if (packID) packer.PackU32((uint)ID);
                Data = packer.GetBuffer();
            }
        }

        // The Listener logs through the game's Logger.
        class LogTarget : ILogTarget
        {
            readonly Action<string> log;
            public LogTarget(Action<string> log) { this.log = log; }
            public void Notice(string msg) { log(msg); }
            public void Warning(string msg) { log("warning: " + msg); }
            public void Error(string msg) { log("error: " + msg); }
        }

        // The one player this server knows about.
        partial class PlayerRecord
        {
            public string Account;
            public string Name;
            public byte Type = 1, Servant = 1, Level = 5;
            public long Exp = 2000, Money = 3000, Reputation = 150, Ticket = 25, Points = 50, FreePoints = 20;
            // Seconds of refill (one point per 600 s, as PlayerParams counts them): 30 points at energyTime, the
            // time of the last change; read, they have gone on refilling since, up to the level's limit.
            float energy = 30 * 600f;
            long energyTime = DateTime.Now.Ticks;
            public float Energy
            {
                get { return Math.Min(energy + (float)TimeSpan.FromTicks(DateTime.Now.Ticks - energyTime).TotalSeconds, _EXPDATA_.g_EnergyLimit.GetExp(Level) * 600f); }
                set { energy = value; energyTime = DateTime.Now.Ticks; }
            }
            public long CreateTime = DateTime.Now.Ticks;
            public List<DB_HERO_DATA> Heroes = new List<DB_HERO_DATA>();
            public List<DB_ITEM_DATA> Items = new List<DB_ITEM_DATA>();
            public List<M2C_DB_FRIEND_DATA> Friends = new List<M2C_DB_FRIEND_DATA>();
        }

        // The requests that the job files (partial class, one per group of screens) answer.
        readonly Dictionary<ProtocolID, Action<TcpEndPoint, byte[]>> handlers = new Dictionary<ProtocolID, Action<TcpEndPoint, byte[]>>();

        public GameServer()
        {
            RegisterHeroes();
            RegisterItems();
            RegisterBattle();
            RegisterSocial();
            RegisterEvents();
            RegisterShop();
            RegisterHub();
        }

        partial void RegisterHeroes();
        partial void RegisterItems();
        partial void RegisterBattle();
        partial void RegisterSocial();
        partial void RegisterEvents();
        partial void RegisterShop();
        partial void RegisterHub();

        // Answers requests of type T with the handler.
        void On<T>(ProtocolID id, Action<TcpEndPoint, T> handler) where T : ProtocolBase, new()
        {
            handlers[id] = (client, data) =>
            {
                var req = new T();
                req.Unpack(data);
                Log(id.ToString());
                handler(client, req);
            };
        }

        readonly Listener listener = new Listener();
        PlayerRecord player;
        readonly string ip = "127.0.0.1";
        ushort port;
        long loginId;

        public Action<string> Log = Console.WriteLine;

        public bool Start(ushort port)
        {
            this.port = port;
            Tables();
            Logger.Instance.Initialize(new LogTarget(s => Log(s)));
            listener.Accepted += (s, e) =>
            {
                TcpEndPoint client = e.Endpoint;
                client.BinaryReceived += (s2, e2) => OnReceived(client, e2.binary);
            };
            if (listener.StartListen(ip, port) != NetworkError.Success) return false;
            Log("game server stand-in listening on " + ip + ":" + port);
            return true;
        }

        public void Think()
        {
            listener.Think();
        }

        public void Stop()
        {
            foreach (TcpEndPoint ep in listener.GetEndPointList()) ep.CloseConnect();
            listener.Close();
        }

        void OnReceived(TcpEndPoint client, byte[] data)
        {
            ProtocolID id = ProtocolBase.UnpackProtocolID(data);
            // A job file's handler answers first; the login requests and the empty defaults below after it.
            Action<TcpEndPoint, byte[]> handler;
            if (handlers.TryGetValue(id, out handler)) { handler(client, data); return; }
            switch (id)
            {
                case ProtocolID.C2A_Login:
                    {
                        var req = new C2A_Login();
                        req.Unpack(data);
                        Log("C2A_Login account=" + req.pAccount);
                        if (req.uVersion != (uint)ProtocolID.Version)
                            client.SendProtocol(new A2C_Note { uNoteID = 208, Params = new string[0] });
                        else if (player == null || req.pAccount != player.Account)
                            client.SendProtocol(new BareReply(ProtocolID.A2C_NoAccount));
                        else
                            client.SendProtocol(EntryWorld());
                        break;
                    }
                case ProtocolID.C2A_NameRepeat:
                    {
                        var req = new C2A_NameRepeat();
                        req.Unpack(data);
                        Log("C2A_NameRepeat name=" + req.pName);
                        var reply = new A2C_NameRepeat();
                        reply.bIsRepeat = player != null && player.Name == req.pName;
                        client.SendProtocol(reply);
                        break;
                    }
                case ProtocolID.C2A_CreateCharacter:
                    {
                        var req = new C2A_CreateCharacter();
                        req.Unpack(data);
                        Log("C2A_CreateCharacter name=" + req.pName);
                        player = NewPlayer(req.pName, req.cType, req.cServant);
                        var reply = new A2C_CreateCharacter();
                        reply.pAccount = player.Account;
                        client.SendProtocol(reply);
                        client.SendProtocol(EntryWorld());
                        break;
                    }
                case ProtocolID.CMD_Disconnect:
                    Log("CMD_Disconnect");
                    break;
                case ProtocolID.C2M_MapLogin:
                    {
                        var req = new C2M_MapLogin();
                        req.Unpack(data);
                        Log("C2M_MapLogin login_id=" + req.login_id);
                        var reply = new M2C_MapLogin();
                        reply.is_succeeded = player != null && req.login_id == loginId;
                        if (reply.is_succeeded) CountLogin();
                        client.SendProtocol(reply);
                        break;
                    }
                case ProtocolID.C2M_Government:
                    {
                        Log("C2M_Government");
                        var reply = new M2C_Government();
                        reply.governmentlist = player != null ? player.Government.ToArray() : new M2C_DB_GOVERNMENT_DATA[0];
                        client.SendProtocol(reply);
                        break;
                    }
                case ProtocolID.C2M_RequestSelfData:
                    Log("C2M_RequestSelfData");
                    if (player == null) break;
                    client.SendProtocol(new M2C_Heros { heros = player.Heroes.ToArray() });
                    client.SendProtocol(new M2C_Items { items = player.Items.ToArray() });
                    client.SendProtocol(new M2C_Team { team = player.Team });
                    client.SendProtocol(SelfData());
                    break;
                case ProtocolID.C2M_PointRecord:
                case ProtocolID.C2M_GetActivity:
                case ProtocolID.C2M_GetAward:
                case ProtocolID.C2M_GetNotifyData:
                case ProtocolID.C2M_AwardRecord:
                    // The main screen asks for these on entry: the stage records, the claimed awards and the award records.
                    Log(id.ToString());
                    client.SendProtocol(id == ProtocolID.C2M_PointRecord ? new M2C_PointRecord { point_records = new List<DB_POINT_RECORD>(player.PointRecords.Values).ToArray() }
                        : id == ProtocolID.C2M_GetActivity ? new M2C_GetActivity()
                        : id == ProtocolID.C2M_GetAward ? new M2C_GetAward { Award = player.Awards.ToArray() }
                        : id == ProtocolID.C2M_GetNotifyData ? new M2C_GetNotifyData()
                        : (ProtocolBase)new M2C_AwardReocrd { AwardRecords = AwardRecords() });
                    break;
                default:
                    Log("unhandled request " + id + " (" + (uint)id + "), no answer");
                    break;
            }
        }

        // The game's tables from Resources/setting, read as the client reads them, once: a game in the
        // same process has read all but drawcard, which only a server reads.
        static void Tables()
        {
            bool all = _GAMEDATA_<uint, _STRINGDATA_>.GetMaxCount() == 0, draw = _DRAWCARDDATA_.g_Hero == null;
            Func<string, XmlTextReader> read = name =>
            {
                string file = Path.Combine(Resources.RootPath, "setting", name + ".xml");
                bool want = name == "drawcard" ? draw : all && name != "set";
                return want && File.Exists(file) ? new XmlTextReader(new StringReader(File.ReadAllText(file))) : null;
            };
            _GAMEDATA_.LoadDataFromXML1(read);
            _GAMEDATA_.LoadDataFromXML2(read);
        }

        A2C_EntryWorld EntryWorld()
        {
            loginId = DateTime.Now.Ticks & 0xFFFFFFFF;
            var reply = new A2C_EntryWorld();
            reply.login_id = loginId;
            reply.pIP = ip;
            reply.wPort = port;
            reply.server_time = DateTime.Now.Ticks;
            return reply;
        }

        M2C_SelfData SelfData()
        {
            var p = player;
            var data = new M2C_SelfData();
            data.login_id = loginId;
            data.lPoints = p.Points;
            data.lFreePoints = p.FreePoints;
            data.lTotalPoints = p.PointsBought;
            data.lTotalFreePoints = p.FreePoints;
            data.pName = p.Name;
            data.uFlag = p.Flag | NewPlayerFlag;
            data.cType = p.Type;
            data.cServant = p.Servant;
            data.ResourcesData = new M2C_Resources { level = p.Level, exp = p.Exp, money = p.Money, reputation = p.Reputation, energy = p.Energy, ticket = p.Ticket };
            data.pMessage = string.Empty;
            data.lCreateTime = p.CreateTime;
            data.pInviteId = p.Account;
            data.lFriendNumber = p.FriendNumber;
            data.HeroLimit = p.HeroLimit;
            data.ItemLimit = p.ItemLimit;
            data.FriendLimitEx = p.FriendLimitEx;
            data.cPointBetTimes = p.PointBetTimes;
            data.lLeader = p.Leader;
            data.FriendList = p.Friends.ToArray();
            data.CheckCFriendList = p.Requests.ToArray();
            data.MailData = p.Mails.ToArray();
            data.WorldBoss = p.WorldBoss;
            data.HeroBook = p.HeroBook.ToArray();
            data.NightFeeling = p.NightFeeling;
            return data;
        }

        PlayerRecord NewPlayer(string name, byte type, byte servant)
        {
            var p = new PlayerRecord();
            p.Account = dice.Next(100000, 1000000).ToString() + dice.Next(100000, 1000000);   // digits, as Settings shows the ID
            p.Name = name;
            p.Type = type == 0 ? (byte)1 : type;
            p.Servant = servant == 0 ? (byte)1 : servant;
            uint[] heroIds = { 1, 2, 3 };
            for (int i = 0; i < heroIds.Length; i++)
            {
                // The hero's table row (its skill) at level 3-5.
                DB_HERO_DATA hero = DB_HERO_DATA.CreateHero(heroIds[i], p.Account);
                hero.uniqID = 100 + i;
                AtLevel(hero, (byte)(3 + i));
                p.Heroes.Add(hero);
            }
            MarkTeams(p);
            uint[] itemIds = { 1, 2 };
            for (int i = 0; i < itemIds.Length; i++)
                p.Items.Add(new DB_ITEM_DATA { UniqID = 200 + i, PlayerID = p.Account, ItemID = itemIds[i], Level = 1 });
            string[] friends = { "Alice", "Bruno" };
            for (int i = 0; i < friends.Length; i++)
                p.Friends.Add(new M2C_DB_FRIEND_DATA { lUniqueID = i + 1, pUserID = p.Account, pFriendID = "friend" + i, pFriendName = friends[i], cLevel = (byte)(4 + i), lLoginTime = DateTime.Now.Ticks,
                    Leader = new DB_HERO_DATA { uniqID = 800 + i, playerID = "friend" + i, heroID = (uint)(1 + i), level = (byte)(4 + i) } });
            foreach (DB_POINT_RECORD r in p.SeedPoints) p.PointRecords.Add(r.point, r);
            return p;
        }

        // A hero at that level, with the exp of the level as FindLevel(exp, rank) reads it.
        static void AtLevel(DB_HERO_DATA hero, byte level)
        {
            hero.level = level;
            hero.exp = _EXPDATA_.g_HeroExp.GetExp(level) * hero.HeroData.Rank;
        }
    }
}
