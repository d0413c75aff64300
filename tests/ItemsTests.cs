using System.Linq;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

// The Item tab: list, detail, lock and sort; merge, evolve, sell; and equipping an item on a hero.
// A new account holds Bronze Sword (200, Lv 1), Oak Shield (201, Lv 1), Silver Ring (300, Lv 3),
// Iron Blade (301, at its level limit), Spirit Stone (302, Lv 2) and Gold Ingot (303, Lv 5); cells
// are picked by the level they show.
public class ItemsTests
{
    // A tap, then frames until no screen change, request or transition holds the input lock.
    static void Tap(Game game, string name)
    {
        game.Click(name);
        int calm = 0;
        game.Until(() => (calm = MainScreenControll.g_Lock || NowLoading.g_Instance != null || MarkSwitching.g_Instance != null ? 0 : calm + 1) >= 5);
    }

    // The main screen after login, with its news window (the first window it opens) closed as a user would.
    static Game AtMainScreen()
    {
        var game = Game.AtMainScreen();
        if (game.Until(() => Program.FindActive("Back") != null, 300)) Tap(game, "Back");
        return game;
    }

    static DB_ITEM_DATA Mine(long uid)
    {
        DB_ITEM_DATA item;
        return GData.PlayerParams.m_Items.TryGetValue(uid, out item) ? item : null;
    }

    [Fact]
    public void ListShowsItemsAndDetailLocksAndListSorts()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Item");
            Tap(game, "List");
            Assert.Equal("6/50", game.Label("m_ItemNumber"));
            Tap(game, "Lv.3");
            Assert.Equal("Silver Ring", game.Label("m_ItemName"));
            Tap(game, "Lock");
            Assert.True(game.Until(() => Mine(300).IsLock() && game.Label("m_ItemName") == null), game.Screen);
            Tap(game, "Order");
            Tap(game, "Level");
            Assert.True(game.Until(() => game.Label("m_OrderType") == "By level"), game.Screen);
            Tap(game, "Lv.3");
            Assert.Contains("m_Lock: Locked", game.Screen);
        }
    }

    [Fact]
    public void MergeFeedsTheFoodsExpIntoTheItem()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Item");
            Tap(game, "Merge");
            Tap(game, "Lv.3");
            Tap(game, "Lv.2");
            Assert.Equal("1500", game.Label("m_PriceLabel"));
            Tap(game, "Merge");
            Tap(game, "OK");
            // Same element: rank 2 * Lv 2 * merge 700 * 5 * 15 / 1000 = 210 exp, from 80 to 290: Lv 4.
            Assert.True(game.Until(() => Mine(302) == null && Mine(300).Level == 4), game.Screen);
            Assert.Equal(290, Mine(300).Exp);
            Assert.Equal(1500, GData.PlayerParams.m_lMoney);
        }
    }

    [Fact]
    public void SellPaysTheItemsPrice()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Item");
            Tap(game, "Sell");
            Tap(game, "Lv.5");
            // Rank 1 * 50 * Lv 5 * price 50000 / 1000.
            Assert.Equal("12500", game.Label("m_GetMoney"));
            Tap(game, "Sell");
            Tap(game, "OK");
            Assert.True(game.Until(() => game.Label("m_MainCystal") == "15500"), game.Screen);
            Assert.Null(Mine(303));
        }
    }

    [Fact]
    public void EvolveNeedsTheGoldThenMakesTheNextItem()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Item");
            Tap(game, "Evolve");
            Tap(game, "Lv MAX");
            Assert.Equal("Steel Blade", game.Label("m_NextName"));
            Assert.Equal("10000", game.Label("m_Money"));
            Tap(game, "Evolve");   // greyed out (its collider off) below the gold it costs: the touch does not reach it
            Assert.Null(game.Label("m_ContentLabel"));
            Assert.Equal(32u, Mine(301).ItemID);
            Tap(game, "Back");
            Tap(game, "Back");
            Tap(game, "Sell");
            Tap(game, "Lv.5");
            Tap(game, "Sell");
            Tap(game, "OK");
            Assert.True(game.Until(() => GData.PlayerParams.m_lMoney == 15500), game.Screen);
            Tap(game, "Back");
            Tap(game, "Evolve");
            Tap(game, "Lv MAX");
            Tap(game, "Evolve");
            Assert.True(game.Until(() => Mine(301).ItemID == 33 && Mine(301).Level == 1 && Mine(200) == null), game.Screen);
            Assert.Equal(5500, GData.PlayerParams.m_lMoney);
        }
    }

    // The Rising Star award's Iron Blade is below its top level: its evolve page says so in place of MAX.
    [Fact]
    public void EvolveOfAnItemBelowItsTopLevelSaysSo()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Vestiges");
            Tap(game, "m_ButtonReward");
            Tap(game, "Player level");
            Tap(game, "Award(Clone)");
            Assert.True(game.Until(() => GData.PlayerParams.m_Items.Count == 7), game.Screen);
            Tap(game, "OK");
            Tap(game, "Item");
            Tap(game, "Evolve");
            ItemSet blade = null;
            Assert.True(game.Until(() => (blade = UnityEngine.Object.FindObjectsOfType<ItemSet>().FirstOrDefault(c => c.m_ItemData != null && c.m_ItemData.ItemID == 32 && c.m_ItemData.Level == 1)) != null), game.Screen);
            UICamera.Touch(blade.gameObject);
            Assert.True(game.Until(() => game.Label("m_EXPLabel") == "Not MAX yet"), game.Screen);
        }
    }

    [Fact]
    public void EquipPutsTheItemOnAHeroOfItsElement()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Item");
            Tap(game, "List");
            Tap(game, "Lv.1");
            Assert.Equal("Bronze Sword", game.Label("m_ItemName"));
            Tap(game, "Equip");
            Tap(game, "LV.3");
            Assert.True(game.Until(() => GData.PlayerParams.m_Heros[100].equip1 == 200), game.Screen);
            Assert.Equal(100, GData.PlayerParams.m_HeroItems[200]);
        }
    }

    // Items that cannot be picked are marked and ignore a tap: a locked one when selling, one whose
    // stats do not grow when choosing what to merge into.
    [Fact]
    public void MarkedItemsCannotBePicked()
    {
        using (var game = AtMainScreen())
        {
            Tap(game, "Item");
            Tap(game, "List");
            Tap(game, "Lv.3");
            Tap(game, "Lock");
            Assert.True(game.Until(() => Mine(300).IsLock() && game.Label("m_ItemName") == null), game.Screen);
            Tap(game, "Back");
            Tap(game, "Sell");
            Tap(game, "Lv.3");
            Assert.Equal("0/10 selected", game.Label("m_SelectNumber"));
            Assert.Contains("m_MarkMsg: Locked", game.Screen);
            Tap(game, "Back");
            Tap(game, "Merge");
            Tap(game, "Lv.5");
            Assert.Contains("LV MAX", game.Screen);
            Assert.Null(Program.FindActive("m_ItemEater"));
        }
    }
}
