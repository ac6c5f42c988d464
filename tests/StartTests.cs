/*
 * Starts the player with no save and checks the logo, then the tutorial after 7 s; with a save,
 * Skip on the logo leads to the main menu.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FreshStartShowsTheLogoThenTheTutorial()
    {
        using var game = new GamePlayer();
        string screen = game.Run("show; wait 7; show");
        Assert.StartsWith("scene: init", screen);
        Assert.Contains("Logo1 <Logo1>", screen);
        Assert.Contains("scene: tutorial", screen);
        Assert.DoesNotContain("Exception", game.Err);
    }

    [Fact]
    public void TapOnTheLogoWithASaveGoesToTheMainMenu()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001");
        // The main dump is cut from the first "scene: main" on.
        string screen = game.Run("wait 0.5; tap SkipButton; wait 1.4; show; wait 0.3; show");
        Assert.StartsWith("scene: init", screen);
        string main = screen.Substring(screen.IndexOf("scene: main"));
        Assert.Contains("MissionButton <Menu_Mission> [tap]", main);
        Assert.Contains("DFButton <DFButton> [tap]", main);
        Assert.DoesNotContain("Exception", game.Err);
    }
}
