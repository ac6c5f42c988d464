/*
 * Help screen tests: each writes a save made after the tutorial, waits 7 s from start, taps Help,
 * then runs its commands. Rows pulls the label of each help row from a dump. The optional language
 * goes to GamePlayer.Run, which sets LANG and LC_ALL. That is how the Spanish test gets a Spanish
 * table and images.
 */
using System.Text.RegularExpressions;
using Xunit;

public class HelpTests
{
    /// <summary>
    /// Press, drag right to x 320, repeat the same point, then release: the drag MainMenuTests'
    /// Step2 begins, stopped at 320.
    /// </summary>
    const string Jog = "press 162 350; move 320 350; move 320 350; release; wait 0.1";

    // Start from a save made after the tutorial, go main menu → help, then the commands.
    static string Play(GamePlayer game, string commands, string lang = null)
    {
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001");
        // Scene null means the normal start, with no --scene.
        string output = game.Run("wait 7; tap HelpButton; wait 1; " + commands, null, lang);
        Assert.DoesNotContain("Exception", game.Err);
        return output;
    }

    static string[] Screens(string output) => output.Split("scene: ").Skip(1).ToArray();

    /// <summary>
    /// Matches a row named three digits plus "_help", or TutorialButton, with its Label on the next
    /// line. The text is captured lazily up to the closing quote, so "000_help &lt;Button_Help&gt;
    /// [tap]\n  Label "Battle"" gives "Battle".
    /// </summary>
    static string[] Rows(string screen) => Regex.Matches(screen, @"(?:\d{3}_help|TutorialButton) <Button_Help> \[tap\]\n\s+Label ""(.*?)""").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public void ListShowsTheTitlesThenTutorialAndBack()
    {
        using var game = new GamePlayer();
        string screen = Play(game, "show");
        Assert.StartsWith("scene: help", screen);
        Assert.Equal(new[] { "Battle", "Team", "Summon", "Fusion", "TUTORIAL" }, Rows(screen));
        Assert.Contains("BackButton <Button_Back> [tap]", screen);
    }

    [Fact]
    public void ATitleOpensItsPageWithDecodedTextAndImage()
    {
        using var game = new GamePlayer();
        // 003_help is the fourth row, Fusion. The dump prints the text's line break as a literal
        // \n.
        string screen = Screens(Play(game, "tap 003_help; wait 1; show"))[^1];
        Assert.Contains("TitleLabel \"Fusion\"", screen);
        Assert.Contains("DetailLabel \"Tiles with a cross fill the gauge of a main partner.\\nWhen it is full, tap the partner", screen);
        Assert.Contains("HelpImage_3(Clone) <HelpImage_en_3>", screen);
    }

    [Fact]
    public void TheJogMovesThePageCursorToBackAndTheFooterReturnsToTheList()
    {
        using var game = new GamePlayer();
        // After two footer taps the second-to-last dump is the Battle page. The jog then moves the
        // cursor, and the footer returns to the five-row list.
        string[] screens = Screens(Play(game, "tap DFButton; wait 1; tap DFButton; wait 1; show; " + Jog + "; tap DFButton; wait 1; show"));
        Assert.Contains("TitleLabel \"Battle\"", screens[^2]);
        Assert.Equal(5, Rows(screens[^1]).Length);
    }

    [Fact]
    public void BackFromAPageReturnsToTheListAtTheSameTitle()
    {
        using var game = new GamePlayer();
        // Opens Summon, goes back to the list with the footer, then reopens Summon with the
        // footer: the cursor stayed on it.
        string[] screens = Screens(Play(game, "tap 002_help; wait 1; tap DFButton; wait 1; show; tap DFButton; wait 1; show"));
        Assert.Equal(5, Rows(screens[^2]).Length);
        Assert.Contains("TitleLabel \"Summon\"", screens[^1]);
    }

    [Fact]
    public void BackGoesToTheMainMenuWithItsCursorOnHelp()
    {
        using var game = new GamePlayer();
        // Back reaches the main menu, and the footer there reopens help.
        string[] screens = Screens(Play(game, "tap BackButton; wait 1.5; show; tap DFButton; wait 1; show"));
        Assert.StartsWith("main", screens[^2]);
        Assert.StartsWith("help", screens[^1]);
        Assert.Equal(5, Rows(screens[^1]).Length);
    }

    [Fact]
    public void WithSpanishAsTheSystemLanguageTheSpanishTableAndImagesAreUsed()
    {
        using var game = new GamePlayer();
        // The row titles are read from the list dump, before 000_help opens the first page.
        string[] screens = Screens(Play(game, "show; tap 000_help; wait 1; show", "es_ES.UTF-8"));
        Assert.Equal(new[] { "Batalla", "Equipo", "Invocar", "Fusión", "TUTORIAL" }, Rows(screens[^2]));
        Assert.Contains("DetailLabel \"Toca las fichas brillantes antes de que se apaguen.\\nUn toque rápido golpea más fuerte, uno", screens[^1]);
        Assert.Contains("<HelpImage_sp_0>", screens[^1]);
    }
}
