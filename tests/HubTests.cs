using System;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;
using Xunit;

// The hub: home screen and town map, settings and logout, news, the daily login stamp.
public class HubTests
{
    static bool Shows(Game game, string text) { return game.Until(() => game.Screen.Contains(text)); }

    // A touch once the screen is still (no transition, no request waiting), as a user would wait.
    static void Tap(Game game, string name)
    {
        game.Until(() => !MainScreenControll.g_Lock && NowLoading.g_Instance == null && MarkSwitching.g_Instance == null);
        game.Click(name);
    }

    [Fact]
    public void HomeScreenShowsTheMarqueeAndTheTownMapLeadsToSettings()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Vestiges");
            Assert.True(Shows(game, "m_Marquee: Welcome to the ruins!"), game.Screen);
            Tap(game, "TownMap");
            Tap(game, "m_Right");
            Tap(game, "SetWnd");
            Assert.True(Shows(game, "Announcement, SerialCode"), game.Screen);
        }
    }

    [Fact]
    public void NewsListsTheDatedBannersAndOpensAnEntry()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "Announcement");
            Assert.True(Shows(game, "m_Title: New heroes"), game.Screen);
            Assert.DoesNotContain("Thank you for waiting.", game.Screen);
            Tap(game, "1");   // the first entry (row 0 is its date)
            Assert.True(Shows(game, "m_Info: Thank you for waiting."), game.Screen);
        }
    }

    [Fact]
    public void TheFirstVisitOfTheDayStampsTheCalendarOnceAndPaysItsRow()
    {
        using (var game = Game.AtMainScreen(calendar: true))
        {
            Tap(game, "Vestiges");
            // Day 1 of an odd month is row 1 (300 gold), of an even month row 31 (2 crystals).
            bool odd = DateTime.Now.Month % 2 == 1;
            Assert.True(Shows(game, odd ? "m_Description: Gold +300" : "m_Description: Crystals +2"), game.Screen);
            Assert.Equal(odd ? "3300" : "3000", game.Label("m_MainCystal"));
            Assert.Equal(1, GData.PlayerParams.m_AwardRecords[(byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN].Count);
            // Signed today: the settings button only browses the calendar, nothing more is paid.
            Tap(game, "OK");
            Tap(game, "Set");
            Tap(game, "LoginSign");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is LoginSignControl), game.Screen);
            game.Frames(60);
            Assert.Equal(1, GData.PlayerParams.m_AwardRecords[(byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN].Count);
            Assert.DoesNotContain("m_Description", game.Screen);
            // The stamp is kept by the server: after a restart the calendar still opens on it.
            game.Restart();
            GData.gameMainObject.m_bLoginSign = true;
            Tap(game, "Touch");
            Tap(game, "Set");
            Tap(game, "LoginSign");
            Assert.True(game.Until(() => MainScreenControll.g_Instance.m_NowWnd is LoginSignControl), game.Screen);
            Assert.Equal(DateTime.Today, new DateTime(GData.PlayerParams.m_AwardRecords[(byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN].UpdateTime).Date);
        }
    }

    // The table holds 30 days a month: a 31st stamp is kept and pays nothing, and the server runs on.
    [Fact]
    public void TheThirtyFirstStampOfAMonthPaysNothing()
    {
        using (var game = Game.AtMainScreen(calendar: true))
        {
            object record = game.Record;
            var sign = (DB_AWARD_RECORD)record.GetType().GetField("LoginSign").GetValue(record);
            lock (game.Server) { sign.Count = 30; sign.UpdateTime = DateTime.Now.AddDays(DateTime.Now.Day == 1 ? 1 : -1).Ticks; }
            Tap(game, "Vestiges");
            var records = GData.PlayerParams.m_AwardRecords;
            Assert.True(game.Until(() => records.ContainsKey((byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN) && records[(byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN].Count == 31), game.Screen);
            Assert.Equal("3000", game.Label("m_MainCystal"));
            Assert.Equal("70", game.Label("m_MainPoint"));
            Tap(game, "Back");
            Tap(game, "Quest");
            Assert.True(Shows(game, "Greenfield"), game.Screen);
        }
    }

    [Fact]
    public void LogoutReturnsToTheTitleAndTheAccountLogsInAgain()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "Logout");
            game.Find("Touch");
            Tap(game, "Touch");
            Assert.True(game.Until(() => game.Label("m_MainName") == "Tester"), game.Screen);
        }
    }

    // A serial code pays once; an unknown or used code is refused and the window stays usable.
    [Fact]
    public void SerialCodePaysOnceAndRefusesUnknownCodes()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "SerialCode");
            game.Type("m_Serial", "NOPE");
            Tap(game, "Submit");
            Assert.True(game.Until(() => !MainScreenControll.g_Lock), game.Screen);
            Assert.Equal("3000", game.Label("m_MainCystal"));
            game.Type("m_Serial", "welcome");
            Tap(game, "Submit");
            Assert.True(Shows(game, "Gold +500"), game.Screen);
            Assert.Contains("Crystals +5", game.Screen);
            Assert.Equal("3500", game.Label("m_MainCystal"));
            Tap(game, "OK");
            game.Type("m_Serial", "WELCOME");
            Tap(game, "Submit");
            Assert.True(game.Until(() => !MainScreenControll.g_Lock), game.Screen);
            Assert.Equal("3500", game.Label("m_MainCystal"));
        }
    }

    // The continue code takes letters and digits only; a good one comes back with its deadline, and on
    // another device's title screen the ID shown (digits) with that password, not another, restores the account;
    // an unknown ID fails as a code (637), a wrong password as a password (639).
    [Fact]
    public void ContinueCodeChecksThePasswordAndShowsTheDeadline()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "Inherit");
            game.Type("m_Password", "ab-1");
            Tap(game, "Submit");
            Assert.True(Shows(game, "letters and digits"), game.Screen);
            Tap(game, "OK");
            game.Type("m_Password", "ab12");
            Tap(game, "Submit");
            Assert.True(Shows(game, "Password: ab12 / Valid until " + DateTime.Now.AddDays(7).ToString("yyyy/MM/dd")), game.Screen);
            string id = GData.PlayerParams.AddStringPoint(GData.PlayerParams.m_pInviteId);
            Assert.Matches("^[0-9]{1,3}(,[0-9]{3})+$", id);
            game.Restart(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "telrelin-test-" + Guid.NewGuid().ToString("N")));
            Tap(game, "m_ContinueBtn");
            game.Type("m_ContinueCode", "1");
            game.Type("m_ContinuePasswd", "ab12");
            Tap(game, "OK");
            Assert.True(Shows(game, "Restoring the account failed."), game.Screen);
            Tap(game, "OK");
            game.Type("m_ContinueCode", id);
            game.Type("m_ContinuePasswd", "ab13");
            Tap(game, "OK");
            Assert.True(Shows(game, "The password is not correct."), game.Screen);
            Tap(game, "OK");
            game.Type("m_ContinuePasswd", "ab12");
            Tap(game, "OK");
            Assert.True(game.Until(() => game.Label("m_MainName") == "Tester"), game.Screen);
        }
    }

    [Fact]
    public void SystemOptionSwitchesAndIsKept()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "System");
            Assert.True(Shows(game, "State: ON"), game.Screen);
            Tap(game, "Music");
            Assert.Equal(0, PlayerPrefs.GetInt("SystemMusic", 1));
            Assert.Equal("OFF", game.Find("Music").transform.Find("State").GetComponent<UILabel>().text);
        }
    }

    [Fact]
    public void HelpOpensAPageAndATopicAndGoesBack()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "Help");
            Tap(game, "Heroes");
            Tap(game, "Equip");
            Assert.True(Shows(game, "m_Info: Each hero can carry items that add to its strength."), game.Screen);
            Tap(game, "Back");
            Assert.True(Shows(game, "m_Title: PowerUp"), game.Screen);
        }
    }

    // A page runs from its title row to the next page's (the last to the closing row), one topic per two rows.
    [Fact]
    public void HelpPagesEndWhereTheNextBegins()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Set");
            Tap(game, "Help");
            Tap(game, "Basics");
            Assert.True(Shows(game, "m_Title: Mail"), game.Screen);
            Assert.DoesNotContain("Party", game.Screen);
            Assert.DoesNotContain("m_Title: Gold pays", game.Screen);
            Tap(game, "Back");
            Tap(game, "Account");
            Assert.True(Shows(game, "m_Title: Support"), game.Screen);
            Assert.Equal(3, game.Screen.Split("SystemHelpButton(Clone)").Length - 1);
        }
    }

    [Fact]
    public void TappingACalendarDayShowsItsReward()
    {
        using (var game = Game.AtMainScreen(calendar: true))
        {
            Tap(game, "Set");   // the first screen of the day claims the stamp and opens the calendar
            Tap(game, "OK");
            Tap(game, "3");
            Assert.True(Shows(game, "m_Description: Day 3 / " + DayThree(DateTime.Now.Month)), game.Screen);
        }
    }

    // Odd months show table rows 1-30, even months rows 31-60, by the month of the stamp record.
    [Fact]
    public void TheCalendarShowsTheHalfOfTheTableForTheRecordsMonth()
    {
        using (var game = Game.AtMainScreen(calendar: true))
        {
            Tap(game, "Set");
            Tap(game, "OK");
            foreach (int month in new[] { 1, 2 })
            {
                GData.PlayerParams.m_AwardRecords[(byte)DB_AWARD_RECORD.AWARD_TYPE.LOGIN_SIGN].UpdateTime = new DateTime(2026, month, 3).Ticks;
                Tap(game, "Set");
                Tap(game, "LoginSign");
                Tap(game, "3");
                Assert.True(Shows(game, "m_Description: Day 3 / " + DayThree(month)), game.Screen);
                Tap(game, "OK");
            }
        }
    }

    static string DayThree(int month)
    {
        return month % 2 == 1 ? "Received: " + TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._ITEMDATA_>.GetData(3).Name : "Experience +100";
    }

    [Fact]
    public void TheArenaAndBetButtonsShowOnTheHomeScreen()
    {
        using (var game = Game.AtMainScreen())
        {
            Tap(game, "Vestiges");
            Assert.True(Shows(game, "m_PVPButton, m_PointBet"), game.Screen);
            Tap(game, "m_PVPButton");
            Assert.True(Shows(game, "Fight, Edit, Record, Rank"), game.Screen);
        }
    }

    // The arena button needs news entry 3 switched on; the bet button also bets left and the account under five days old.
    [Fact]
    public void TheArenaAndBetButtonsHideWhenSwitchedOffOrOver()
    {
        using (var game = Game.AtMainScreen())
        {
            GData.PlayerParams.m_GovernmentList[3].uPic = 0;
            GData.PlayerParams.m_lCreateTime = DateTime.Now.AddDays(-5).Ticks;
            Tap(game, "Vestiges");
            Assert.True(Shows(game, "m_Marquee"), game.Screen);
            Assert.DoesNotContain("m_PVPButton", game.Screen);
            Assert.DoesNotContain("m_PointBet", game.Screen);
            GData.PlayerParams.m_GovernmentList[3].uPic = 2;
            GData.PlayerParams.m_lCreateTime = DateTime.Now.Ticks;
            GData.PlayerParams.m_cPointBetTimes = 5;
            Tap(game, "Set");
            Tap(game, "Vestiges");
            Assert.True(Shows(game, "m_PVPButton"), game.Screen);
            Assert.DoesNotContain("m_PointBet", game.Screen);
        }
    }
}
