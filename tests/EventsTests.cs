using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

// Raid boss, world boss, PVP, leaderboards and hero expeditions, as a user runs them from the main screen.
public class EventsTests
{
    // Town > expedition hall > hero expedition, easy: a hero outside the team is sent, then recalled early for points.
    [Fact]
    public void HeroExpeditionSendsAndRecallsAHero()
    {
        using (var game = Game.AtMainScreen())
        {
            DB_HERO_DATA spare = HeroesTests.SpareHero(game);
            game.Tap("Town");
            game.Tap("ExploreWnd");
            game.Tap("HeroExplore");
            Assert.True(game.Until(() => game.Label("SimpleTime") == "1H"), game.Screen);
            game.Tap("Simple");
            game.Tap("Hero(Clone)#4");   // the newest card, below the team's (the list's clip keeps them all enabled)
            Assert.Equal("Send " + spare.HeroData.pName + " on an expedition?", game.Label("m_ContentLabel"));
            game.Click("Yes");
            Assert.True(game.Until(() => game.Label("CallBackCost") == "Recall now: 10 points"), game.Screen);
            game.Tap("CallBack");
            // The first map's rewards (explore.xml): 100 exp, 300 money, 20 reputation; 10 of 70 points spent.
            Assert.True(game.Until(() => game.Label("m_Labels1") == "( + 100 )"), game.Screen);
            Assert.Equal("3300", game.Label("m_MainCystal"));
            Assert.Equal("60", game.Label("m_MainPoint"));
        }
    }

    // Town > ranking > level ranking: this player and the friends, highest level first.
    [Fact]
    public void LevelRankingListsPlayersByLevel()
    {
        using (var game = Game.AtMainScreen("Ko"))
        {
            game.Tap("Town");
            game.Tap("RankWnd");
            game.Tap("Level ranking");
            Assert.True(game.Until(() => game.Label("m_TimeTypeLabel") == "Today"), game.Screen);
            Assert.Contains("m_PlayerName: Ko\n  m_PlayerLevel: 5\n  m_Value1Title: Rank\n  m_Value1: 1", game.Screen.Replace("\r", ""));
            Assert.Contains("m_PlayerName: Alice\n  m_PlayerLevel: 4\n  m_Value1Title: Rank\n  m_Value1: 3", game.Screen.Replace("\r", ""));
        }
    }

    // The early-recall price (price row 510: 5 points per started 30 minutes left), nothing once time is up.
    [Fact]
    public void RecallPriceCountsStartedHalfHoursLeft()
    {
        using (new Game())
        {
            Assert.Equal(10, _PRICEDATA_.GetCallBackHeroPrice(DateTime.Now.AddMinutes(45).Ticks));
            Assert.Equal(5, _PRICEDATA_.GetCallBackHeroPrice(DateTime.Now.AddMinutes(29).Ticks));
            Assert.Equal(0, _PRICEDATA_.GetCallBackHeroPrice(DateTime.Now.AddMinutes(-5).Ticks));
        }
    }

    // Ruins > raid boss: the boss this player found; friends are asked to help (the one ticked is asked, though
    // a new sort order moved its row, and stays ticked), and Alice's boss is listed.
    [Fact]
    public void RaidBossInvitesFriendsAndListsTheirBosses()
    {
        using (var game = Game.AtMainScreen("Ko"))
        {
            game.Frames(60);   // the events arrive just after login
            game.Tap("Vestiges");
            game.Tap("m_ButtonRaidBoss");
            Assert.True(game.Until(() => game.Label("m_DetailOwner") == "Ko"), game.Screen);
            Assert.Equal("605/605", game.Label("m_DetailHP"));
            game.Tap("m_Inviting");
            game.Tap("Order");
            game.Tap("m_LVSprite");   // by leader level, highest first: Bruno (5), then Alice (4)
            Assert.Equal("Bruno", game.Label("m_FriendName"));
            game.Tap("Touch");
            game.Tap("Order");
            game.Tap("m_LVSprite");   // the same key again: lowest first, so Alice takes the top row
            Assert.True(game.Until(() => game.Label("m_FriendName") == "Alice"), game.Screen);
            game.Click("Inviting");
            Assert.True(game.Until(() => Program.FindActive("OK") != null), game.Screen);
            Assert.Equal("Asked 1/2", game.Label("m_FriendNumber"));
            object record = game.Record;
            lock (game.Server)
                Assert.Equal("friend1", Assert.Single(((Dictionary<string, DB_RAID_BOSS_DATA>)record.GetType().GetField("RaidBosses").GetValue(record))[GData.PlayerParams.m_pInviteId].damage_records).invite);
            game.Click("OK");
            game.Tap("Back");
            game.Tap("m_Inviting");
            game.Tap("Touch#2");   // Bruno's row, asked: its tick stays
            Assert.Equal("Asked 1/2", game.Label("m_FriendNumber"));
            game.Tap("Back");
            game.Tap("m_Invited");
            Assert.True(game.Until(() => game.Label("m_HP") == "HP:410/610"), game.Screen);
            Assert.Equal("1/2", game.Label("m_FriendNumber"));
        }
    }

