/*
 * Plays the tutorial through GamePlayer with fixed taps and waits, and checks the scene dumps,
 * stderr and the save. The tests cover a first run, which grants the first creature and ends at
 * the main menu, and a run opened from help, which leaves the save as it was and returns there.
 * The last two check step timing: a step ignores taps until it ends and shows its result only
 * after its tween.
 */
using Xunit;

public class TutorialTests
{
    // Each step ends within 3.5 s (the longest, the fusion show, takes 3 s).
    static string Taps(int n) => string.Concat(Enumerable.Repeat("tap TapButton; wait 3.5; ", n));

    [Fact]
    public void FirstRunGrantsTheFirstCreatureAndShowsItsSummonThenTheMainMenu()
    {
        using var game = new GamePlayer();
        // The first wait lets the opening scene load; twelve steps and one more tap with a longer
        // wait reach the summon scene, and Back leads to the main menu.
        string screens = game.Run("wait 8; show; " + Taps(12) + "show; tap TapButton; wait 5; show; tap BackButton; wait 3; show");
        Assert.StartsWith("scene: tutorial", screens);
        Assert.Contains("\"mDeckIdList\":[\"DF-001\",\"\"", game.ReadSave());
        foreach (string list in new[] { "mHaveIdList", "mGetIdList", "mSummonIdList" })
            Assert.Contains("\"" + list + "\":[\"DF-001\"]", game.ReadSave());
        Assert.Contains("<Screen_Battle_DigiFusion8>", screens);
        Assert.Contains("Victory", screens);
        // [^2..] keeps the last two dumps, the summon scene and then the main menu.
        string[] last = screens.Split("scene: ")[^2..];
        Assert.StartsWith("summon", last[0]);
        Assert.Contains("DF-001", last[0]);
        Assert.StartsWith("main", last[1]);
        Assert.DoesNotContain("Exception", game.Err);

        // A second run on the same save starts at the main menu and does not add DF-001 again.
        Assert.StartsWith("scene: main", game.Run("wait 8; show"));
        Assert.Contains("\"mHaveIdList\":[\"DF-001\"]", game.ReadSave());
    }

    [Fact]
    public void FromHelpGrantsNothingAndReturnsToHelpOnTutorial()
    {
        using var game = new GamePlayer();
        // The save already holds DF-002, so any grant from this run would make the final save
        // differ from save.
        game.WriteSave("DF-002 - - - - - - - - - -", "DF-002");
        string save = game.ReadSave();
        string screens = game.Run("wait 8; tap HelpButton; wait 3; tap TutorialButton; wait 4; show; " + Taps(13) + "show; tap DFButton; wait 3; show");
        string[] last = screens.Split("scene: ")[^3..];
        Assert.StartsWith("tutorial", last[0]);
        Assert.StartsWith("help", last[1]);
        Assert.Contains("TUTORIAL", last[1]);
        // The cursor is back on TUTORIAL: the DF button opens the tutorial again.
        Assert.StartsWith("tutorial", last[2]);
        Assert.Equal(save, game.ReadSave());
        Assert.DoesNotContain("Exception", game.Err);
    }

    [Fact]
    public void TapWhileAStepRunsIsIgnored()
    {
        using var game = new GamePlayer();
        // The second tap comes at once, while the first step runs, and the runner reports
        // TapButton as inactive.
        string screens = game.Run("wait 8; tap TapButton; tap TapButton; wait 3.5; show");
        Assert.Contains("tap: no active object TapButton", screens);
        Assert.Contains("Hand <Hand>", screens);
        // Only one step has run: the Hand appears but the Card does not.
        Assert.DoesNotContain("Card <Card>", screens);
    }

    [Fact]
    public void AStepWaitsForItsTweenToEnd()
    {
        using var game = new GamePlayer();
        string during = game.Run("wait 8; tap TapButton; wait 0.3; show; wait 0.4; show");
        // The text is cut at the last scene header, so first holds the dump at 0.3 s and last the
        // one at 0.7 s.
        string first = during.Substring(0, during.LastIndexOf("scene:")), last = during.Substring(during.LastIndexOf("scene:"));
        Assert.Contains("<Screen_Main>", first);
        Assert.DoesNotContain("Hand", first);
        Assert.Contains("MenuScreen <Screen_Reload>", last);
        Assert.Contains("Hand <Hand>", last);
        Assert.DoesNotContain("TapButton", last);
    }
}
