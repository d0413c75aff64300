using TELRELIN;
using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;

// The shop, store purchases and the point bet, played through the host's scene.
public class ShopTests
{
    static Game AtShop()
    {
        var game = Unlocked(Game.AtMainScreen());
        game.Click("Shop");
        game.Find("EnergyResume");
        return game;
    }

    // The main screen takes tab touches once its opening screen has let go of the lock.
    static Game Unlocked(Game game)
    {
        Assert.True(game.Until(() => !MainScreenControll.g_Lock), game.Screen);
        return game;
    }

    // Answers the open dialog and waits until it is gone.
    static void Answer(Game game, string button)
    {
        game.Click(button);
        Assert.True(game.Until(() => CommonAskWnd.AskCount == 0 || Program.FindActive(button) == null), game.Screen);
    }

    static string Dialog(Game game)
    {
        game.Find("OK");
        return game.Label("m_ContentLabel");
    }

    [Fact]
    public void EnergyRefillCostsItsPriceAndFillsEnergy()
    {
        using (var game = AtShop())
        {
            game.Click("EnergyResume");
            game.Click("Yes");
            Assert.Equal("Your energy is full again.", Dialog(game));
            Assert.Equal("69", game.Label("m_MainPoint"));
            Assert.Equal("40 / 40", game.Label("m_MainEnergy"));
        }
    }

    [Fact]
    public void ExpansionsGrowTheHeroBoxItemBagAndFriendList()
    {
        using (var game = AtShop())
        {
            foreach (string button in new[] { "FenceExpand", "ItemExpand", "FriendExpand" })
            {
                game.Click(button);
                game.Click("Yes");
                Dialog(game);
                Answer(game, "OK");
            }
            Assert.Equal(55, GData.PlayerParams.m_nHeroLimit);
            Assert.Equal(55, GData.PlayerParams.m_nItemLimit);
            Assert.Equal(5, GData.PlayerParams.m_nFriendLimitEx);
            Assert.Equal("67", game.Label("m_MainPoint"));
        }
    }

    [Fact]
    public void VipIsBoughtWithPoints()
    {
        using (var game = AtShop())
        {
            game.Click("BuyVIP");
            game.Click("Yes");
            Assert.Equal("Thank you for your purchase.", Dialog(game));
            Assert.Equal("60", game.Label("m_MainPoint"));
            Assert.Equal(1, GData.PlayerParams.m_AwardRecords[(byte)TELRELIN.Network.Protocols.GameClient.GameServer.DB_AWARD_RECORD.AWARD_TYPE.VIP].Count);
        }
    }

    [Fact]
    public void MarketBundleAddsItsHeroAndItem()
    {
        using (var game = AtShop())
        {
            int heroes = GData.PlayerParams.m_Heros.Count, items = GData.PlayerParams.m_Items.Count;
            game.Click("Market");
            game.Click("0tickets");
            game.Click("Yes");
            Assert.Equal("The bundle is yours.", Dialog(game));
            Assert.Equal(heroes + 1, GData.PlayerParams.m_Heros.Count);
            Assert.Equal(items + 1, GData.PlayerParams.m_Items.Count);
        }
    }

    // The store answers nothing by itself; here the test plays the store reporting a paid order. The points
    // bought so far (the total the purchase awards count) are those of the order, not the 50 the account began with.
    [Fact]
    public void StorePurchaseIsCreditedOnceTheOrderIsPaid()
    {
        using (var game = AtShop())
        {
            Assert.Equal(0, GData.PlayerParams.GetTotalPoints());
            game.Click("BuyPoint");
            game.Click("$30");
            Assert.Equal("70", game.Label("m_MainPoint"));
            game.Server.PaidOrders.Add("t1");
            game.Find("BuyPointWnd(Clone)").SendMessage("onQueryInventoryFinished", "{\"productId\":\"crystal_small\",\"purchaseToken\":\"t1\"};sig");
            Assert.Equal("Thank you for your purchase.", Dialog(game));
            Assert.Equal("80", game.Label("m_MainPoint"));
            Assert.Equal(10, GData.PlayerParams.GetTotalPoints());
            game.Click("OK");
            Assert.NotNull(Program.FindActive("$30"));
        }
    }

    [Fact]
    public void PointBetPaysBetweenItsCostAndItsMostAward()
    {
        using (var game = Unlocked(Game.AtMainScreen()))
        {
            game.Click("Vestiges");
            game.Click("m_PointBet");
            game.Find("m_BetCost");
            Assert.Equal("Bet 2 crystals", game.Label("m_BetCost"));
            // The bet takes once the window is ready; the result shows after the digits have spun.
            Assert.True(game.Until(() => { UICamera.Touch(Program.FindActive("m_BetCost")); return Program.FindActive("m_ConfirmButton") != null; }, 2000), game.Screen);
            game.Click("m_ConfirmButton");
            int points = int.Parse(game.Label("m_MainPoint"));
            Assert.InRange(points, 70 - 2 + 2, 70 - 2 + ALL_DEFINE.PointBetMaxAward4Times(1));
            Assert.Equal("4", game.Label("m_ReminderBetTimes"));
            Assert.Equal("Bet 10 crystals", game.Label("m_BetCost"));
            // Bets made meanwhile on another device have used up the limit: the server refuses, and the
            // dialog's OK closes the window.
            object record = game.Record;
            lock (game.Server) record.GetType().GetField("PointBetTimes").SetValue(record, (byte)5);
            Assert.True(game.Until(() => { UICamera.Touch(Program.FindActive("m_BetCost")); return Program.FindActive("OK") != null; }, 2000), game.Screen);
            Assert.Equal("You can bet only 5 times.", Dialog(game));
            Answer(game, "OK");
            Assert.True(game.Until(() => Program.FindActive("m_BetCost") == null && Program.FindActive("m_PointBet") != null), game.Screen);
        }
    }

    // Each expansion adds 5 slots up to the limit in the price table (20 friends); then the shop refuses.
    [Fact]
    public void FriendListStopsGrowingAtTheTableLimit()
    {
        using (var game = AtShop())
        {
            for (int i = 0; i < 5; i++)
            {
                game.Click("FriendExpand");
                game.Click("Yes");
                Dialog(game);
                Answer(game, "OK");
            }
            Assert.Equal(20, GData.PlayerParams.m_nFriendLimitEx);
            Assert.Equal("66", game.Label("m_MainPoint"));
        }
    }
}
