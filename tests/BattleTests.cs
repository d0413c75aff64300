using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

// Quest, party, battle and story: choose a stage, a helper and a team, fight it, collect the result.
public class BattleTests
{
    // From the main screen to the battle of a stage of Greenfield, Chapter 1 (Meadow Gate, Windy Hill).
    static BattleWnd Sortie(Game game, string stage)
    {
        foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)", stage, "Mate(Clone)", "Sortie" })
        {
            game.Until(() => !MainScreenControll.g_Lock && Program.FindActive(name) != null);
            game.Click(name);
        }
        Assert.True(game.Until(() => BattleWnd.g_Instance != null), game.Screen);
        return BattleWnd.g_Instance;
    }

    public static bool Idle(BattleWnd wnd)
    {
        return !wnd.HasEffect() && !wnd.HasElementEffect() && !SkillOrderSet.g_Eliminating && !SkillOrderSet.g_Changing && !AdventurerControll.Casting;
    }

    // Plays the fight as a player dragging runes onto heroes (UICamera.Drag, as the host's drag does):
    // each move is the accepted drop of a rune that leaves the monsters the least HP, tried on the
    // game's BattleAI replaying the orders so far.
    internal static void Win(Game game, BattleWnd wnd)
    {
        for (int move = 0; move < 80 && Replay(wnd, new short[0]).GetWinner() == BattleAI.Winner.DEUCE; move++)
        {
            Assert.True(game.Until(() => Idle(wnd) && wnd.m_BattleAI.CanEliminate()), game.Screen);
            game.Frames(5);
            Assert.True(game.Until(() => Idle(wnd)), game.Screen);
            short best = 0;
            int bestRune = 0, bestHero = 0;
            long bestHP = long.MaxValue;
            int[] runes = wnd.m_BattleAI.GetCurrentRuneResult().runes;
            for (int hero = 0; hero < wnd.m_CreateBattle.heros.Length; hero++)
                foreach (int type in runes.Distinct())
                {
                    int rune = System.Array.IndexOf(runes, type);   // a drag carries the one rune it starts on
                    short order = (short)(1 << rune << 5 | hero << 2 | wnd.m_BattleAI.GetAutoTarget(hero));
                    BattleAI ai = Replay(wnd, new[] { order });
                    if (ai.Orders.Length <= wnd.m_BattleAI.Orders.Length) continue;
                    long hp = ai.GetWinner() == BattleAI.Winner.HERO ? long.MinValue : Enumerable.Range(wnd.m_CreateBattle.heros.Length, 3)
                        .Select(ai.GetCurrentHPResult).Where(r => r != null).Sum(r => r.now) - 1000 * ai.m_Round;
                    if (hp < bestHP) { bestHP = hp; best = order; bestRune = rune; bestHero = hero; }
                }
            Assert.True(best != 0, game.Screen);
            UICamera.Drag(game.Find("Rune" + bestRune), game.Find("m_HeroHead" + bestHero));
        }
        Assert.Equal(BattleAI.Winner.HERO, Replay(wnd, new short[0]).GetWinner());
    }

    static BattleAI Replay(BattleWnd wnd, short[] more)
    {
        var copy = new M2C_CreateBattle();
        wnd.m_CreateBattle.DefaultPack(true);
        copy.Unpack(wnd.m_CreateBattle.Data);
        BattleAI ai = BattleAI.CreateBattle(wnd.m_PointData, copy);
        ai.LoadOrder(wnd.m_BattleAI.Orders.Concat(more).ToArray());
        return ai;
    }

    [Fact]
    public void QuestStageIsFoughtAndTheResultCollected()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Seed(1);
            BattleWnd wnd = Sortie(game, "Meadow Gate");
            Assert.NotNull(DialogWnd.g_Instance);
            Assert.Equal("1/3", game.Label("m_RoundText"));
            // The stage's opening dialogue, line by line.
            Assert.True(game.Until(() => game.Label("m_Content") == "The road ahead is quiet. Too quiet."), game.Screen);
            Assert.Equal("Aldric", game.Label("m_Talker"));
            game.Click("Next");
            Assert.True(game.Until(() => game.Label("m_Content") == "Then let us be the noise. Forward!"), game.Screen);
            game.Click("Next");
            Assert.True(game.Until(() => DialogWnd.g_Instance == null), game.Screen);
            Win(game, wnd);
            game.Click("m_FinishCollider");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is CalculationWnd), game.Screen);
            Assert.Equal(wnd.m_BattleAI.m_GainMoney.ToString(), ((CalculationWnd)MainScreenControll.g_Instance.m_NowWnd).m_GetMoney.text);   // shown with the player's part
            Assert.Equal(2, GData.PlayerParams.m_PointRecords[1].count);
            Assert.Equal(3000 + wnd.m_BattleAI.m_GainMoney, GData.PlayerParams.m_lMoney);
            // The helper's bounty (a friend's 10) joins the reputation; the heroes keep their levels, and the
            // results screen compares the raised ones with those held before (Aldric: 200 exp, then 230).
            Assert.Equal("160", game.Label("m_MainReputation"));
            Assert.True(game.Until(() => game.Label("m_HeroLevels0") == "LV.3"), game.Screen);
            Assert.Null(game.Label("m_HeroExps3"));   // three heroes and the helper: the fourth slot is hidden
            var held = (List<DB_HERO_DATA>)typeof(CalculationWnd).GetField("m_OldHeros", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(MainScreenControll.g_Instance.m_NowWnd);
            Assert.Equal(new long[] { 200, 230 }, new[] { held[0].exp, GData.PlayerParams.m_Heros[100].exp });
            // Leaving the results screen looks for the next stage point, which this table does not hold.
            for (int i = 0; i < 20 && MainScreenControll.g_Instance.m_NowWnd is CalculationWnd; i++) game.Click("CalculationWnd(Clone)");
            Assert.True(game.Until(() => !(MainScreenControll.g_Instance.m_NowWnd is CalculationWnd)), game.Screen);
            // After a restart the next helper list leaves out the friend who helped, for the hour the client set.
            string helper = wnd.m_CreateBattle.FriendID;
            game.Restart();
            game.Click("Touch");
            foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)", "Windy Hill" })
                game.Tap(name);
            Assert.True(game.Until(() => Program.FindActive("Mate(Clone)") != null), game.Screen);
            Assert.DoesNotContain(GData.PlayerParams.GetMate(), m => m.pFriendID == helper);
        }
    }

    // World boss: Guard Wall on the party, then runes until a walled hero falls to the boss's party-wide fire;
    // the fight goes on (the fallen hero's buff ends with it).
    [Fact]
    public void AHeroFallingUnderGuardWallLeavesTheFightGoingOn()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Seed(3);   // a fight in which a hero falls before the boss
            foreach (string name in new[] { "Vestiges", "Active", "VestigesActive(Clone)", "GoAttack", "Mate(Clone)", "Sortie" }) game.Tap(name);
            Assert.True(game.Until(() => BattleWnd.g_Instance != null), game.Screen);
            BattleWnd wnd = BattleWnd.g_Instance;
            int heros = wnd.m_CreateBattle.heros.Length, wall = System.Array.FindIndex(wnd.m_CreateBattle.heros, h => h.HeroData.uSkill == 1002);
            bool cast = false;
            while (!cast || Enumerable.Range(0, heros).All(i => wnd.m_BattleAI.GetCurrentHPResult(i).now > 0))
            {
                Assert.True(game.Until(() => Idle(wnd) && wnd.m_BattleAI.CanEliminate()), game.Screen);
                Assert.Equal(BattleAI.Winner.DEUCE, wnd.m_BattleAI.GetWinner());
                if (!cast && wnd.m_BattleAI.CanCastMagic(wall) == 0 && wnd.m_Adventurers[wall].m_nCooldown == 0)
                {
                    game.Click("m_HeroHead" + wall);
                    game.Click("Yes");
                    cast = true;
                    continue;
                }
                int orders = wnd.m_BattleAI.Orders.Length;
                UICamera.Drag(game.Find("Rune0"), game.Find("m_HeroHead0"));
                Assert.True(game.Until(() => wnd.m_BattleAI.Orders.Length > orders), game.Screen);
            }
            Assert.True(game.Until(() => Idle(wnd)), game.Screen);
        }
    }

    // With this player's raid boss gone, a won stage finds a new one: the results screen's last page shows it
    // (without the helper's card or the first page's labels), also when the touches go on while the chests open.
    [Fact]
    public void AWonStageFindsARaidBossThatTheResultsShow()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Frames(60);   // the events arrive just after login
            game.Seed(1);   // a fight that drops chests; touches come as the host's, each once the screen settles
            object record = game.Record;
            lock (game.Server)
                foreach (var boss in ((Dictionary<string, DB_RAID_BOSS_DATA>)record.GetType().GetField("RaidBosses").GetValue(record)).Values)
                    boss.expire = System.DateTime.Now.AddDays(-1).Ticks;
            BattleWnd wnd = Sortie(game, "Meadow Gate");
            game.Click("m_Skip");
            Assert.True(game.Until(() => DialogWnd.g_Instance == null), game.Screen);
            Win(game, wnd);
            game.Click("m_FinishCollider");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is CalculationWnd), game.Screen);
            var results = (CalculationWnd)MainScreenControll.g_Instance.m_NowWnd;
            Assert.Null(Program.FindActive("AddFriend"));   // the friend page comes later
            for (int i = 0; i < 20 && !results.m_RaidBossPanel.gameObject.activeSelf; i++) { game.Click("CalculationWnd(Clone)"); Program.Settle(); }
            string cutin = GData.PlayerParams.m_RaidBosses.Values.Single(b => b.owner_name == "Tester").MonsterData.pSprite + "head";
            Assert.True(game.Until(() => results.m_RaidBossCutin.spriteName == cutin), game.Screen);
            Assert.All(new[] { "m_FriendName", "m_AddFriendLabel", "m_PointName", "m_HeroLevels0", "m_Money" }, n => Assert.Null(game.Label(n)));
            for (int i = 0; i < 5 && MainScreenControll.g_Instance.m_NowWnd == results; i++) game.Click("CalculationWnd(Clone)");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd != results), game.Screen);
        }
    }

    // A quest battle quit after the arena has been opened once (its PVP data loaded) still leaves the battle screen.
    [Fact]
    public void QuittingTheBattleFromItsMenuGivesNoReward()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Vestiges");
            game.Tap("m_PVPButton");
            Assert.True(game.Until(() => game.Label("m_BattleCount") == "10/10"), game.Screen);
            BattleWnd wnd = Sortie(game, "Windy Hill");
            game.Click("Menu");
            Assert.Equal("Windy Hill", game.Label("m_PointName"));
            game.Click("System");
            game.Click("Music");
            Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("SystemMusic", 1));
            game.Click("Back");
            game.Click("Quit");   // the server replays the orders so far: nobody has won, so nothing is paid
            Assert.True(game.Until(() => !(MainScreenControll.g_Instance.m_NowWnd is BattleWnd) && !MainScreenControll.g_Lock), game.Screen);
            Assert.Equal(0, GData.PlayerParams.m_PointRecords[2].count);
            Assert.Equal(3000, GData.PlayerParams.m_lMoney);
            Assert.Equal(25, GData.PlayerParams.GetEnergy());
        }
    }

    [Fact]
    public void HelpersAreSortedByTheChosenOrder()
    {
        using (var game = Game.AtMainScreen())
        {
            foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)", "Windy Hill", "Order", "m_LVSprite" })
            {
                game.Until(() => !MainScreenControll.g_Lock && Program.FindActive(name) != null);
                game.Click(name);
            }
            Assert.True(game.Until(() => game.Label("m_OrderType") == "By level"), game.Screen);
            var levels = GData.PlayerParams.GetMate().Select(m => m.Leader.level).ToList();
            Assert.Equal(levels.OrderByDescending(l => l), levels);
            Assert.Equal(4, UnityEngine.PlayerPrefs.GetInt("FriendOrder"));
        }
    }

    [Fact]
    public void PartyIsSavedOnTheServerWhenLeavingTheEditor()
    {
        using (var game = Game.AtMainScreen())
        {
            // Slot 2 then slot 1 swaps them (TeamSet.Hero2Click, Hero1Click): Brina leads.
            foreach (string name in new[] { "Hero", "Organize", "m_HeroBG1", "m_HeroBG0", "Back" })
            {
                game.Until(() => !MainScreenControll.g_Lock && Program.FindActive(name) != null);
                game.Click(name);
            }
            Assert.True(game.Until(() => !(MainScreenControll.g_Instance.m_NowWnd is PartyEdit) && !MainScreenControll.g_Lock), game.Screen);
            Assert.Equal(101, GData.PlayerParams.m_lLeader);
            Assert.Equal(new long[] { 101, 100, 102, 0 }, GData.PlayerParams.m_Team.Take(4));
            Assert.Equal(new[] { 1, 2, 3 }, new long[] { 101, 100, 102 }.Select(h => GData.PlayerParams.m_Heros[h].GetTeamPos(0)));   // marked as in the team
        }
    }

    // The team choice pages to team 2, which has no leader: the sortie is refused.
    [Fact]
    public void SortieWithAnotherTeamNeedsItsLeader()
    {
        using (var game = Game.AtMainScreen())
        {
            foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)", "Windy Hill", "Mate(Clone)", "m_RightPageBtn" })
            {
                game.Until(() => !MainScreenControll.g_Lock && Program.FindActive(name) != null);
                game.Click(name);
            }
            Assert.True(game.Until(() => game.Label("m_TeamNumber") == "2"), game.Screen);
            game.Click("Sortie");
            Assert.Equal(_GAMEDATA_<uint, _STRINGDATA_>.GetData(225).pString, game.Label("m_ContentLabel"));
            Assert.IsType<TeamSelectControl>(MainScreenControll.g_Instance.m_NowWnd);
        }
    }

    // A second stage tapped while the first one's helpers are still asked for is ignored: the helpers
    // lead to the stage tapped first.
    [Fact]
    public void StageTappedWhileHelpersAreAskedForIsIgnored()
    {
        using (var game = Game.AtMainScreen())
        {
            foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)" }) game.Tap(name);
            Assert.True(game.Until(() => !MainScreenControll.g_Lock && Program.FindActive("Meadow Gate") != null), game.Screen);
            lock (game.Server)
            {
                UICamera.Touch(game.Find("Windy Hill"));
                game.Frames(5);
                UICamera.Touch(game.Find("Meadow Gate"));
                game.Frames(5);
            }
            game.Tap("Mate(Clone)");
            Assert.True(game.Until(() => game.Label("m_PointName") == "Windy Hill"), game.Screen);
        }
    }

    [Fact]
    public void StageBeyondTheEnergyLeftOffersARefillAndCancelFreesTheScreen()
    {
        using (var game = Game.AtMainScreen())
        {
            GData.PlayerParams.AddEnergy(-GData.PlayerParams.GetEnergy() + 2);
            foreach (string name in new[] { "Vestiges", "Quest", "Greenfield", "VestigesChapter(Clone)", "Windy Hill" })
            {
                game.Until(() => !MainScreenControll.g_Lock && Program.FindActive(name) != null);
                game.Click(name);
            }
            Assert.Equal(string.Format(_GAMEDATA_<uint, _STRINGDATA_>.GetData(205).pString, _PRICEDATA_.GetEnergyResume()), game.Label("m_ContentLabel"));
            game.Click("No");
            Assert.False(MainScreenControll.g_Lock);
            Assert.Null(Program.FindActive("Mate(Clone)"));
        }
    }

    // A battle hides the main screen's tabs, so none can leave the fight unfinished; the stage's dialog, the
    // battle's menu and its System window each cover the fight: no rune is reachable under them until they close.
    [Fact]
    public void BattleHidesTheTabsAndItsWindowsCoverTheFight()
    {
        using (var game = Game.AtMainScreen())
        {
            Sortie(game, "Meadow Gate");
            Assert.True(game.Until(() => game.Label("m_Content") == "The road ahead is quiet. Too quiet."), game.Screen);
            Assert.DoesNotContain("Rune0", game.Screen);
            game.Click("DialogWnd(Clone)");
            game.Click("Next");
            Assert.True(game.Until(() => DialogWnd.g_Instance == null), game.Screen);
            Assert.Null(Program.FindActive("Hero"));
            game.Click("Menu");
            Assert.DoesNotContain("Rune0", game.Screen);
            game.Click("System");
            Assert.DoesNotContain("Rune0", game.Screen);
            game.Click("Back");
            game.Click("Cancel");
            Assert.Contains("Rune0", game.Screen);
        }
    }

    // Ruins > story: the menu goes back to the hub, whose story button opens a new one; its island entry opens
    // the island list (none open yet), its story entry hands the map window to the main screen, which lists the maps.
    [Fact]
    public void StoryMenuLeadsToItsMap()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Vestiges");
            game.Tap("m_ButtonStory");
            game.Click("StoryBack");
            Assert.True(game.Until(() => Program.FindActive("StoryBack") == null), game.Screen);
            game.Tap("m_ButtonStory");
            game.Click("IslandStory");
            Assert.True(game.Until(() => game.Label("m_NoIslandText") == "No island is open yet."), game.Screen);
            game.Click("IslandBack");
            game.Click("Story");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is VestigesMapControll), game.Screen);
            game.Tap("m_MapChange");
            Assert.True(game.Until(() => Program.FindActive("Greenfield") != null), game.Screen);
        }
    }
}
