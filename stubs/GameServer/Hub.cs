// Stands in for the game server: the hub's requests (news, daily login stamp, continue code, serial codes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        partial class PlayerRecord
        {
            // News: 1 is the marquee, 2-4 switch serial codes, the arena and the point bet on (uPic 2); the rest are dated banners.
            public List<M2C_DB_GOVERNMENT_DATA> Government = new List<M2C_DB_GOVERNMENT_DATA>
            {
                new M2C_DB_GOVERNMENT_DATA { id = 1, content = "Welcome to the ruins! Your daily stamp waits in Settings." },
                new M2C_DB_GOVERNMENT_DATA { id = 2, uPic = 2 },
                new M2C_DB_GOVERNMENT_DATA { id = 3, uPic = 2 },
                new M2C_DB_GOVERNMENT_DATA { id = 4, uPic = 2 },
                News(5, -2, "Maintenance finished", "Thank you for waiting.", ""),
                News(6, -1, "New heroes", "Meet them in the Hero hall.", "HERO"),
            };
            public DB_AWARD_RECORD LoginSign = new DB_AWARD_RECORD { AwardType = (byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN };
            public string ContinuePassword;
            public long ContinueDeadline;
            public Dictionary<string, SerialCode> SerialCodes = new Dictionary<string, SerialCode>
            {
                { "WELCOME", new SerialCode { Money = 500, Point = 5 } },
                { "CAKE", new SerialCode { Item = 3 } },
            };

            static M2C_DB_GOVERNMENT_DATA News(long id, int days, string title, string content, string param)
            {
                return new M2C_DB_GOVERNMENT_DATA { id = id, title = title, content = content, Param = param, BannerFlag = 1, uPic = (uint)id,
                    lStartTime = DateTime.Now.AddDays(days).Ticks, lEndTime = DateTime.Now.AddDays(30).Ticks };
            }
        }

        // What one serial code gives (Item and Hero are table ids).
        class SerialCode { public uint Reputation, Money, Point, AP, EXP, Item, Hero; }

        partial void RegisterHub()
        {
            // One stamp a day; the count starts again each month. The reward is that day's row of the table.
            On<C2M_LoginSign>(ProtocolID.C2M_LoginSign, (client, req) =>
            {
                DateTime now = DateTime.Now, last = new DateTime(player.LoginSign.UpdateTime);
                if (last.Date == now.Date) { client.SendProtocol(new M2C_Note { uNoteID = 727, Params = new string[0] }); return; }
                if (last.Year != now.Year || last.Month != now.Month) player.LoginSign.Count = 0;
                player.LoginSign.Count++;
                player.LoginSign.UpdateTime = now.Ticks;
                var reply = new M2C_LoginSign { record = player.LoginSign };
                // The table holds 30 days a month: a 31st stamp is kept and pays nothing.
                if (player.LoginSign.Count > 30) { client.SendProtocol(reply); return; }
                var row = _GAMEDATA_<uint, _LOGINSIGNDATA_>.GetData((uint)(player.LoginSign.Count + (now.Month % 2 == 1 ? 0 : 30)));
                if (row.uReputation != 0) player.Reputation += reply.reputation = row.uReputation;
                else if (row.uMoney != 0) player.Money += reply.money = row.uMoney;
                else if (row.uPoint != 0) player.FreePoints += reply.freePoint = row.uPoint;
                else if (row.uAP != 0) player.Energy += (reply.ap = row.uAP) * 600f;
                else if (row.uExp != 0) AddExp(reply.exp = row.uExp);
                else if (row.uItem != 0) reply.item = NewItem(row.uItem);
                else if (row.uHero != 0) reply.hero = NewHero(row.uHero);
                client.SendProtocol(reply);
            });
            // The continue code is the account's invite ID with this password, valid for a week.
            On<C2M_ProduceContinueCode>(ProtocolID.C2M_ProduceContinueCode, (client, req) =>
            {
                player.ContinuePassword = req.password;
                player.ContinueDeadline = DateTime.Now.AddDays(7).Ticks;
                client.SendProtocol(new M2C_ProduceContinueCode { deadline = player.ContinueDeadline });
            });
            // On another device's title screen: the code's ID (the invite ID, with or without the commas Settings
            // shows) and password before the deadline give the account, which then logs in with the code.
            On<C2A_InputContinueCode>(ProtocolID.C2A_InputContinueCode, (client, req) =>
            {
                bool holds = ContinueCodeHolds(req.ContinueID);
                if (holds && req.Password == player.ContinuePassword)
                    client.SendProtocol(new A2C_InputContinueCode { Account = player.Account, ContinueID = req.ContinueID });
                else
                    client.SendProtocol(new A2C_Note { uNoteID = holds ? 639u : 637u, Params = new string[0] });
            });
            On<C2A_CheckContinueCode>(ProtocolID.C2A_CheckContinueCode, (client, req) =>
            {
                if (req.Version != (uint)ProtocolID.Version) client.SendProtocol(new A2C_Note { uNoteID = 208, Params = new string[0] });
                else if (ContinueCodeHolds(req.ContinueID) && req.Account == player.Account) client.SendProtocol(EntryWorld());
                else client.SendProtocol(new A2C_Note { uNoteID = 637, Params = new string[0] });
            });
            // A serial code gives its rewards once (Result 1); an unknown or used code gives Result 0.
            On<C2M_GetVItemForCardNo>(ProtocolID.C2M_GetVItemForCardNo, (client, req) =>
            {
                SerialCode code;
                if (!player.SerialCodes.TryGetValue(req.pCardno.ToUpperInvariant(), out code))
                {
                    client.SendProtocol(new M2C_GetVItemForCardNo { Result = 0 });
                    return;
                }
                player.SerialCodes.Remove(req.pCardno.ToUpperInvariant());
                var reply = new M2C_GetVItemForCardNo { Result = 1, Reputation = code.Reputation, Money = code.Money, Point = code.Point, AP = code.AP, EXP = code.EXP };
                player.Reputation += code.Reputation;
                player.Money += code.Money;
                player.FreePoints += code.Point;
                player.Energy += code.AP * 600f;
                AddExp(code.EXP);
                if (code.Item != 0) reply.Item = NewItem(code.Item);
                if (code.Hero != 0) reply.Hero = NewHero(code.Hero);
                client.SendProtocol(reply);
            });
        }

        bool ContinueCodeHolds(string id)
        {
            return player != null && player.ContinuePassword != null && id.Replace(",", "") == player.Account && DateTime.Now.Ticks <= player.ContinueDeadline;
        }

        void AddExp(long exp)
        {
            player.Exp = Math.Min(player.Exp + exp, _EXPDATA_.g_PlayerExp.GetMaxExp());
            player.Level = _EXPDATA_.g_PlayerExp.FindLevel(player.Exp);
        }

        DB_ITEM_DATA NewItem(uint itemId)
        {
            var item = new DB_ITEM_DATA { UniqID = player.Items.Select(x => x.UniqID).DefaultIfEmpty(200).Max() + 1, PlayerID = player.Account, ItemID = itemId, Level = 1 };
            player.Items.Add(item);
            return item;
        }

        DB_HERO_DATA NewHero(uint heroId)
        {
            var hero = DB_HERO_DATA.CreateHero(heroId, player.Account);
            hero.uniqID = player.Heroes.Select(x => x.uniqID).DefaultIfEmpty(100).Max() + 1;
            player.Heroes.Add(hero);
            return hero;
        }
    }
}
