using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

// Friends, mail and awards, reached as a user reaches them: Vestiges, then Friend or the award button.
public class SocialTests
{
    static Game AtFriends()
    {
        var game = Game.AtMainScreen();
        Tap(game, "Vestiges");
        Tap(game, "Friend");
        game.Find("FriendList");
        return game;
    }

    // A touch once the screen takes input again (windows hold MainScreenControll.g_Lock while they move;
    // the switching mark covers the screen until the main screen has started).
    static void Tap(Game game, string name) { game.Until(Ready); game.Click(name); }

    static void Key(Game game, string name, string text) { game.Until(Ready); game.Type(name, text); }

    static bool Ready() { return !MainScreenControll.g_Lock && MarkSwitching.g_Instance == null; }

    static bool Says(Game game, string text) { return game.Until(() => game.Label("m_ContentLabel") == text); }

    // The friends not yet seen (numbered past the record's friend number) are marked new until the list has shown them.
    [Fact]
    public void FriendListOpensAFriendWhoIsLockedUnlockedAndRemoved()
    {
        using (var game = AtFriends())
        {
            Tap(game, "FriendList");
            Assert.True(game.Until(() => game.Label("m_FriendNumber") == "Friends 2/25"), game.Screen);
            Assert.NotNull(Program.FindActive("m_New"));
            Assert.True(game.Until(() => GData.PlayerParams.m_lFriendNumber == 2), game.Screen);
            Tap(game, "Alice");
            Tap(game, "m_FriendLock");
            Assert.True(game.Until(() => game.Label("m_FriendLockLabel") == "Unlock friend"), game.Screen);
            Assert.Null(Program.FindActive("m_FriendDelete"));
            Tap(game, "m_FriendLock");
            Tap(game, "m_FriendDelete");
            Tap(game, "Yes");
            Assert.True(game.Until(() => game.Label("m_FriendNumber") == "Friends 1/25"), game.Screen);
            Assert.False(GData.PlayerParams.m_Friends.ContainsKey("friend0"));
        }
    }

    [Fact]
    public void IdSearchFindsAPlayerAndSendsAFriendRequest()
    {
        using (var game = AtFriends())
        {
            Tap(game, "IDSearch");
            Key(game, "m_IDInput", "inv-dario");
            Tap(game, "Search");
            Assert.True(game.Until(() => game.Label("m_FriendName") == "Dario"), game.Screen);
            Tap(game, "AddFriend");
            Assert.True(Says(game, "A friend request was sent to Dario."), game.Screen);
        }
    }

    // One mail is read and locked, the other deleted; the accepted friend comes with the request's login time, marked new.
    [Fact]
    public void MailboxReadsAndLocksAMailAndAcceptsAFriendRequest()
    {
        using (var game = AtFriends())
        {
            Tap(game, "Mail");
            Tap(game, "Welcome");
            Assert.True(game.Until(() => game.Label("m_ReadContect") == "Glad you joined us!"), game.Screen);
            Tap(game, "m_MailLock");
            Assert.True(game.Until(() => game.Label("m_MailLockLabel") == "Unlock"), game.Screen);
            Assert.Null(Program.FindActive("m_MailDelect"));
            Tap(game, "Back");
            Tap(game, "Raid tonight?");
            Tap(game, "m_MailDelect");
            Tap(game, "Yes");
            Assert.True(game.Until(() => GData.PlayerParams.m_Mails.Count == 1), game.Screen);
            Tap(game, "Agree");
            Assert.True(Says(game, "You are now friends."), game.Screen);
            Assert.Equal(3, GData.PlayerParams.m_Friends["inv-carla"].lUniqueID);
            Tap(game, "OK");
            Tap(game, "Back");
            Tap(game, "FriendList");
            Assert.True(game.Until(() => game.Screen.Replace("\r", "").Contains("m_FriendName: Carla\n  m_Value: LV.7\n  m_Level: 7\n  m_LoginTime: 2 hours ago")), game.Screen);
        }
    }

    [Fact]
    public void SendMailWritesToAFriend()
    {
        using (var game = AtFriends())
        {
            Tap(game, "SendMail");
            Tap(game, "Bruno");
            Key(game, "m_SendMailTitle", "Hi");
            Tap(game, "Send");
            Assert.True(Says(game, "Send the mail to Bruno?"), game.Screen);
            Tap(game, "Yes");
            Assert.True(Says(game, "The mail was sent."), game.Screen);
        }
    }

