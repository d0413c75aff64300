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
}
