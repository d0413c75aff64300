// Stands in for the game server: raid boss, world boss, PVP, leaderboards and hero expeditions
// (exploration), answered from the player's record with the game's own tables and rules.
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
            // The events running now: the raid boss at its map's point, the world boss at its own.
            public List<DB_ACTIVITY_DATA> Activities = new List<DB_ACTIVITY_DATA>
            {
                new DB_ACTIVITY_DATA { type = (byte)TELRELIN._ActivityType._RAIDBOSS, target = 10101, lStartTime = DateTime.Now.AddDays(-1).Ticks, lEndTime = DateTime.Now.AddDays(7).Ticks },
                new DB_ACTIVITY_DATA { type = (byte)TELRELIN._ActivityType._WORLDBOSS, target = 30001, lStartTime = DateTime.Now.AddDays(-1).Ticks, lEndTime = DateTime.Now.AddDays(7).Ticks },
            };
            // Raid bosses by owner (full health is the monster's at the boss level, set at login): the one this player found, and Alice's.
            public Dictionary<string, DB_RAID_BOSS_DATA> RaidBosses = new Dictionary<string, DB_RAID_BOSS_DATA>
            {
                { "", new DB_RAID_BOSS_DATA { point = 10101, level = 2, expire = DateTime.Now.AddDays(1).Ticks, ap = DateTime.Now.AddHours(-2).Ticks } },
                { "friend0", new DB_RAID_BOSS_DATA { owner = "friend0", owner_name = "Alice", point = 10101, level = 3, expire = DateTime.Now.AddHours(5).Ticks,
                    damage_records = new[] { new DB_DAMAGE_RECORD { invite = "friend0", damage = 200 } } } },
            };
            public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
            public Dictionary<string, long> WorldBossScores = new Dictionary<string, long> { { "friend0", 5200 }, { "friend1", 800 } };
            public long WorldBossAwarded;   // the start of the world boss event whose award was claimed
            // The arena record: ten battles a day; Carla attacked this player's defence team earlier and lost.
            public DB_PVP_DATA Pvp = new DB_PVP_DATA { score = 1000, battle = 10,
                defend = new[] { new DB_PVP_RESULT_DATA { attackID = "inv-carla", result = 1, time = DateTime.Now.AddHours(-3).Ticks } } };
            public Dictionary<string, DB_PVP_DATA> Arena = new Dictionary<string, DB_PVP_DATA>();   // other players' arena records
        }

        partial void RegisterEvents()
        {

            // The main screen asks for the running events; the player's raid bosses come with them.
            On<C2M_GetActivity>(ProtocolID.C2M_GetActivity, (client, req) =>
            {
                DB_RAID_BOSS_DATA own;
                if (player.RaidBosses.TryGetValue("", out own))
                {
                    player.RaidBosses.Remove("");
                    own.owner = player.Account;
                    own.owner_name = player.Name;
                    player.RaidBosses[own.owner] = own;
                }
                foreach (var b in player.RaidBosses.Values.Where(b => b.max_hp == 0)) b.max_hp = b.MonsterData.CalcLevelAttr(b.level).nMaxHP;
                if (player.RaidBosses.TryGetValue(player.Account, out own)) client.SendProtocol(new M2C_RaidBoss { raid_bosses = new[] { own } });
                client.SendProtocol(new M2C_GetActivity { activityData = player.Activities.ToArray() });
            });

            // Friends asked to help with this player's boss join its damage records.
            On<C2M_RequestRaidBossInviting>(ProtocolID.C2M_RequestRaidBossInviting, (client, req) =>
            {
                DB_RAID_BOSS_DATA boss = player.RaidBosses[player.Account];
                var asked = req.inviting.Where(id => player.Friends.Any(f => f.pFriendID == id) && !boss.damage_records.Any(r => r.invite == id));
                boss.damage_records = boss.damage_records.Concat(asked.Select(id => new DB_DAMAGE_RECORD { invite = id })).ToArray();
                client.SendProtocol(new M2C_RequestRaidBossInviting { raid_boss = boss });
            });

            // The bosses of friends that still stand.
            On<C2M_RequestRaidBossInvited>(ProtocolID.C2M_RequestRaidBossInvited, (client, req) =>
            {
                client.SendProtocol(new M2C_RequestRaidBossInvited { raid_bosses = player.RaidBosses.Values
                    .Where(b => player.Friends.Any(f => f.pFriendID == b.owner) && b.IsValid(DateTime.Now)).ToArray() });
            });

            // A sortie against a raid boss: 1 or 3 of the player's raid AP (option 0 or 1), the boss as it stands now.
            On<C2M_CreateRaidBossBattle>(ProtocolID.C2M_CreateRaidBossBattle, (client, req) =>
            {
                DB_RAID_BOSS_DATA boss, own;
                int cost = req.option == 0 ? 1 : 3;
                if (!player.RaidBosses.TryGetValue(req.owner, out boss) || !boss.IsValid(DateTime.Now)) { Note(client, 236); return; }
                if (player.RaidBosses.TryGetValue(player.Account, out own))
                {
                    if (own.GetAP(DateTime.Now) < cost) { Note(client, 239); return; }
                    own.AddAP(DateTime.Now, -cost);
                }
                var param = new DB_RaidBossBattleParam { owner = boss.owner, maxhp = boss.max_hp, hp = boss.GetHP(), option = req.option, level = boss.level };
                Sortie(client, boss.point, req.nTeam, req.pInvite, param.ToString().Replace(',', '#'));
                if (own != null) client.SendProtocol(new M2C_RaidBoss { raid_bosses = new[] { own } });
            });

            // The world boss: this player's score, rank and share among all who fought it.
            On<C2M_UpdateWorldBoss>(ProtocolID.C2M_UpdateWorldBoss, (client, req) =>
            {
                client.SendProtocol(new M2C_UpdateWorldBoss { WorldBoss = WorldBossRanks(false).First(w => w.InviteID == player.Account) });
            });
            On<C2M_GetWorldBossRank>(ProtocolID.C2M_GetWorldBossRank, (client, req) =>
            {
                client.SendProtocol(new M2C_GetWorldBossRank { WorldBosses = WorldBossRanks(req.IsLast).ToArray(), IsLast = req.IsLast });
            });
            // The award: the band of the world boss table that holds this player's rank (or share, for a
            // percent band) as the world boss screen shows it, this event's while it runs, else the last; once per event.
            On<C2M_GetWorldBossAward>(ProtocolID.C2M_GetWorldBossAward, (client, req) =>
            {
                DB_ACTIVITY_DATA boss = player.Activities.First(a => a.type == (byte)TELRELIN._ActivityType._WORLDBOSS);
                bool last = !boss.IsActive(DateTime.Now);
                DB_WORLDBOSS_DATA wb = WorldBossRanks(last).First(w => w.InviteID == player.Account);
                uint rank = last ? wb.LastRank : wb.Rank;
                long share = (last ? wb.LastPercent : wb.Percent) * 1000L;
                _WORLDBOSSDATA_ band = null, row;
                for (int i = 0; rank > 0 && band == null && (row = _GAMEDATA_<uint, _WORLDBOSSDATA_>.GetByIndex(i)) != null; i++)
                    if (row.RankUp != 0 && row.RankDown != 0 ? row.RankUp <= rank && rank <= row.RankDown : row.PercentUP <= share && share <= row.PercentDown) band = row;
                if (band == null) { Note(client, 382); return; }
                if (player.WorldBossAwarded == boss.lStartTime) { Note(client, 383); return; }
                player.WorldBossAwarded = boss.lStartTime;
                wb.Awards = new[] { band.id };
                player.Reputation += band.Reputation;
                player.Money += band.Money;
                player.FreePoints += band.Point;
                player.Energy += band.AP * 600f;
                AddExp(band.Exp);
                var heroes = band.Hero.Select(NewHero).ToArray();
                for (int i = 0; i < heroes.Length; i++) AtLevel(heroes[i], band.HeroLevel[i]);
                client.SendProtocol(new M2C_GetWorldBossAward { WorldBoss = wb, Reputation = band.Reputation, Money = band.Money, FreePoint = band.Point, AP = band.AP, Exp = band.Exp,
                    Item = band.Item.Select(NewItem).ToArray(), Hero = heroes });
            });

            // The arena: this player's record, the opponents on offer, and the ranking.
            On<C2M_PVP>(ProtocolID.C2M_PVP, (client, req) => client.SendProtocol(new M2C_PVP { pvp = Pvp() }));
            On<C2M_RefreshPVPBattle>(ProtocolID.C2M_RefreshPVPBattle, (client, req) =>
            {
                if (!Pay(client, _PRICEDATA_.GetRefreshBattlePrice())) return;
                Pvp().battle = 10;
                client.SendProtocol(new M2C_RefreshPVPBattle { pvp = Pvp(), point = ShopPoints() });
            });
            // New opponents (type 0): free once the last offer has run out, else at the refresh price; type 1 shows who attacked.
            On<C2M_RefreshPVPEnemy>(ProtocolID.C2M_RefreshPVPEnemy, (client, req) =>
            {
                DB_PVP_DATA pvp = Pvp();
                if (req.type == 0)
                {
                    if (pvp.refreshEnemy > DateTime.Now.Ticks && !Pay(client, _PRICEDATA_.GetRefreshEnemyPrice())) return;
                    pvp.enemy = Opponents().Select(o => o.pFriendID).OrderBy(x => dice.Next()).Take(3).ToArray();
                    pvp.attack = new string[0];
                    pvp.refreshEnemy = DateTime.Now.AddMinutes(30).Ticks;
                    client.SendProtocol(ShopPoints());
                }
                client.SendProtocol(new M2C_RefreshPVPEnemy { type = req.type, pvp = pvp });
            });
            On<C2M_GetPVPEnemyData>(ProtocolID.C2M_GetPVPEnemyData, (client, req) =>
            {
                DB_PVP_DATA pvp = Pvp();
                var ids = req.type == 0 ? pvp.enemy : pvp.defend.Select(d => d.attackID).Distinct().ToArray();
                var rivals = Opponents().Where(o => ids.Contains(o.pFriendID)).ToList();
                client.SendProtocol(new M2C_GetPVPEnemyData { type = req.type, enemyList = rivals.Select(ArenaOf).ToArray(), enemyHeroList = rivals.Select(o => o.Leader).ToArray() });
            });
            On<C2M_GetPVPRank>(ProtocolID.C2M_GetPVPRank, (client, req) =>
            {
                var all = Opponents().Select(o => new { pvp = ArenaOf(o), hero = o.Leader }).ToList();
                DB_HERO_DATA defender = player.Heroes.Find(h => h.uniqID == player.Team[M2C_Team.IndexOf(7, 1)]);   // the defence team's leader
                all.Add(new { pvp = Pvp(), hero = defender ?? player.Heroes[0] });
                all = all.OrderByDescending(x => x.pvp.score).ToList();
                for (int i = 0; i < all.Count; i++) all[i].pvp.rank = (uint)i + 1;
                client.SendProtocol(new M2C_GetPVPRank { rankList = all.Select(x => x.pvp).ToArray(), heroList = all.Select(x => x.hero).ToArray() });
            });
            // An attack on an offered opponent with the PVP attack team (team 6), one of the day's battles.
            On<C2M_CreatePVPBattle>(ProtocolID.C2M_CreatePVPBattle, (client, req) =>
            {
                DB_PVP_DATA pvp = Pvp();
                M2C_DB_FRIEND_DATA rival = Opponents().FirstOrDefault(o => o.pFriendID == req.enemyID);
                if (rival == null || pvp.battle == 0) { Note(client, 861); return; }
                pvp.battle--;
                pvp.attack = pvp.attack.Concat(new[] { rival.pFriendID }).ToArray();
                var param = new DB_PVP_BATTLE_PARAM { type = req.type, self = pvp, enemy = ArenaOf(rival), enemyHeros = new[] { rival.Leader } };
                Sortie(client, ArenaPoint, 6, string.Empty, param.ToString().Replace(',', '#'));
            });

            // A finished raid boss, world boss or arena fight counts for that event before the stage rules run.
            Action<TcpEndPoint, byte[]> stage;
            if (handlers.TryGetValue(ProtocolID.C2M_BattleResult, out stage))
                handlers[ProtocolID.C2M_BattleResult] = (client, data) =>
                {
                    var req = new C2M_BattleResult();
                    req.Unpack(data);
                    if (player.Battle != null) EventResult(client, player.Battle, req.orders);
                    stage(client, data);
                };

            // An expedition: a map of the chosen kind (its class-type column), lasting the hours that the
            // kind's price row gives for the level (Point, Money, Reputation = simple, common, hard).
            On<C2M_HeroExplore>(ProtocolID.C2M_HeroExplore, (client, req) =>
            {
                DB_HERO_DATA hero = player.Heroes.First(h => h.uniqID == req.HeroID);
                int[] kinds = _EXPLOREDATA_.g_ClassType.nProbs;
                var maps = Enumerable.Range(0, kinds.Length).Where(i => kinds[i] == req.ExploreTimeID).ToList();
                if (maps.Count == 0) maps = Enumerable.Range(0, kinds.Length).ToList();
                _PRICEDATA_ hours = _GAMEDATA_<uint, _PRICEDATA_>.GetData(req.ExploreTimeID);
                int h = req.ExploreLevel == 0 ? hours.Point : req.ExploreLevel == 1 ? hours.Money : hours.Reputation;
                hero.Explore = new DB_EXPLORE_DATA { ExploreID = (uint)maps[(int)Math.Min(req.ExploreLevel, (uint)maps.Count - 1)] + 1, EndTime = DateTime.Now.AddHours(h).Ticks };
                client.SendProtocol(new M2C_HeroExplore { Hero = hero });
            });

            // The hero comes back: early at the game's recall price in points, then the map's rewards.
            On<C2M_GetExploreResult>(ProtocolID.C2M_GetExploreResult, (client, req) =>
            {
                var p = player;
                DB_HERO_DATA hero = p.Heroes.First(h => h.uniqID == req.HeroID);
                if (req.CallBackCost != 0)
                {
                    var wallet = new TELRELIN.Data.PlayerParams();
                    wallet.SetPoints(p.Points);
                    wallet.SetFreePoints(p.FreePoints);
                    int cost = _PRICEDATA_.GetCallBackHeroPrice(hero.Explore.EndTime);
                    if (!wallet.PointIsEnough(cost))
                    {
                        client.SendProtocol(new M2C_Note { uNoteID = NoPointsNote, Params = new string[0] });
                        return;
                    }
                    wallet.DecPoints(cost);
                    p.Points = wallet.GetPoint();
                    p.FreePoints = wallet.GetFreePoint();
                }
                int map = (int)hero.Explore.ExploreID - 1;
                var reply = new M2C_GetExploreResult { ExplorerResultID = hero.Explore.ExploreID };
                hero.exp += _EXPLOREDATA_.g_RewardExp.nProbs[map];
                if (hero.HeroData != null) hero.level = Math.Max(hero.level, _EXPDATA_.g_HeroExp.FindLevel(hero.exp, hero.HeroData.Rank));
                p.Money += _EXPLOREDATA_.g_RewardMoney.nProbs[map];
                p.Reputation += _EXPLOREDATA_.g_RewardReputation.nProbs[map];
                if (_EXPLOREDATA_.g_RewardHero.nProbs[map] > 0)
                {
                    DB_HERO_DATA won = NewHero((uint)_EXPLOREDATA_.g_RewardHero.nProbs[map]);
                    reply.NewHeros = new[] { won };
                }
                if (_EXPLOREDATA_.g_RewardItem.nProbs[map] > 0)
                    reply.NewItems = new[] { NewItem((uint)_EXPLOREDATA_.g_RewardItem.nProbs[map]) };
                hero.Explore = new DB_EXPLORE_DATA();
                reply.Hero = hero;
                reply.Money = p.Money;
                reply.Reputation = p.Reputation;
                reply.Points = ShopPoints();
                client.SendProtocol(reply);
            });

            // The level leaderboard: this player and the friends, highest level first.
            On<C2M_GetRank>(ProtocolID.C2M_GetRank, (client, req) =>
            {
                var rows = new List<DB_RANK_DATA> { new DB_RANK_DATA { invite_id = player.Account, name = player.Name, level = player.Level, hero = player.Heroes[0] } };
                rows.AddRange(player.Friends.Select(f => new DB_RANK_DATA { invite_id = f.pFriendID, name = f.pFriendName, level = f.cLevel, hero = f.Leader }));
                rows = rows.OrderByDescending(r => r.level).ToList();
                for (int i = 0; i < rows.Count; i++) { rows[i].rank = (uint)i + 1; rows[i].value = rows[i].level; rows[i].rankType = req.rankType.ToString(); }
                client.SendProtocol(new M2C_GetRank { rankType = req.rankType, timeType = req.timeType, rankList = rows.ToArray() });
            });
        }

        const uint RaidGroup = 10101, ArenaPoint = 20001;   // the point groups BattleAI.CreateBattle fights as raid and PVP

        // The fight of a stage or an event (with its parameter): the team, the helper's leader, the seed.
        void Sortie(TcpEndPoint client, uint point, int team, string mate, string param)
        {
            var heros = Enumerable.Range(1, 4).Select(pos => player.Team[M2C_Team.IndexOf(team, pos)])
                .Select(id => player.Heroes.Find(h => h.uniqID == id)).Where(h => h != null).ToList();
            var friend = player.Friends.Concat(player.Strangers).FirstOrDefault(f => f.pFriendID == mate);
            if (friend != null)
            {
                var leader = Copy(friend.Leader); leader.SetFriendLeader(); heros.Add(leader);
                friend.ColdTime = DateTime.Now.AddHours(1.0).Ticks;   // the helper's hour of rest, as the client sets it
            }
            player.Battle = new M2C_CreateBattle { point = point, seed = dice.Next(1, int.MaxValue), FriendID = mate, heros = heros.ToArray(), param = param,
                rate_exp = 100, rate_money = 100, rate_drop = 100, Items = player.Items.Where(i => heros.Any(h => h.equip1 == i.UniqID || h.equip2 == i.UniqID)).ToArray() };
            client.SendProtocol(player.Battle);
        }

        void EventResult(TcpEndPoint client, M2C_CreateBattle battle, short[] orders)
        {
            _POINTDATA_ point = _GAMEDATA_<uint, _POINTDATA_>.GetData(battle.point);
            bool worldBoss = player.Activities.Any(a => a.type == (byte)TELRELIN._ActivityType._WORLDBOSS && a.target == battle.point);
            if (point == null || (point.Group != RaidGroup && point.Group != ArenaPoint && !worldBoss)) return;
            BattleAI ai = Replay(point, battle, orders);
            if (ai is RaidBossBattle)
            {
                // The damage dealt joins the boss's records under this player.
                var param = ((RaidBossBattle)ai).GetRaidBossParam();
                DB_RAID_BOSS_DATA boss = player.RaidBosses[param.owner];
                boss.damage_records = boss.damage_records.Concat(new[] { new DB_DAMAGE_RECORD { invite = player.Account, damage = ((RaidBossBattle)ai).GetBossDamage() } }).ToArray();
                client.SendProtocol(new M2C_RaidBoss { raid_bosses = new[] { boss } });
            }
            else if (ai is PVPBattle)
            {
                // The winner takes 10 points of arena score from the loser.
                DB_PVP_DATA me = Pvp(), rival = ((PVPBattle)ai).GetPVPBattleParam().enemy;
                rival = player.Arena[rival.invite_id];
                bool won = ai.GetWinner() == BattleAI.Winner.HERO;
                me.total++;
                if (won) { me.win++; me.score += 10; rival.score = Math.Max(rival.score, 10) - 10; }
                else { me.lose++; rival.score += 10; me.score = Math.Max(me.score, 10) - 10; }
            }
            else
            {
                // The world boss score is the damage dealt to the monsters; each fight is one of the day's tries.
                var wb = player.WorldBoss;
                if (new DateTime(wb.UpdateTime).Date != DateTime.Now.Date) wb.Times = 0;
                for (int i = battle.heros.Length; i < battle.heros.Length + 3; i++)
                {
                    BattleAI.HPResult hp = ai.GetCurrentHPResult(i);
                    if (hp != null) wb.Score += hp.max - hp.now;
                }
                wb.Times++;
                wb.UpdateTime = DateTime.Now.Ticks;
            }
        }

        // Everyone who fought the world boss (this player and friends), ranked by score, with the share of the field.
        List<DB_WORLDBOSS_DATA> WorldBossRanks(bool last)
        {
            var wb = player.WorldBoss;
            wb.InviteID = player.Account; wb.Name = player.Name; wb.Level = player.Level; wb.Leader = player.Heroes[0];
            var all = new List<DB_WORLDBOSS_DATA> { wb };
            all.AddRange(player.Friends.Where(f => player.WorldBossScores.ContainsKey(f.pFriendID)).Select(f => new DB_WORLDBOSS_DATA
                { InviteID = f.pFriendID, Name = f.pFriendName, Level = f.cLevel, Leader = f.Leader, Score = player.WorldBossScores[f.pFriendID], LastScore = player.WorldBossScores[f.pFriendID] }));
            Func<DB_WORLDBOSS_DATA, long> score = w => last ? w.LastScore : w.Score;
            all = all.OrderByDescending(score).ToList();
            var fought = all.Where(w => score(w) > 0).ToList();
            foreach (var w in fought)
            {
                uint rank = (uint)fought.Count(x => score(x) > score(w)) + 1;
                int percent = (int)(rank * 100 / fought.Count);
                if (last) { w.LastRank = rank; w.LastPercent = percent; } else { w.Rank = rank; w.Percent = percent; }
            }
            return all;
        }

        // The arena opponents: friends and the other players of the server.
        IEnumerable<M2C_DB_FRIEND_DATA> Opponents()
        {
            return player.Friends.Concat(player.Others.Where(o => !player.Friends.Any(f => f.pFriendID == o.pFriendID)));
        }

        DB_PVP_DATA Pvp()
        {
            var pvp = player.Pvp;
            pvp.invite_id = player.Account; pvp.name = player.Name; pvp.level = player.Level;
            return pvp;
        }

        // Another player's arena record (last seen at their login), made on first sight.
        DB_PVP_DATA ArenaOf(M2C_DB_FRIEND_DATA o)
        {
            DB_PVP_DATA pvp;
            if (!player.Arena.TryGetValue(o.pFriendID, out pvp))
                player.Arena[o.pFriendID] = pvp = new DB_PVP_DATA { invite_id = o.pFriendID, name = o.pFriendName, level = o.cLevel, score = 900u + 40u * o.cLevel, refreshEnemy = o.lLoginTime };
            return pvp;
        }

        void Note(TcpEndPoint client, uint id)
        {
            client.SendProtocol(new M2C_Note { uNoteID = id, Params = new string[0] });
        }

        // The note shown when the points do not cover a price.
        const uint NoPointsNote = 206;
    }
}