    // Ruins open while the raid boss event ends: its button, still shown, does nothing, and the tabs still work.
    [Fact]
    public void RaidBossButtonAfterTheEventEndedKeepsTheTabsWorking()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Frames(60);   // the events arrive just after login
            game.Tap("Vestiges");
            Assert.True(game.Until(() => !Program.Busy() && !MainScreenControll.g_Lock), game.Screen);
            GData.PlayerParams.GetRaidBossActivity().lEndTime = GData.ServerTime.Ticks;
            game.Tap("m_ButtonRaidBoss");
            game.Tap("Town");
            Assert.True(game.Until(() => Program.FindActive("ExploreWnd") != null), game.Screen);
        }
    }

    // Raid boss > enter for 3 AP > a helper > sortie: a 50-turn raid; after it the raid AP is spent, so entering is refused.
    [Fact]
    public void RaidBossSortieSpendsRaidAp()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Frames(60);   // the events arrive just after login
            game.Tap("Vestiges");
            game.Tap("m_ButtonRaidBoss");
            game.Tap("m_EnterBtn");
            Assert.Equal("1 AP: 20 turns", game.Label("m_Label"));
            game.Click("Three");
            game.Tap("Mate(Clone)");
            game.Tap("Sortie");
            Assert.True(game.Until(() => game.Label("m_RaidBossRoundText") == "1/50"), game.Screen);
            Quit(game);
            game.Tap("m_EnterBtn");
            game.Click("One");
            Assert.True(game.Until(() => game.Label("m_ContentLabel") == "Not enough raid AP."), game.Screen);
        }
    }

    // The HP the monsters have lost so far in the battle on screen.
    static long Damage()
    {
        BattleWnd wnd = BattleWnd.g_Instance;
        return Enumerable.Range(wnd.m_CreateBattle.heros.Length, 3).Select(wnd.m_BattleAI.GetCurrentHPResult).Where(r => r != null).Sum(r => r.max - r.now);
    }

    // Leaves a battle from its menu (the fight is reported as it stands).
    static void Quit(Game game)
    {
        game.Tap("Menu");
        game.Click("Quit");
        Assert.True(game.Until(() => BattleWnd.g_Instance == null && !MainScreenControll.g_Lock), game.Screen);
    }

    // Ruins > events > world boss: tries left, the ranking of all who fought it, then an attack uses a try.
    [Fact]
    public void WorldBossShowsTriesAndRanking()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Vestiges");
            game.Tap("Active");
            game.Tap("VestigesActive(Clone)");
            Assert.True(game.Until(() => game.Label("m_Times") == "Tries left today: 20/20"), game.Screen);
            game.Tap("GoRank");
            Assert.True(game.Until(() => game.Label("m_WBName") == "Alice"), game.Screen);
            Assert.Equal("NO.1", game.Label("m_WBRank"));
            game.Tap("Back");
            game.Tap("GoAttack");
            game.Tap("Mate(Clone)");
            game.Tap("Sortie");
            Quit(game);
            game.Tap("Reload");
            Assert.True(game.Until(() => game.Label("m_Times") == "Tries left today: 19/20"), game.Screen);
        }
    }

    // Ruins > events > world boss: one rune on the boss ranks this player third of three; then Ruins >
    // quest > Greenfield > Chapter 1 > world boss award lists the table's bands, and a claim pays the band
    // of ranks 1-10 (worldboss.xml) once in the event.
    [Fact]
    public void WorldBossAwardPaysTheRankBandOnce()
    {
        using (var game = Game.AtMainScreen())
        {
            foreach (string name in new[] { "Vestiges", "Active", "VestigesActive(Clone)", "GoAttack", "Mate(Clone)", "Sortie" }) game.Tap(name);
            // Runes onto heroes until a move has hurt the boss (a rune a hero cannot use deals nothing).
            Assert.True(game.Until(() => BattleWnd.g_Instance != null), game.Screen);
            BattleWnd wnd = BattleWnd.g_Instance;
            for (int move = 0; move < 20 && Damage() == 0; move++)
            {
                Assert.True(game.Until(() => BattleTests.Idle(wnd) && wnd.m_BattleAI.CanEliminate()), game.Screen);
                int orders = wnd.m_BattleAI.Orders.Length;
                UICamera.Drag(game.Find("Rune0"), game.Find("m_HeroHead" + move % 3));
                game.Until(() => wnd.m_BattleAI.Orders.Length > orders && BattleTests.Idle(wnd), 300);
            }
            Quit(game);
            foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)", "m_ButtonWorldBossAward" }) game.Tap(name);
            Assert.True(game.Until(() => game.Screen.Contains("m_AwardName: Rank 11 - 100")), game.Screen);
            Assert.Equal("Rank 1 - 10", game.Label("m_AwardName"));
            long money = GData.PlayerParams.m_lMoney, reputation = GData.PlayerParams.GetReputation();
            game.Click("Get");
            Assert.True(game.Until(() => GData.PlayerParams.m_lMoney == money + 5000), game.Screen);
            Assert.Equal(reputation + 500, GData.PlayerParams.GetReputation());
            Assert.Contains("5000", game.Label("m_AwardContent"));
            Assert.Equal((money + 5000).ToString(), game.Label("m_MainCystal"));
            game.Click("OK");
            game.Click("Get");
            Assert.True(game.Until(() => game.Label("m_ContentLabel") == "This world boss award has already been received."), game.Screen);
            Assert.Equal(money + 5000, GData.PlayerParams.m_lMoney);
        }
    }

    // Ruins > arena: attack and defence teams set in the party editor (their heroes marked in those
    // teams), an attack on an offered opponent won without a helper, then the ranking by arena score.
    [Fact]
    public void ArenaFightIsCountedAndRanked()
    {
        using (var game = Game.AtMainScreen("Ko"))
        {
            game.Frames(60);
            game.Seed(1);
            game.Tap("Vestiges");
            game.Tap("m_PVPButton");
            Assert.True(game.Until(() => game.Label("m_BattleCount") == "10/10"), game.Screen);
            game.Tap("Edit");
            foreach (string name in new[] { "Hero(Clone)", "m_HeroBG0", "m_RightPageBtn", "Hero(Clone)", "m_HeroBG0", "Back" }) game.Tap(name);
            long attacker = GData.PlayerParams.m_Team[M2C_Team.IndexOf(6, 1)];
            Assert.True(game.Until(() => GData.PlayerParams.m_Heros[attacker].GetTeamPos(6) == 1), game.Screen);
            foreach (string name in new[] { "Fight", "PlayerData(Clone)", "Submit" }) game.Tap(name);
            Assert.True(game.Until(() => BattleWnd.g_Instance != null), game.Screen);
            BattleTests.Win(game, BattleWnd.g_Instance);
            game.Click("m_FinishCollider");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is CalculationWnd), game.Screen);
            Assert.Equal("Arena", game.Label("m_PointName"));
            game.Restart();
            game.Click("Touch");
            game.Tap("Vestiges");
            game.Tap("m_PVPButton");
            Assert.True(game.Until(() => game.Label("m_BattleCount") == "9/10"), game.Screen);
            Assert.Equal(1u, GData.PlayerParams.m_PVP.win);
            game.Tap("Rank");
            Assert.True(game.Until(() => game.Screen.Contains("m_PlayerName: Ko")), game.Screen);
            Assert.Contains("m_PlayerName: Ko\n  m_PlayerLevel: 5\n  m_Value1Title: Score\n  m_Value1: 1010", game.Screen.Replace("\r", ""));
        }
    }

    // Raid AP: one per 30 minutes up to 3; a spend when full restarts the clock from 2.
    [Fact]
    public void RaidApRefillsAndSpends()
    {
        DateTime now = DateTime.Now;
        var boss = new DB_RAID_BOSS_DATA { ap = now.AddSeconds(-4000).Ticks };
        Assert.Equal(2, boss.GetAP(now));
        Assert.Equal(1400, boss.GetAPRemain(now));
        var full = new DB_RAID_BOSS_DATA { ap = now.AddHours(-5).Ticks };
        full.AddAP(now, -1);
        Assert.Equal(2, full.GetAP(now));
        full.AddAP(now, -3);
        Assert.True(full.GetAP(now) < 1);
    }

    // The world boss allows the day's tries of price row 400 (20), counted only on the day they were made.
    [Fact]
    public void WorldBossTriesAreLimitedPerDay()
    {
        using (new Game())
        {
            var wb = new DB_WORLDBOSS_DATA { Times = 20, UpdateTime = DateTime.Now.Ticks };
            Assert.True(wb.IsTimesLimit(DateTime.Now));
            Assert.False(wb.IsTimesLimit(DateTime.Now.AddDays(1)));
            wb.Times = 19;
            Assert.False(wb.IsTimesLimit(DateTime.Now));
        }
    }
}
