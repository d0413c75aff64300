// Stands in for the game server's friends, mail and awards: search by invite ID, friend requests,
// friend lock and delete, the mailbox, and award claims, all kept in the player's record.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        partial class PlayerRecord
        {
            // Other players on this server (found by invite ID); Carla has asked to be a friend.
            public List<M2C_DB_FRIEND_DATA> Others = new List<M2C_DB_FRIEND_DATA> { Other("inv-carla", "Carla", 7, 2), Other("inv-dario", "Dario", 3, 3) };
            public List<M2C_DB_CHECKFRIEND_DATA> Requests = new List<M2C_DB_CHECKFRIEND_DATA>
            {
                new M2C_DB_CHECKFRIEND_DATA { UniqID = 1, InviteID = "inv-carla", InviteName = "Carla", InviteLevel = 7, InviteLoginTime = DateTime.Now.AddHours(-2).Ticks, InviteLeader = new DB_HERO_DATA { uniqID = 902, heroID = 2, level = 7 } }
            };
            public List<string> Applied = new List<string>();
            public List<M2C_DB_MAIL_DATA> Mails = new List<M2C_DB_MAIL_DATA>
            {
                new M2C_DB_MAIL_DATA { UniqID = 1, SenderID = "friend0", Sender = "Alice", SenderType = 1, Title = "Welcome", Content = "Glad you joined us!", SendTime = DateTime.Now.Ticks,
                    Leader = new DB_HERO_DATA { uniqID = 800, playerID = "friend0", heroID = 1, level = 4 } },
                new M2C_DB_MAIL_DATA { UniqID = 2, SenderID = "friend1", Sender = "Bruno", SenderType = 1, Title = "Raid tonight?", Content = "Bring your best team.", SendTime = DateTime.Now.AddHours(-1).Ticks,
                    Leader = new DB_HERO_DATA { uniqID = 801, playerID = "friend1", heroID = 2, level = 5 } }
            };
            public List<M2C_DB_MAIL_DATA> Outbox = new List<M2C_DB_MAIL_DATA>();
            public long FriendNumber;
            public List<M2C_DB_AWARD_DATA> Awards = new List<M2C_DB_AWARD_DATA>();
            public DB_AWARD_RECORD Logins = new DB_AWARD_RECORD { AwardType = (byte)TELRELIN._AwardType.AWARD_LOGIN };   // the count behind the "Log in" awards

            static M2C_DB_FRIEND_DATA Other(string id, string name, byte level, uint hero)
            {
                return new M2C_DB_FRIEND_DATA { pFriendID = id, pFriendName = name, cLevel = level, lLoginTime = DateTime.Now.Ticks, Leader = new DB_HERO_DATA { uniqID = 900 + hero, playerID = id, heroID = hero, level = level } };
            }
        }

        partial void RegisterSocial()
        {
            // Each reconnect brings the client what it may not have yet: friends, requests, mail.
            On<C2M_Reconnect>(ProtocolID.C2M_Reconnect, (client, req) =>
            {
                var reply = new M2C_Reconnect { Success = player != null && req.login_id == loginId };
                if (player != null) { reply.new_friends = player.Friends.ToArray(); reply.new_check_friends = player.Requests.ToArray(); reply.new_mails = player.Mails.ToArray(); }
                client.SendProtocol(reply);
            });
            On<C2M_FriendIDSearch>(ProtocolID.C2M_FriendIDSearch, (client, req) =>
            {
                var found = player.Others.FirstOrDefault(o => o.pFriendID == req.pInviteId);
                client.SendProtocol(found == null ? new M2C_FriendIDSearch()
                    : new M2C_FriendIDSearch { invite_id = found.pFriendID, name = found.pFriendName, level = found.cLevel, login_time = found.lLoginTime, Leader = found.Leader });
            });
            On<C2M_AddFriendApply>(ProtocolID.C2M_AddFriendApply, (client, req) =>
            {
                var to = player.Others.FirstOrDefault(o => o.pFriendID == req.invitee_id);
                bool ok = to != null && !player.Applied.Contains(req.invitee_id) && player.Friends.All(f => f.pFriendID != req.invitee_id);
                if (ok) player.Applied.Add(req.invitee_id);
                client.SendProtocol(new M2C_AddFriendApply { IsSucced = ok, pMsg = to == null ? Text(337) : string.Format(Text(ok ? 335u : 336u), to.pFriendName) });
            });
            On<C2M_CheckAdd>(ProtocolID.C2M_CheckAdd, (client, req) =>
            {
                var request = player.Requests.FirstOrDefault(r => r.InviteID == req.FriendID);
                var reply = new M2C_CheckAdd { IsAgree = req.IsAgree, IsAdd = request != null };
                reply.Friend.pFriendID = req.FriendID;
                if (request != null && req.IsAgree && player.Friends.Count >= _EXPDATA_.g_FriendLimit.GetExp(player.Level)) reply.IsAdd = false;
                else if (request != null)
                {
                    player.Requests.Remove(request);
                    if (req.IsAgree)
                    {
                        reply.Friend = new M2C_DB_FRIEND_DATA { lUniqueID = player.Friends.Max(f => (long?)f.lUniqueID).GetValueOrDefault() + 1, pUserID = player.Account, pUserName = player.Name,
                            pFriendID = request.InviteID, pFriendName = request.InviteName, cLevel = request.InviteLevel, lLoginTime = request.InviteLoginTime, Leader = request.InviteLeader };
                        player.Friends.Add(reply.Friend);
                    }
                }
                client.SendProtocol(reply);
            });
            On<C2M_UpdateFriendNumber>(ProtocolID.C2M_UpdateFriendNumber, (client, req) =>
            {
                player.FriendNumber = req.lFriendNumber;
                client.SendProtocol(new M2C_UPdateFriendNumber { lFriendNumber = req.lFriendNumber });
            });
            On<C2M_LockFriend>(ProtocolID.C2M_LockFriend, (client, req) =>
            {
                var friend = player.Friends.FirstOrDefault(f => f.pFriendID == req.FriendID);
                if (friend != null) friend.SetLock(req.IsLock);
                client.SendProtocol(new M2C_LockFriend { FriendID = req.FriendID, IsLock = friend != null && friend.IsLock() });
            });
            On<C2M_DelFriend>(ProtocolID.C2M_DelFriend, (client, req) =>
            {
                // A locked friend stays; the client then hears nothing and its timeout frees it.
                if (player.Friends.RemoveAll(f => f.pFriendID == req.pFriendID && !f.IsLock()) > 0)
                    client.SendProtocol(new M2C_DelFriend { pFriendID = req.pFriendID });
            });
            On<C2M_LockMail>(ProtocolID.C2M_LockMail, (client, req) =>
            {
                var mail = player.Mails.FirstOrDefault(m => m.UniqID == req.UniqID);
                if (mail != null) mail.SetLock(req.IsLock);
                client.SendProtocol(new M2C_LockMail { UniqID = req.UniqID, IsLock = mail != null && mail.IsLock() });
            });
            On<C2M_DelMail>(ProtocolID.C2M_DelMail, (client, req) =>
            {
                if (player.Mails.RemoveAll(m => m.UniqID == req.UniqID && !m.IsLock()) > 0)
                    client.SendProtocol(new M2C_DelMail { UniqID = req.UniqID });
            });
            On<C2M_SendMail>(ProtocolID.C2M_SendMail, (client, req) =>
            {
                bool ok = player.Friends.Any(f => f.pFriendID == req.ReceiverID);
                if (ok) player.Outbox.Add(new M2C_DB_MAIL_DATA { UniqID = player.Outbox.Count + 1, SenderID = player.Account, Sender = player.Name, SenderType = 1,
                    ReceiverID = req.ReceiverID, Receiver = req.Receiver, Title = req.Title, Content = req.Content, SendTime = DateTime.Now.Ticks });
                client.SendProtocol(new M2C_SendMail { IsSuccess = ok, Msg = ok ? string.Empty : Text(337) });
            });
            On<C2M_SaveAward>(ProtocolID.C2M_SaveAward, (client, req) =>
            {
                var items = new List<DB_ITEM_DATA>();
                var heroes = new List<DB_HERO_DATA>();
                var d = req.cType == 0 ? Claim(req.uAwardID, false, items, heroes) : null;
                if (d == null) { client.SendProtocol(new M2C_Note { uNoteID = 719, Params = new string[0] }); return; }
                client.SendProtocol(new M2C_SaveAward { uAwardID = req.uAwardID, cType = req.cType, Money = d.Money, Reputation = d.Reputation, FreePoint = d.Point, AP = d.AP, Exp = d.Exp, Item = items.ToArray(), Hero = heroes.ToArray() });
            });
            On<C2M_FastGet>(ProtocolID.C2M_FastGet, (client, req) =>
            {
                var reply = new M2C_FastGet();
                var items = new List<DB_ITEM_DATA>();
                var heroes = new List<DB_HERO_DATA>();
                var got = new List<uint>();
                foreach (uint id in req.uNormalAward)
                {
                    var d = Claim(id, true, items, heroes);
                    if (d == null) continue;
                    got.Add(id);
                    reply.Money += d.Money; reply.Reputation += d.Reputation; reply.FreePoint += d.Point; reply.AP += d.AP; reply.Exp += d.Exp;
                }
                reply.uNormalAward = got.ToArray();
                reply.Item = items.ToArray();
                reply.Hero = heroes.ToArray();
                client.SendProtocol(reply);
            });
        }

        // Claims one award if the game's own rule (PlayerParams.IsGetAward) allows it for this record:
        // the table row's rewards go into the record, its items and heroes into the lists.
        _AWARDDATA_ Claim(uint id, bool fast, List<DB_ITEM_DATA> items, List<DB_HERO_DATA> heroes)
        {
            var rules = new PlayerParams { m_cLevel = player.Level, m_lExp = player.Exp };
            rules.SetTotalPoints(player.PointsBought);
            foreach (var a in player.Awards) rules.m_Awards.Add(a.uAwardID, a);
            foreach (var r in AwardRecords()) rules.m_AwardRecords.Add(r.AwardType, r);
            var data = _GAMEDATA_<uint, _AWARDDATA_>.GetData(id);
            if (data == null || !rules.IsGetAward(id, fast)) return null;
            player.Awards.RemoveAll(a => a.uAwardID == id);
            player.Awards.Add(new M2C_DB_AWARD_DATA { uAwardID = id, lFinishTime = DateTime.Now.Ticks });
            rules.AddExp(data.Exp);
            player.Level = rules.m_cLevel;
            player.Exp = rules.m_lExp;
            player.Money += data.Money;
            player.Reputation += data.Reputation;
            player.FreePoints += data.Point;
            player.Energy += data.AP * 600f;
            foreach (uint i in data.Item)
                items.Add(NewItem(i));
            foreach (uint h in data.Hero)
                heroes.Add(NewHero(h));
            return data;
        }

        // The award records kept (the login stamp, the login count, VIP), those ever set.
        DB_AWARD_RECORD[] AwardRecords()
        {
            return new[] { player.LoginSign, player.Logins, player.Vip }.Where(r => r.UpdateTime != 0).ToArray();
        }

        // A login counts for the "Log in" awards as the game counts a day's records (PlayerParams.IncAwardCount).
        void CountLogin()
        {
            var rules = new PlayerParams();
            rules.m_AwardRecords.Add(player.Logins.AwardType, player.Logins);
            rules.IncAwardCount(player.Logins.AwardType, true);
        }

        string Text(uint id)
        {
            var s = _GAMEDATA_<uint, _STRINGDATA_>.GetData(id);
            return s == null ? string.Empty : s.pString;
        }
    }
}
