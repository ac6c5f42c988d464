/*
 * Summon tests: Code turns a string of cell letters into a held press on the DF button plus one
 * touch per letter. Scan writes a save, skips the logo and goes through reload into summon with or
 * without a card. Checks read the dumps and the decrypted save: a right code unlocks its creature,
 * a wrong one fails and clears, and a partial one times out. Two tests go through the collection
 * instead and check the model's scale slider and that showing unlocks nothing.
 */
using Xunit;

public class SummonTests
{
    // Card grid (Screen 640x960, 326 dpi): 8x6 cells from (76, 294) to (564, 666); upper left A, upper right B,
    // lower left C, lower right D. Finger 0 holds the DF button while a second finger taps.
    static readonly Dictionary<char, string> Cell = new() { ['A'] = "200 570", ['B'] = "440 570", ['C'] = "200 390", ['D'] = "440 390" };

    /// <summary>
    /// "AB" gives "press 320 72; touch 200 570; touch 440 570; ". Finger 0 stays down until a later
    /// release.
    /// </summary>
    static string Code(string code) => "press 320 72; " + string.Concat(code.Select(c => "touch " + Cell[c] + "; "));

    // A save made after the tutorial, the logo skipped, main menu → reload → with or without a card, loader gone.
    static string Scan(GamePlayer game, string commands, string have = "DF-001", string button = "FromCardButton")
    {
        game.WriteSave("DF-001 - - - - - - - - - -", have);
        // The button chooses the card route; 3 s then pass before the commands.
        string output = game.Run($"tap SkipButton; wait 2.5; tap ReloadButton; wait 0.6; tap {button}; wait 3; " + commands);
        Assert.DoesNotContain("Exception", game.Err);
        return output;
    }

    static string[] Screens(string output) => output.Split("scene: ").Skip(1).ToArray();

    [Fact]
    public void CardCodeSummonsTheCreatureUnlocksItAndBackGoesToTheMainMenu()
    {
        using var game = new GamePlayer();
        // BACD: the result, then after 9 s the creature DF-075, then release, Back and main.
        string[] s = Screens(Scan(game, Code("BACD") + "show; wait 9; show; release; tap BackButton; wait 1.5; show"));
        Assert.Contains("ResultLabel \"SUCCESS\"", s[0]);
        Assert.Contains("2D_DF-075 <Detail_DF-075>", s[1]);
        Assert.DoesNotContain("ScanUI", s[1]);
        Assert.StartsWith("main\n", s[2]);
        foreach (string list in new[] { "mHaveIdList", "mGetIdList", "mSummonIdList" })
            Assert.Contains("\"" + list + "\":[\"DF-001\",\"DF-075\"]", game.ReadSave());
    }

    [Fact]
    public void ASecondSummonOfTheSameCodeShowsItWithoutAdding()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001 DF-075");
        // The decrypted save before the run, compared after it for equality.
        string save = game.ReadSave();
        string[] s = Screens(Scan(game, Code("BACD") + "wait 9; show", "DF-001 DF-075"));
        Assert.Contains("2D_DF-075 <Detail_DF-075>", s[^1]);
        Assert.Equal(save, game.ReadSave());
    }

    [Fact]
    public void WrongCodeFailsClearsAndAnotherTryWorks()
    {
        using var game = new GamePlayer();
        // Wrong code, then 3.5 s later cleared with the back button again, then a right code.
        string[] s = Screens(Scan(game, Code("ACDB") + "show; wait 3.5; show; " + Code("AAAC") + "show"));
        Assert.Contains("ResultLabel \"FAILED\"", s[0]);
        Assert.DoesNotContain("SummonBackButton", s[0]);
        Assert.Contains("TouchNoSprite <1>", s[1]);
        Assert.Contains("SummonBackButton <BackButton> [tap]", s[1]);
        Assert.DoesNotContain("ResultLabel", s[1]);
        Assert.Contains("ResultLabel \"SUCCESS\"", s[2]);
    }

    [Fact]
    public void PartialCodeTimesOutAndClears()
    {
        using var game = new GamePlayer();
        // Two of the code's cells touched; the mark still shows <3> after 5 s and <1> after 4 s
        // more.
        string[] s = Screens(Scan(game, Code("AB") + "show; wait 5; show; wait 4; show"));
        Assert.Contains("TouchNoSprite <3>", s[0]);
        Assert.Contains("TouchNoSprite <3>", s[1]);
        Assert.Contains("TouchNoSprite <1>", s[2]);
    }

    [Fact]
    public void TapsWithoutTheHeldButtonEnterNothing()
    {
        using var game = new GamePlayer();
        // Touches with no press on the DF button first.
        string output = Scan(game, "touch 200 570; touch 200 570; show");
        Assert.Contains("TouchNoSprite <1>", output);
    }

    [Fact]
    public void WithoutACardTheCardPictureShowsAndTheCodeWorks()
    {
        using var game = new GamePlayer();
        string[] s = Screens(Scan(game, "show; " + Code("AAAC") + "show", button: "WithoutCardButton"));
        Assert.Contains("CardSprite <DF_CARD_425-669_001>", s[0]);
        Assert.Contains("ResultLabel \"SUCCESS\"", s[1]);
    }

    [Fact]
    public void DraggingTheScaleSliderScalesTheModel()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-002 - - - - - - - - - -", "DF-002");
        // The slider spans x 128 to 512 at y 768 and starts at the middle, the model's scale 1.5.
        string[] s = Screens(game.Run("tap SkipButton; wait 2.5; tap CollectionButton; wait 1; tap 000_Collection; wait 1; tap ShowButton; wait 10; show; "
            + "press 320 768; move 500 768; release; show; press 130 768; release; show"));
        Assert.Contains("DF-002(Clone) [tap] (scale 1.5)", s[^3]);
        Assert.Contains("DF-002(Clone) [tap] (scale 2.203)", s[^2]);
        Assert.Contains("DF-002(Clone) [tap] (scale 0.758)", s[^1]);
        Assert.DoesNotContain("Exception", game.Err);
    }

    [Fact]
    public void ShowFromACollectionDetailUnlocksNothingTapsTheCreatureAndGoesBack()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-002 - - - - - - - - - -", "DF-002");
        string save = game.ReadSave();
        string output = game.Run("tap SkipButton; wait 2.5; tap CollectionButton; wait 1; tap 000_Collection; wait 1; tap ShowButton; wait 10; show; "
            + "tap DF-002(Clone); wait 2; tap BackButton; wait 1.5; show");
        string[] s = Screens(output);
        Assert.Contains("DF-002(Clone) [tap]", s[^2]);
        // Checked on the whole output, so no command in the run may print this.
        Assert.DoesNotContain("takes no tap", output);
        Assert.StartsWith("collection\n", s[^1]);
        Assert.Contains("DetailSprite <Detail_DF-002>", s[^1]);
        Assert.Equal(save, game.ReadSave());
        Assert.DoesNotContain("Exception", game.Err);
    }
}
