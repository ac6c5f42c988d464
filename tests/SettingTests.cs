/*
 * Settings tests: each writes a save with given volumes, goes to settings, and drags the jog to
 * change the cursor or a chosen volume. Saved reads a volume back from the decrypted save. Row
 * cuts one setting's lines out of the last dump. Results come in steps of 0.2: two down steps from
 * 1 give 0.6, and one up step from 0 gives 0.2.
 */
using System.Text.RegularExpressions;
using Xunit;

public class SettingTests
{
    /// <summary>
    /// One jog step forward: press, drag right, repeat, release, short wait. JogBack is the mirror
    /// image.
    /// </summary>
    const string Jog = "press 162 350; move 320 350; move 320 350; release; wait 0.1; ";
    const string JogBack = "press 320 350; move 162 350; move 162 350; release; wait 0.1; ";

    /// <summary>
    /// n backward steps in a row; Down(2) is two.
    /// </summary>
    static string Down(int n) => string.Concat(Enumerable.Repeat(JogBack, n));

    // From a save with the given volumes (BGM, SE, voice), go main menu → settings, then the commands.
    static string Play(GamePlayer game, string commands, string volumes = "1, 1, 1")
    {
        // Null volumes skip writing, so the run uses the save an earlier run left.
        if (volumes != null) game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", volumes: volumes);
        string output = game.Run("wait 7; tap SettingButton; wait 1; " + commands);
        Assert.DoesNotContain("Exception", game.Err);
        return output;
    }

    /// <summary>
    /// Takes the number after "mVol_" plus the name; a missing field gives an empty group and
    /// float.Parse throws.
    /// </summary>
    static float Saved(GamePlayer game, string name) => float.Parse(Regex.Match(game.ReadSave(), "\"mVol_" + name + "\":([0-9.Ee-]+)").Groups[1].Value);

    /// <summary>
    /// From the last dump, the row's line plus the following lines that start with at least 12
    /// spaces.
    /// </summary>
    static string Row(string screen, string row) => Regex.Match(screen.Substring(screen.LastIndexOf("scene: ")), row + @"\n( {12}.*\n)*").Value;

    [Fact]
    public void TheJogSetsTheChosenVolumeInStepsAndConfirmingSavesIt()
    {
        using var game = new GamePlayer();
        // Jog moves the cursor to SE and the footer picks it; two steps down then the footer
        // confirm, 1 giving 0.6.
        string screen = Play(game, Jog + "tap DFButton; wait 0.2; show; " + Down(2) + "tap DFButton; wait 0.2; show");
        // Before confirming the SE slider takes taps; after it no slider does.
        Assert.Contains("Slider [tap]", Row(screen.Substring(0, screen.LastIndexOf("scene: ")), "SE_Button"));
        Assert.DoesNotContain("Slider [tap]", screen.Substring(screen.LastIndexOf("scene: ")));
        Assert.Equal(0.6f, Saved(game, "SE"), 3);
        Assert.Equal(1f, Saved(game, "BGM"), 3);
    }

    [Fact]
    public void AtZeroTheMuteMarkShowsAndARestartKeepsTheSavedVolumes()
    {
        using var game = new GamePlayer();
        // Voice 1 after four steps down is 0.2 with no mute mark; one more step gives 0 and the
        // mute mark.
        string screen = Play(game, "tap Voice; wait 0.2; " + Down(4) + "show; " + JogBack + "show; tap Voice; wait 0.2");
        Assert.DoesNotContain("OffIcon", Row(screen.Substring(0, screen.LastIndexOf("scene: ")), "Voice_Button"));
        Assert.Contains("OffIcon <Icon_Mute>", Row(screen, "Voice_Button"));
        Assert.Equal(0f, Saved(game, "Voice"));

        // The second run keeps the first run's save: Voice starts muted, SE doesn't, and one step
        // raises Voice to 0.2.
        screen = Play(game, "show; tap Voice; wait 0.2; " + Jog + "tap DFButton; wait 0.2", null);
        Assert.Contains("OffIcon <Icon_Mute>", Row(screen, "Voice_Button"));
        Assert.DoesNotContain("OffIcon", Row(screen, "SE_Button"));
        Assert.Equal(0.2f, Saved(game, "Voice"), 3);
    }

    [Fact]
    public void DraggingASliderSetsItsStepAndConfirmingSavesIt()
    {
        using var game = new GamePlayer();
        // The SE slider spans x 220 to 580 at y 640; the BGM slider the same at y 800.
        string screen = Play(game, "tap SE; press 570 640; move 400 640; move 222 640; release; tap SE; tap BGM; press 300 800; move 400 800; release; tap BGM; show");
        Assert.Contains("OffIcon <Icon_Mute>", Row(screen, "SE_Button"));
        Assert.Equal(0f, Saved(game, "SE"));
        Assert.Equal(0.4f, Saved(game, "BGM"), 3);
        // A new run with the save kept still shows SE muted.
        Assert.Contains("OffIcon <Icon_Mute>", Row(Play(game, "show", null), "SE_Button"));
    }

    [Fact]
    public void BackGoesToTheMainMenuWithItsCursorOnSettings()
    {
        using var game = new GamePlayer();
        // JogBack then the footer return to main; the footer there reopens settings.
        string screen = Play(game, JogBack + "tap DFButton; wait 1.5; show; tap DFButton; wait 1; show");
        string[] screens = screen.Split("scene: ").Skip(1).ToArray();
        Assert.StartsWith("main", screens[^2]);
        Assert.StartsWith("setting", screens[^1]);
    }
}
