/*
 * Drives the collection screen from a save whose obtained list holds DF-010, DF-001, DF-003 and
 * DF-001 again. Play goes from the main menu into the collection before the test's commands. Jog
 * drags right from x 162 to 320 across the list and JogBack drags back, moving the cursor one way
 * or the other. Icons reads the sprite names of the numbered list items, and Last keeps the text
 * from the final scene marker on.
 */
using System.Text.RegularExpressions;
using Xunit;

public class CollectionTests
{
    const string Jog = "press 162 350; move 320 350; move 320 350; release; wait 0.1";
    const string JogBack = "press 320 350; move 162 350; move 162 350; release; wait 0.1";

    // Start from a save with DF-001 owned and four obtained creatures, go main menu → collection, then the commands.
    static string Play(GamePlayer game, string commands)
    {
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", got: "DF-010 DF-001 DF-003 DF-001");
        string output = game.Run("wait 7; tap CollectionButton; wait 2; " + commands);
        Assert.DoesNotContain("Exception", game.Err);
        return output;
    }

    /// <summary>
    /// For example, "000_Collection &lt;Icon_DF-001_Red_120&gt;" yields "Icon_DF-001_Red_120".
    /// </summary>
    static string[] Icons(string screen) => Regex.Matches(screen, @"\d{3}_Collection <(.*?)>").Select(m => m.Groups[1].Value).ToArray();

    static string Last(string output) => output.Substring(output.LastIndexOf("scene: "));

    [Fact]
    public void ListShowsEachObtainedCreatureOnceInIdOrder()
    {
        using var game = new GamePlayer();
        string screen = Play(game, "show");
        Assert.StartsWith("scene: collection", screen);
        // The duplicate DF-001 shows once, and the entries are sorted by id whatever their saved
        // order.
        Assert.Equal(new[] { "Icon_DF-001_Red_120", "Icon_DF-003_Green_120", "Icon_DF-010_Blue_120" }, Icons(screen));
    }

    [Fact]
    public void JogMovesTheCursorAndTheButtonOpensThatDetail()
    {
        using var game = new GamePlayer();
        // From the first creature, one jog lands on DF-003, the second in id order.
        string screen = Last(Play(game, Jog + "; tap DFButton; wait 1; show"));
        Assert.Contains("DetailSprite <Detail_DF-003>", screen);
        Assert.Contains("AttributeIcon <Object_Nature>", screen);
        Assert.Contains("NameLabel \"Bomek\"", screen);
        Assert.Contains("HPLabel \"121\"", screen);
        Assert.Contains("ATKLabel \"45\"", screen);
        Assert.Contains("DEFLabel \"29\"", screen);
        Assert.Contains("DFLabel \"×\"", screen);
        Assert.DoesNotContain("Icon3D", screen);
    }

    [Fact]
    public void DetailBackReturnsToTheListAtTheSameCreature()
    {
        using var game = new GamePlayer();
        // 002_Collection is the third item, DF-010. After Back, DFButton opens DF-010 again, so
        // the cursor stayed on it.
        string output = Play(game, "tap 002_Collection; wait 1; show; tap BackButton; wait 1; show; tap DFButton; wait 1; show");
        string[] screens = output.Split("scene: ").Skip(1).ToArray();
        Assert.Contains("DFLabel \"○\"", screens[^3]);
        Assert.Equal(3, Icons(screens[^2]).Length);
        Assert.Contains("DetailSprite <Detail_DF-010>", screens[^1]);
    }

    [Fact]
    public void ShowDisplaysTheCreatureAndItsBackReturnsToTheDetail()
    {
        using var game = new GamePlayer();
        string output = Play(game, "tap 000_Collection; wait 1; tap ShowButton; wait 10; show; tap BackButton; wait 2; show");
        string[] screens = output.Split("scene: ").Skip(1).ToArray();
        Assert.StartsWith("summon", screens[^2]);
        Assert.Contains("2D_DF-001 <Detail_DF-001>", screens[^2]);
        Assert.StartsWith("collection", screens[^1]);
        Assert.Contains("NameLabel \"Borix\"", screens[^1]);
    }

    [Fact]
    public void BackGoesToTheMainMenuWithItsCursorKept()
    {
        using var game = new GamePlayer();
        // Jogging back from the first creature makes DFButton lead to the main menu. The main
        // menu's DFButton then returns to a list of the same three.
        string output = Play(game, JogBack + "; tap DFButton; wait 2; show; tap DFButton; wait 2; show");
        string[] screens = output.Split("scene: ").Skip(1).ToArray();
        Assert.StartsWith("main", screens[^2]);
        Assert.StartsWith("collection", screens[^1]);
        Assert.Equal(3, Icons(screens[^1]).Length);
    }

    [Fact]
    public void WithNothingObtainedTheListIsEmptyAndBackWorks()
    {
        using var game = new GamePlayer();
        // No save is written here, and the run starts straight in the collection scene.
        string output = game.Run("wait 1; show; tap BackButton; wait 1; show", "collection");
        Assert.Empty(Icons(output));
        Assert.Contains("BackButton", output);
        Assert.StartsWith("scene: main", Last(output));
        Assert.DoesNotContain("Exception", game.Err);
    }
}
