/*
 * Main menu tests: each writes a save made after the tutorial, taps Skip on the logo, waits 2.5 s,
 * then runs its commands. Checks read the last dump, or several dumps counted from the end, and
 * they require standard error without "Exception".
 */
using Xunit;

public class MainMenuTests
{
    // Start as a player does: a save made after the tutorial, a tap on the logo, then the main menu.
    static string Menu(GamePlayer game, string commands)
    {
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001");
        return game.Run("tap SkipButton; wait 2.5; " + commands);
    }

    /// <summary>
    /// From the last "scene: " to the end; LastIndexOf gives -1 when there is none, and Substring
    /// then throws.
    /// </summary>
    static string Last(string screen) => screen.Substring(screen.LastIndexOf("scene: "));

    /// <summary>
    /// Press, drag right to x 320 then 478, repeat that point, release; the test names call this
    /// two steps of the jog dial.
    /// </summary>
    const string Step2 = "press 162 350; move 320 350; move 478 350; move 478 350; release; ";

    [Fact]
    public void EachIconOpensItsScene()
    {
        foreach (string name in new[] { "Mission", "Setting" })
        {
            using var game = new GamePlayer();
            // The scene name is the icon name lowercased, for example "Mission" gives "scene:
            // mission".
            Assert.StartsWith("scene: " + name.ToLower() + "\n", Last(Menu(game, $"tap {name}Button; wait 0.6; show")));
            Assert.DoesNotContain("Exception", game.Err);
        }
    }

    [Fact]
    public void JogDialMovesOneIconAStepAndTheFooterOpensIt()
    {
        using var game = new GamePlayer();
        string screen = Menu(game, Step2 + "tap DFButton; wait 0.6; show");
        Assert.StartsWith("scene: team\n", Last(screen));
        Assert.DoesNotContain("Exception", game.Err);
    }

    [Fact]
    public void ReloadSubMenuBackThenFromCard()
    {
        using var game = new GamePlayer();
        // Reload opens a sub menu, Back closes it, then the footer reopens it and From card starts
        // summon.
        string screen = Menu(game, "tap ReloadButton; wait 0.6; show; tap BackButton; wait 0.6; show; tap DFButton; wait 0.6; tap FromCardButton; wait 2; show");
        // Without Skip(1); indices from the end are unaffected.
        string[] shows = screen.Split("scene: ");
        Assert.Contains("FromCardButton <Button_FromCard> [tap]", shows[^3]);
        // While the reload panel is open the Mission icon takes no taps, so its line ends right
        // after the sprite.
        Assert.Contains("MissionButton <Menu_Mission>\n", shows[^3]);
        Assert.DoesNotContain("ReloadPanel", shows[^2]);
        Assert.Contains("MissionButton <Menu_Mission> [tap]", shows[^2]);
        Assert.StartsWith("summon\n", shows[^1]);
        // Coming from the card choice, the card picture is absent.
        Assert.DoesNotContain("DF_CARD_425-669_001", shows[^1]);
        Assert.DoesNotContain("Exception", game.Err);
    }

    [Fact]
    public void FooterInTheSubMenuOpensTheChoiceUnderTheCursor()
    {
        using var game = new GamePlayer();
        // One jog step in the sub menu, then the footer: the summon scene opens with the card
        // picture.
        string screen = Menu(game, "tap ReloadButton; wait 0.6; press 162 350; move 320 350; move 320 350; release; tap DFButton; wait 2; show");
        Assert.StartsWith("scene: summon\n", Last(screen));
        Assert.Contains("CardSprite <DF_CARD_425-669_001>", screen);
        Assert.DoesNotContain("Exception", game.Err);
    }

    [Fact]
    public void SecondTapWhileAChoiceIsUnderWayDoesNothing()
    {
        using var game = new GamePlayer();
        // Mission is tapped first, and the Team and footer taps that follow must not change where
        // it goes.
        string screen = Menu(game, "tap MissionButton; tap TeamButton; tap DFButton; wait 0.6; show");
        Assert.StartsWith("scene: mission\n", Last(screen));
        Assert.DoesNotContain("Exception", game.Err);
    }
}
