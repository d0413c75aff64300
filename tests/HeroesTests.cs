using System;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

// Hero management, summons, bonds, library, hero book, night talk: from the main screen's tabs, against the server stand-in.
public class HeroesTests
{
    // A hero outside the team (a bounty summon's, level 1), as the team's heroes cannot be sold, fed or sent away.
    internal static DB_HERO_DATA SpareHero(Game game)
    {
        game.Tap("Draw");
        game.Tap("FreeDraw");
        game.Tap("OneDraw");
        Assert.True(game.Until(() => GData.PlayerParams.m_Heros.Count == 4), game.Screen);
        for (int i = 0; i < 3; i++) { game.Frames(60); game.Click("m_Next"); }
        game.Tap("Back");
        return GData.PlayerParams.m_Heros.Values.Single(h => !h.IsOrganize());
    }

    // Hero tab -> roster -> the second hero's sheet (every tile is Hero(Clone)), from the game's tables;
    // a lock is kept on the device and the locked hero's sheet opens again.
    [Fact]
    public void HeroListOpensTheHeroSheet()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Hero");
            game.Tap("HeroList");
            Assert.True(game.Until(() => game.Label("m_HeroNumber") == "3/50"), game.Screen);
            game.Tap("Hero(Clone)#2");
            Assert.True(game.Until(() => game.Label("m_DetailName") == "Brina"), game.Screen);
            Assert.Equal("4/30", game.Label("m_DetailLV"));
            Assert.Equal("Guard Wall", game.Label("m_DetailSkill"));   // the skill of Brina's table row
            game.Tap("m_LockObj");
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("101_HeroLock"));
            game.Tap("Back");
            game.Tap("Hero(Clone)#2");
            Assert.True(game.Until(() => game.Label("m_DetailName") == "Brina" && !MainScreenControll.g_Lock), game.Screen);
        }
    }

    // The roster's sort menu orders the heroes by level, highest first.
    [Fact]
    public void HeroListSortsByTheChosenOrder()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Hero");
            game.Tap("HeroList");
            game.Tap("Order");
            game.Tap("m_LVSprite");
            Assert.True(game.Until(() => game.Label("m_OrderType") == "By level"), game.Screen);
            Assert.Contains("Hero(Clone)#1 \"LV.5\"", game.Screen);
            Assert.Contains("Hero(Clone)#3 \"LV.3\"", game.Screen);
        }
    }

    // The sort panel covers the roster and the tabs: Back is the panel's own, and closes it onto the roster.
    [Fact]
    public void SortPanelCoversTheRoster()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Hero");
            game.Tap("HeroList");
            game.Tap("Order");
            Assert.DoesNotContain("Item", game.Screen);
            game.Tap("Back");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is HeroListControl && !MainScreenControll.g_Lock), game.Screen);
            Assert.Contains("Item", game.Screen);
        }
    }

    // The team's level 5 Corvin is marked and cannot be picked; a summoned hero sells for its price
    // (rank * 50 * level * price / 1000), shown before and paid after.
    [Fact]
    public void SellingAHeroPaysItsPrice()
    {
        using (var game = Game.AtMainScreen())
        {
            DB_HERO_DATA spare = SpareHero(game);
            game.Tap("Hero");
            game.Tap("Sell");
            game.Tap("SellTip");   // greyed out until a hero is picked
            Assert.Null(UnityEngine.Object.FindObjectOfType<SellTipControl>());
            game.Tap("LV.5");
            Assert.Contains("m_MarkMsg: In team", game.Screen);
            Assert.Equal("Sale price: 0 gold", game.Label("m_SellPrice"));
            game.Tap("LV.1");
            long price = spare.HeroData.Rank * 50 * 1 * spare.HeroData.nPrice / 1000;
            Assert.Equal("Sale price: " + price + " gold", game.Label("m_SellPrice"));
            game.Tap("SellTip");
            game.Tap("Sell");
            Assert.True(game.Until(() => game.Label("m_HeroNumber") == "3/50"), game.Screen);
            Assert.Equal((3000 + price).ToString(), game.Label("m_MainCystal"));
        }
    }

    // Feed a summoned hero to Aldric (level 3): 3 * 500 gold per food, the food leaves the roster.
    [Fact]
    public void PowerUpFeedsAHeroForGold()
    {
        using (var game = Game.AtMainScreen())
        {
            SpareHero(game);
            game.Tap("Hero");
            game.Tap("Combine");
            game.Tap("LV.3");
            game.Tap("m_Enter");   // greyed out until a food is picked
            Assert.Null(UnityEngine.Object.FindObjectOfType<CombineTipControl>());
            game.Tap("LV.1");
            Assert.Equal("1500", game.Label("m_NeedMoney"));
            game.Tap("m_Enter");
            game.Tap("Combine");
            Assert.True(game.Until(() => game.Label("m_MainCystal") == "1500"), game.Screen);
            Assert.Equal(3, GData.PlayerParams.m_Heros.Count);
        }
    }

    // A bounty summon costs price 1 (100 of 150) and brings a hero; a second one is refused on the client.
    [Fact]
    public void BountySummonBringsAHeroUntilTheBountyRunsOut()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Draw");
            game.Tap("FreeDraw");
            game.Tap("OneDraw");
            Assert.True(game.Until(() => GData.PlayerParams.m_Heros.Count == 4 && game.Label("m_MainReputation") == "50"), game.Screen);
            game.Click("m_Next");
            game.Frames(60);
            game.Click("m_Next");
            game.Frames(60);
            game.Click("m_Next");
            game.Tap("Back");
            game.Tap("OneDraw");
            Assert.True(game.Until(() => game.Label("m_ContentLabel") == "Not enough bounty."), game.Screen);
        }
    }

    // A crystal summon takes price 2 (5) from the paid crystals first (PlayerParams.DecPoints): 50 + 20 -> 45 + 20.
    [Fact]
    public void CrystalSummonSpendsPaidCrystalsFirst()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Draw");
            game.Tap("PointDraw");
            game.Tap("OneDraw");
            Assert.True(game.Until(() => GData.PlayerParams.GetPoint() == 45), game.Screen);
            Assert.Equal(20, GData.PlayerParams.GetFreePoint());
        }
    }

    // The feeding rules the power-up preview and the server share (DB_HERO_DATA).
    [Fact]
    public void FeedingExpCostAndLimitFollowTheHeroRules()
    {
        using (var game = new Game())
        {
            var food = new DB_HERO_DATA { heroID = 2, level = 4 };
            Assert.Equal(food.GetCombineExp(1) * 3 / 2, food.GetCombineExp(2));   // the same element pays half again
            Assert.Equal(4 * 500 * 3, food.GetNeedMoney(3));
            Assert.Equal(30, food.GetLevelLimit());
            food.exceed = 2;
            Assert.Equal(40, food.GetLevelLimit());
        }
    }
    // Time passing for the player's record on the server: its energy, counted at its last change, refills by t.
    static void Pass(Game game, TimeSpan t)
    {
        object record = game.Record;
        FieldInfo at = record.GetType().GetField("energyTime", BindingFlags.NonPublic | BindingFlags.Instance);
        lock (game.Server) at.SetValue(record, (long)at.GetValue(record) - t.Ticks);
    }

    // Night talk from the Hero hub ten minutes after login (30 + 1 energy): Aldric's two lines, then the
    // server takes price 102's AP (3) and adds the rows' feeling (2 + 1) to group 1.
    [Fact]
    public void NightTalkCostsAPAndRaisesFeeling()
    {
        using (var game = Game.AtMainScreen())
        {
            Pass(game, TimeSpan.FromMinutes(10));
            game.Tap("Hero");
            game.Tap("m_TalkBtn");
            game.Click("Yes");
            Assert.True(game.Until(() => game.Label("m_Content") == "The stars are bright tonight."), game.Screen);
            game.Click("NightWnd(Clone)");
            Assert.Equal("Get some rest.", game.Label("m_Content"));
            game.Click("NightWnd(Clone)");
            Assert.True(game.Until(() => GData.PlayerParams.GetNightFeeling(1) == 3), game.Screen);
            Assert.True(game.Until(() => game.Label("m_MainEnergy") == "28 / 40"), game.Screen);
        }
    }

    // Below the night AP the talk is refused with string 1018: by the server at the talk's end when its
    // count is short (2), and no feeling is added; by the client, and no window opens.
    [Fact]
    public void NightTalkNeedsTheNightAP()
    {
        using (var game = Game.AtMainScreen())
        {
            Pass(game, TimeSpan.FromMinutes(-28 * 10));
            game.Tap("Hero");
            game.Tap("m_TalkBtn");
            game.Click("Yes");
            game.Click("NightWnd(Clone)");
            game.Click("NightWnd(Clone)");
            Assert.True(game.Until(() => game.Label("m_ContentLabel") == "Not enough AP for a night talk."), game.Screen);
            Assert.Equal(0, GData.PlayerParams.GetNightFeeling(1));
            game.Click("OK");
            var res = GData.PlayerParams.GetResources();
            res.energy = 2 * 600f;
            GData.PlayerParams.LoadResources(res);
            game.Tap("m_TalkBtn");
            game.Click("Yes");
            Assert.True(game.Until(() => game.Label("m_ContentLabel") == "Not enough AP for a night talk."), game.Screen);
            Assert.Null(UnityEngine.Object.FindObjectOfType<NightWnd>());
            // The refusal frees the screen: the tabs still answer.
            game.Click("OK");
            game.Tap("Item");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is ItemWndControl), game.Screen);
        }
    }

    // Spending from a bar past its cap starts from the cap, however long the game has run: 40 of 40, less 3, is 37.
    [Fact]
    public void SpendingFromAFullBarStartsFromTheCap()
    {
        using (var game = Game.AtMainScreen())
        {
            typeof(UnityEngine.Time).GetProperty("unscaledTime").SetValue(null, 3600f);   // an hour into the game
            GData.PlayerParams.AddEnergy(100);
            GData.PlayerParams.AddEnergy(-3);
            Assert.Equal(GData.PlayerParams.GetEnergyLimit() - 3, GData.PlayerParams.GetEnergy());
        }
    }

    // Organize -> Bonds: the team (Aldric, Brina, Corvin) completes "Old Friends", so it is not marked.
    [Fact]
    public void BondsListShowsTheTeamsBond()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Hero");
            game.Tap("Organize");
            game.Tap("Binding");
            BindingSet bond = null;
            Assert.True(game.Until(() => (bond = UnityEngine.Object.FindObjectOfType<BindingSet>()) != null), game.Screen);
            Assert.Equal("Old Friends", bond.m_Title.text);
            Assert.False(bond.m_Mark.gameObject.activeSelf);
        }
    }

    // Library -> Preview -> Story lists the cleared first stage and replays its dialog.
    [Fact]
    public void LibraryReplaysAClearedStagesStory()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Hero");
            game.Tap("Library");
            game.Tap("Preview");
            game.Tap("Story");
            Assert.True(game.Until(() => game.Label("m_PointName") == "Meadow Gate"), game.Screen);
            game.Tap("Meadow Gate");
            Assert.True(game.Until(() => game.Label("m_Content") == "The road ahead is quiet. Too quiet."), game.Screen);
        }
    }

    // Cleared stages with a story: opening no hero they are the Story list's, one hero the Chapter list's,
    // two heroes the Bond list's.
    [Fact]
    public void LibraryListsClearedStoriesByTheHeroesTheyOpen()
    {
        using (var game = Game.AtMainScreen())
        {
            foreach (uint point in new uint[] { 2, 4, 5 })
                GData.PlayerParams.m_PointRecords[point] = new DB_POINT_RECORD { point = point, count = 1 };
            game.Tap("Hero");
            game.Tap("Library");
            game.Tap("Preview");
            foreach (string[] list in new[] { new[] { "Story", "Windy Hill" }, new[] { "Chapter", "Aldric's Oath" }, new[] { "Relation", "Old Comrades" } })
            {
                game.Tap(list[0]);
                Assert.True(game.Until(() => Program.FindActive(list[1]) != null), game.Screen);
                game.Tap("Back");
            }
            game.Tap("Relation");
            game.Tap("Old Comrades");
            Assert.True(game.Until(() => game.Label("m_Content") == "Remember the first time we met, Aldric?"), game.Screen);
        }
    }

    // Library -> Hero Book: the met heroes' cards; one opens its sheet.
    [Fact]
    public void HeroBookOpensAMetHeroesSheet()
    {
        using (var game = Game.AtMainScreen())
        {
            game.Tap("Hero");
            game.Tap("Library");
            game.Tap("HeroBook");
            Assert.True(game.Until(() => Program.FindActive("BookData(Clone)") != null), game.Screen);
            game.Tap("NO.2");
            Assert.True(game.Until(() => game.Label("m_DetailName") == "Brina"), game.Screen);
        }
    }

    // A summon with more heroes than slots offers expand / power-up / sell; expanding buys the slots.
    [Fact]
    public void FullRosterSummonOffersToExpandTheSlots()
    {
        using (var game = Game.AtMainScreen())
        {
            GData.PlayerParams.m_nHeroLimit = 2;
            game.Tap("Draw");
            game.Tap("FreeDraw");
            game.Tap("OneDraw");
            game.Click("One");
            game.Click("Yes");
            Assert.True(game.Until(() => GData.PlayerParams.m_nHeroLimit == 55), game.Screen);
        }
    }
}
