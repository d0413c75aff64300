using System.Linq;
using Xunit;

// The guided tutorial (TutorialWnd over the tutorial table): the first run of a new account, and each
// screen's part on its first visit.
public class TutorialTests
{
    // A new account is led through the first-run tutorial: the scripted battle by the moves its steps
    // ask for, its result, the power-up, the second battle fought freely, its result, the summon it pays
    // for, the home screen, then the invite code (skipped) ends it on the main screen.
    [Fact]
    public void NewAccountIsLedThroughTheFirstRunTutorialToTheMainScreen()
    {
        using (var game = new Game())
        {
            game.Click("Touch");
            game.Type("m_CreateName", "Newbie");
            game.Click("NameOK");
            game.Click("TypeOK");
            game.Click("ServantOK");
            game.Click("Yes");
            Step(game, "Welcome, traveller!");
            game.Click("TutorialWnd(Clone)");
            Step(game, "Drag the shining rune");
            Drag(game, "m_HeroHead0");
            Step(game, "Well done!");
            Drag(game, "m_HeroHead0");
            Step(game, "Once more");
            Drag(game, "m_HeroHead0");
            Step(game, "Tap the helper");
            game.Click("TutorialWnd(Clone)");
            Step(game, "Victory!");
            game.Click("TutorialWnd(Clone)");
            Result(game);
            foreach (string text in new[] { "Heroes grow", "Pick the hero", "then the heroes it takes", "It costs some gold" })
            {
                Step(game, text);
                game.Click("TutorialWnd(Clone)");
            }
            for (int touch = 0; touch < 10 && !game.Screen.Contains("grown stronger"); touch++) { game.Click("TutorialWnd(Clone)"); game.Frames(60); }
            Step(game, "grown stronger");
            game.Click("TutorialWnd(Clone)");
            Step(game, "A second foe waits");
            game.Click("TutorialWnd(Clone)");
            // The second battle is the player's own: any rune onto the first hero until it is won.
            Assert.True(game.Until(() => BattleWnd.g_Instance != null && BattleWnd.g_Instance.m_BattleAI is TutorialBattle2), game.Screen);
            for (int move = 0; move < 40 && !BattleWnd.g_Instance.m_Winning2; move++)
            {
                Assert.True(game.Until(() => BattleWnd.g_Instance.m_Winning2 || BattleWnd.g_Instance.m_BattleAI.CanEliminate() && BattleTests.Idle(BattleWnd.g_Instance)), game.Screen);
                if (!BattleWnd.g_Instance.m_Winning2) UICamera.Drag(game.Find("Rune0"), game.Find("m_HeroHead0"));
                game.Frames(5);
            }
            Result(game);
            Step(game, "pay for a summon");
            game.Click("TutorialWnd(Clone)");
            Step(game, "Tap One draw.");
            game.Click("TutorialWnd(Clone)");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is DrawShowControl), game.Screen);
            Assert.Contains(GData.PlayerParams.m_Heros.Values, h => h.IsTutorialDraw());
            for (int touch = 0; touch < 3; touch++) { game.Click("m_Next"); game.Frames(60); }
            Step(game, "A new hero joins you!");
            game.Click("TutorialWnd(Clone)");
            Step(game, "This is your home");
            game.Click("TutorialWnd(Clone)");
            Assert.Equal("Enter a friend's invite code", game.Find("InputInviteCode").GetComponent<CommonInputWnd>().m_ContentLabel.text);
            game.Click("Cancel");
            game.Click("Yes");
            Assert.True(game.Until(() => TutorialWnd.g_Instance == null), game.Screen);
            Assert.False(GData.PlayerParams.IsTuturial());
            // The server's record replaces the tutorial's stand-ins: its heroes, with the summoned one, and its hero book.
            Assert.Contains(GData.PlayerParams.m_Heros.Values.Single(h => h.IsTutorialDraw()).heroID, GData.PlayerParams.m_HeroBookList.Keys);
            Assert.Equal("Newbie", game.Label("m_MainName"));
            Assert.True(MainScreenControll.g_Instance.m_NowWnd is VestigesWndControll, game.Screen);
        }
    }

    // On the build with the tutorial, a tab's first visit shows its part, and a later visit does not.
    [Fact]
    public void AScreensTutorialShowsOnItsFirstVisitOnly()
    {
        using (var game = Game.AtMainScreen())
        {
            GData.gameMainObject.m_bTutorial = true;
            game.Tap("Hero");
            Step(game, "Heroes: organise your team");
            game.Click("TutorialWnd(Clone)");
            Assert.True(game.Until(() => TutorialWnd.g_Instance == null), game.Screen);
            game.Tap("Vestiges");
            Step(game, "Your home: quests");
            game.Click("TutorialWnd(Clone)");
            game.Tap("Hero");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is HeroWndControl && !MainScreenControll.g_Lock), game.Screen);
            game.Frames(30);
            Assert.True(TutorialWnd.g_Instance == null, game.Screen);
        }
    }

    // A tab's tutorial lies over the screen: the shop under it takes no touch until it is closed.
    [Fact]
    public void ATouchUnderATutorialsCoverIsRefused()
    {
        using (var game = Game.AtMainScreen())
        {
            GData.gameMainObject.m_bTutorial = true;
            game.Tap("Shop");
            Step(game, "The shop: refill energy");
            game.Click("BuyVIP");
            Assert.Equal(0, CommonAskWnd.AskCount);
            Assert.DoesNotContain("BuyVIP", game.Screen);
            game.Click("TutorialWnd(Clone)");
            Assert.True(game.Until(() => TutorialWnd.g_Instance == null), game.Screen);
            game.Click("BuyVIP");
            Assert.Equal(1, CommonAskWnd.AskCount);
        }
    }

    // The tutorial's cover takes the touch and hands it to the rune it points at, as a finger on it would.
    static void Drag(Game game, string target)
    {
        game.Until(() => !Program.Busy());
        UICamera.Drag(game.Find("TutorialWnd(Clone)"), game.Find(target));
        game.Frames(5);
    }

    // The result window counts up; each touch skips ahead until it closes.
    static void Result(Game game)
    {
        Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is CalculationWnd), game.Screen);
        for (int touch = 0; touch < 20 && MainScreenControll.g_Instance.m_NowWnd is CalculationWnd; touch++) game.Click("CalculationWnd(Clone)");
        Assert.False(MainScreenControll.g_Instance.m_NowWnd is CalculationWnd, game.Screen);
    }

    static void Step(Game game, string text)
    {
        Assert.True(game.Until(() => game.Screen.Contains(text)), game.Screen);
    }
}
