using System.Reflection;
using GameServerStandIn;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

public class LoginTests
{
    // From GameMainObject's scene through character creation to the main screen with the server's record.
    [Fact]
    public void NewAccountLogsInToTheMainScreen()
    {
        using (var game = Game.AtMainScreen("Tester"))
        {
            Assert.Equal("Lv 5", game.Label("m_MainLevel"));
            Assert.Equal("3000", game.Label("m_MainCystal"));

            // A restart logs the saved account straight in.
            game.Restart();
            game.Click("Touch");
            Assert.True(game.Until(() => game.Label("m_MainName") == "Tester"), game.Screen);
        }
    }

    // A login lock from the server shows its own notice, not another message's text.
    [Fact]
    public void LoginLockFromTheServerShowsItsNotice()
    {
        using (var game = Game.AtMainScreen())
        {
            var listener = (Listener)typeof(GameServer).GetField("listener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
            lock (game.Server)
                foreach (TcpEndPoint client in listener.GetEndPointList()) client.SendProtocol(new M2C_AccountLock { cLockType = 1, pResult = GData.g_pAccount });
            Assert.True(game.Until(() => game.Label("m_ContentLabel") == "Logins to this account are locked."), game.Screen);
        }
    }

    // Leaving character creation shows the title anew; the old one is gone, and the login then removes the title.
    [Fact]
    public void ExitFromCharacterCreationLeavesOneTitle()
    {
        using (var game = new Game())
        {
            game.Click("Touch");
            game.Click("Exit");
            Assert.True(game.Until(() => Program.FindActive("Touch") != null), game.Screen);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TitleControll>());
            game.Click("Touch");
            game.Type("m_CreateName", "Tester");
            foreach (string button in new[] { "NameOK", "TypeOK", "ServantOK", "Yes" }) game.Click(button);
            Assert.True(game.Until(() => game.Label("m_MainName") == "Tester"), game.Screen);
            Assert.True(game.Until(() => UnityEngine.Object.FindObjectsOfType<TitleControll>().Length == 0), game.Screen);
        }
    }

    // The title's continue-code window asks for both the code and its password before it connects.
    [Fact]
    public void ContinueCodeNeedsTheCodeAndThePassword()
    {
        using (var game = new Game())
        {
            game.Click("m_ContinueBtn");
            game.Type("m_ContinueCode", "12345");
            game.Click("OK");
            Assert.Equal("Please enter the continue code and its password.", game.Label("m_ContentLabel"));
        }
    }

    // A swipe on the type page turns to the next type with its description; the type shown is the one created.
    [Fact]
    public void SwipedTypeIsTheOneCreated()
    {
        using (var game = new Game())
        {
            game.Click("Touch");
            game.Type("m_CreateName", "Tester");
            game.Click("NameOK");
            GameObject right = game.Find("m_TypeRight");
            game.Until(() => right.transform.localPosition.x > 5f);   // the swinging arrow, out to the right
            UICamera.Drag(game.Find("m_CreateCharacterWnd"), right);
            Assert.True(game.Until(() => GData.m_CameraMain.enabled && game.Label("m_TypeText") == "Archer"), game.Screen);
            Assert.Equal("An archer who strikes from afar.", game.Label("m_TypeComment"));
            game.Click("TypeOK");
            game.Click("ServantOK");
            Assert.Equal("Create Tester the Archer, with partner Witch?", game.Label("m_ContentLabel"));
        }
    }
}
