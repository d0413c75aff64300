// Stands in for the game server: quest and battle requests (helpers, team, sortie, result). The
// fight is replayed with the game's own BattleAI from the seed it sent and the client's orders.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        partial class PlayerRecord
        {
            public long[] Team = new long[] { 100, 101, 102 }.Concat(new long[29]).ToArray();
            public long Leader = 100;   // the leader the last team request named
            public SortedList<uint, DB_POINT_RECORD> PointRecords = new SortedList<uint, DB_POINT_RECORD>();
            public List<M2C_DB_FRIEND_DATA> Strangers = new List<M2C_DB_FRIEND_DATA>();   // non-friends offered at the last helper request
            public M2C_CreateBattle Battle;   // the fight in progress, as sent
        }

        readonly Random dice = new Random();

        partial void RegisterBattle()
        {
            On<C2M_Team>(ProtocolID.C2M_Team, (client, req) =>
            {
                player.Team = req.heros;
                if (req.leader != 0) player.Leader = req.leader;   // the PVP teams are sent without one
                MarkTeams(player);
                client.SendProtocol(new M2C_Heros { heros = player.Heroes.ToArray() });
                client.SendProtocol(new M2C_Team { team = player.Team });
            });
            On<C2M_RequestMate>(ProtocolID.C2M_RequestMate, (client, req) =>
            {
                // Friends lend their leader (a friend still without one is given a starter hero).
                foreach (var f in player.Friends.Where(f => f.Leader == null || f.Leader.HeroData == null))
                    f.Leader = new DB_HERO_DATA { uniqID = 900 + player.Friends.IndexOf(f), playerID = f.pFriendID, heroID = 2, level = f.cLevel };
                // Other players who are not friends are offered too, as strangers.
                player.Strangers = player.Others.Where(o => !player.Friends.Any(f => f.pFriendID == o.pFriendID)).ToList();
                var s = player.Strangers;
                client.SendProtocol(new M2C_RequestMate { Friends = player.Friends.ToArray(), HeroData = s.Select(x => x.Leader).ToArray(),
                    cType = s.Select(x => x.Type).ToArray(), pName = s.Select(x => x.pFriendName).ToArray(), pInviteID = s.Select(x => x.pFriendID).ToArray(),
                    cLevel = s.Select(x => x.cLevel).ToArray(), lLoginTime = s.Select(x => x.lLoginTime).ToArray() });
            });
            On<C2M_CreateBattle>(ProtocolID.C2M_CreateBattle, (client, req) =>
            {
                _POINTDATA_ point = _GAMEDATA_<uint, _POINTDATA_>.GetData(req.uPoint);
                long energy = (long)player.Energy / 600;
                if (point == null || point.Ap > energy) { client.SendProtocol(new M2C_Note { uNoteID = 205, Params = new[] { _PRICEDATA_.GetEnergyResume().ToString() } }); return; }
                player.Energy -= point.Ap * 600;
                client.SendProtocol(ShopResources());
                Sortie(client, req.uPoint, req.nTeam, req.pInvite, string.Empty);
            });
            On<C2M_BattleResult>(ProtocolID.C2M_BattleResult, (client, req) =>
            {
                M2C_CreateBattle battle = player.Battle;
                player.Battle = null;
                if (battle == null) return;
                _POINTDATA_ point = _GAMEDATA_<uint, _POINTDATA_>.GetData(battle.point);
                BattleAI ai = Replay(point, battle, req.orders);
                if (ai.GetWinner() != BattleAI.Winner.HERO) { client.SendProtocol(new M2C_BattleFinish()); return; }
                var result = new M2C_BattleResult { point = battle.point, money = (int)ai.m_GainMoney, exp = (int)ai.m_GainExp, HeroExp = point.HeroExp };
                player.Money += ai.m_GainMoney;
                AddExp(ai.m_GainExp);
                var drops = new List<long>();
                foreach (BattleAI.DropResult d in ai.m_Drops)
                    drops.Add(d.herodata != null ? NewHero(d.herodata.id).uniqID : -NewItem(d.itemdata.id).UniqID);
                result.drop_heros = drops.ToArray();
                // The drops come before the result that shows them; the raised heroes after it, as the results
                // screen compares them with the heroes it holds to show a level-up.
                client.SendProtocol(new M2C_Heros { heros = player.Heroes.ToArray() });
                client.SendProtocol(new M2C_Items { items = player.Items.ToArray() });
                result.UpdateHeros = battle.heros.Where(h => !h.IsFriendLeader()).Select(h => player.Heroes.Find(x => x.uniqID == h.uniqID)).Where(h => h != null).ToArray();
                foreach (DB_HERO_DATA h in result.UpdateHeros)
                {
                    h.exp += point.HeroExp;
                    h.level = _EXPDATA_.g_HeroExp.FindLevel(h.exp, h.HeroData.Rank);
                }
                DB_POINT_RECORD rec;
                if (!player.PointRecords.TryGetValue(point.id, out rec)) player.PointRecords.Add(point.id, rec = new DB_POINT_RECORD { point = point.id });
                rec.count++;
                rec.update_time = DateTime.Now.Ticks;
                result.point_record = rec;
                // The helper's bounty the results screen shows: 10 for a friend, 5 for a stranger (no helper: none, and a blank friend).
                M2C_DB_FRIEND_DATA mate = player.Friends.Concat(player.Strangers).FirstOrDefault(f => f.pFriendID == battle.FriendID);
                if (mate != null) { result.Friend = mate; player.Reputation += mate.pUserID != string.Empty ? 10 : 5; }
                // With the raid boss event on and no boss of this player standing, a won stage finds one: the event
                // point's boss at the last one's level, for a day, with full raid AP; the results screen shows it.
                DB_ACTIVITY_DATA raid = player.Activities.FirstOrDefault(a => a.type == (byte)TELRELIN._ActivityType._RAIDBOSS && a.IsActive(DateTime.Now));
                DB_RAID_BOSS_DATA own;
                player.RaidBosses.TryGetValue(player.Account, out own);
                if (raid != null && point.Group != ArenaPoint && player.Activities.All(a => a.target != point.id) && (own == null || !own.IsValid(DateTime.Now)))
                {
                    own = new DB_RAID_BOSS_DATA { owner = player.Account, owner_name = player.Name, point = raid.target, level = own != null ? own.level : (byte)1,
                        expire = DateTime.Now.AddDays(1).Ticks, ap = DateTime.Now.AddSeconds(-DB_RAID_BOSS_DATA.MAX_AP * DB_RAID_BOSS_DATA.AP_INTERVAL).Ticks };
                    own.max_hp = own.MonsterData.CalcLevelAttr(own.level).nMaxHP;
                    player.RaidBosses[player.Account] = own;
                    result.RaidBoss = new[] { own };
                }
                result.resources = ShopResources();
                client.SendProtocol(result);
                client.SendProtocol(new M2C_Heros { heros = player.Heroes.ToArray() });
            });
            // A revive is paid at the game's price; its ticket is an order the fight then accepts once.
            On<C2M_BattleReborn>(ProtocolID.C2M_BattleReborn, (client, req) =>
            {
                M2C_CreateBattle battle = player.Battle;
                var reply = new M2C_BattleReborn();
                if (battle != null && Pay(null, _PRICEDATA_.GetReborn()))
                {
                    reply.ticket = (short)(0x8000 + battle.reborn_ticket.Length / 2 + 1);
                    battle.reborn_ticket = battle.reborn_ticket.Concat(new[] { req.order_count, reply.ticket }).ToArray();
                }
                reply.points = ShopPoints();
                client.SendProtocol(reply);
            });
        }

        // Each hero's team bits (DB_HERO_DATA.SetTeamPos) follow the team slots: its position in each team, else 0.
        static void MarkTeams(PlayerRecord p)
        {
            foreach (DB_HERO_DATA h in p.Heroes)
                for (int team = 0; team < p.Team.Length / M2C_Team.POS_NUM; team++)
                    h.SetTeamPos(team, Enumerable.Range(1, M2C_Team.POS_NUM).FirstOrDefault(pos => p.Team[M2C_Team.IndexOf(team, pos)] == h.uniqID));
        }

        // The fight as the client played it: the game's BattleAI on a copy of the sent battle.
        public static BattleAI Replay(_POINTDATA_ point, M2C_CreateBattle battle, short[] orders)
        {
            battle.DefaultPack(true);
            var copy = new M2C_CreateBattle();
            copy.Unpack(battle.Data);
            BattleAI ai = BattleAI.CreateBattle(point, copy);
            ai.LoadOrder(orders);
            return ai;
        }

        static DB_HERO_DATA Copy(DB_HERO_DATA hero)
        {
            hero.DefaultPack(true);
            var copy = new DB_HERO_DATA();
            copy.Unpack(hero.Data);
            return copy;
        }
    }
}