    // The day's login (counted by the server) makes the daily login award claimable; once claimed, it stays
    // claimed after a restart, as does the level award.
    [Fact]
    public void AwardIsClaimedAndItsRewardsArrive()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Vestiges");
            Tap(game, "m_ButtonReward");
            Tap(game, "Login");
            Assert.True(game.Until(() => game.Label("m_AwardName") == "Daily Login"), game.Screen);
            Tap(game, "Award(Clone)");
            Assert.True(game.Until(() => game.Label("m_MainCystal") == "3500"), game.Screen);
            Tap(game, "OK");
            Tap(game, "Back");
            Tap(game, "Player level");
            Assert.True(game.Until(() => game.Label("m_AwardName") == "Rising Star"), game.Screen);
            Tap(game, "Award(Clone)");
            Assert.True(game.Until(() => game.Label("m_MainCystal") == "4500"), game.Screen);
            Assert.Null(Program.FindActive("Award(Clone)"));
            game.Restart();
            game.Click("Touch");
            Tap(game, "Vestiges");
            Tap(game, "m_ButtonReward");
            Assert.True(game.Until(() => GData.PlayerParams.m_Awards.Count == 2), game.Screen);
            Assert.False(GData.PlayerParams.IsGetAward(1, false) || GData.PlayerParams.IsGetAward(2, false));
        }
    }

    // The search screen refuses a blank field, the player's own ID and a friend's ID without asking the server.
    [Fact]
    public void IdSearchRefusesBlankOwnAndFriendIds()
    {
        using (var game = AtFriends())
        {
            Tap(game, "IDSearch");
            Tap(game, "Search");
            Assert.True(Says(game, "Please enter an ID."), game.Screen);
            Tap(game, "OK");
            Key(game, "m_IDInput", GData.PlayerParams.m_pInviteId);
            Tap(game, "Search");
            Assert.True(Says(game, "That is your own ID."), game.Screen);
            Tap(game, "OK");
            Key(game, "m_IDInput", "friend1");
            Tap(game, "Search");
            Assert.True(Says(game, "This player is already your friend."), game.Screen);
        }
    }

    // A mail with neither title nor text, or with a filtered word, is not sent; nor is a request
    // accepted while the friend list is full.
    [Fact]
    public void EmptyOrFilteredMailAndAFullFriendListAreRefused()
    {
        using (var game = AtFriends())
        {
            Tap(game, "SendMail");
            Tap(game, "Alice");
            Tap(game, "Send");
            Assert.True(Says(game, "Please write a title or a message."), game.Screen);
            Tap(game, "OK");
            Key(game, "m_SendMailContect", "a<b");
            Tap(game, "Send");
            Assert.True(Says(game, "The mail holds a word that cannot be sent."), game.Screen);
            Tap(game, "OK");
            Tap(game, "Back");
            Tap(game, "Yes");
            Tap(game, "Back");
            for (int i = 0; GData.PlayerParams.m_Friends.Count < GData.PlayerParams.GetFriendLimit(); i++)
                GData.PlayerParams.AddFriend(new M2C_DB_FRIEND_DATA { pFriendID = "f" + i });
            Tap(game, "Mail");
            Tap(game, "Agree");
            Assert.True(Says(game, "Your friend list is full."), game.Screen);
            Assert.False(GData.PlayerParams.m_Friends.ContainsKey("inv-carla"));
        }
    }

    // The award rule: a level award needs the level, a one-time award goes once, the daily login
    // award needs today's login record.
    [Fact]
    public void AwardRulesFollowLevelOnceAndDailyRecords()
    {
        EngineLoop.Reset();
        Program.BuildScene();
        EngineLoop.Step(30);
        var p = new PlayerParams { m_cLevel = 4 };
        Assert.False(p.IsGetAward(2, false));
        p.m_cLevel = 5;
        Assert.True(p.IsGetAward(2, false));
        p.m_Awards.Add(2, new M2C_DB_AWARD_DATA { uAwardID = 2 });
        Assert.False(p.IsGetAward(2, false));
        Assert.False(p.IsGetAward(1, false));
        p.IncAwardCount((byte)_AwardType.AWARD_LOGIN, true);
        Assert.True(p.IsGetAward(1, false));
    }
}
