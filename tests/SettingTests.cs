using System.Text.RegularExpressions;
using Xunit;

public class SettingTests
{
    const string Jog = "press 162 350; move 320 350; move 320 350; release; wait 0.1; ";
    const string JogBack = "press 320 350; move 162 350; move 162 350; release; wait 0.1; ";

    static string Down(int n) => string.Concat(Enumerable.Repeat(JogBack, n));

    // From a save with the given volumes (BGM, SE, voice), go main menu → settings, then the commands.
    static string Play(GamePlayer game, string commands, string volumes = "1, 1, 1")
    {
        if (volumes != null) game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", volumes: volumes);
        string output = game.Run("wait 7; tap SettingButton; wait 1; " + commands);
        Assert.DoesNotContain("Exception", game.Err);
        return output;
    }

    static float Saved(GamePlayer game, string name) => float.Parse(Regex.Match(game.ReadSave(), "\"mVol_" + name + "\":([0-9.Ee-]+)").Groups[1].Value);

    static string Row(string screen, string row) => Regex.Match(screen.Substring(screen.LastIndexOf("scene: ")), row + @"\n( {12}.*\n)*").Value;

    [Fact]
    public void TheJogSetsTheChosenVolumeInStepsAndConfirmingSavesIt()
    {
        using var game = new GamePlayer();
        string screen = Play(game, Jog + "tap DFButton; wait 0.2; show; " + Down(2) + "tap DFButton; wait 0.2; show");
        Assert.Contains("Slider [tap]", Row(screen.Substring(0, screen.LastIndexOf("scene: ")), "SE_Button"));
        Assert.DoesNotContain("Slider [tap]", screen.Substring(screen.LastIndexOf("scene: ")));
        Assert.Equal(0.6f, Saved(game, "SE"), 3);
        Assert.Equal(1f, Saved(game, "BGM"), 3);
    }

    [Fact]
    public void AtZeroTheMuteMarkShowsAndARestartKeepsTheSavedVolumes()
    {
        using var game = new GamePlayer();
        string screen = Play(game, "tap Voice; wait 0.2; " + Down(4) + "show; " + JogBack + "show; tap Voice; wait 0.2");
        Assert.DoesNotContain("OffIcon", Row(screen.Substring(0, screen.LastIndexOf("scene: ")), "Voice_Button"));
        Assert.Contains("OffIcon <Icon_Mute>", Row(screen, "Voice_Button"));
        Assert.Equal(0f, Saved(game, "Voice"));

        screen = Play(game, "show; tap Voice; wait 0.2; " + Jog + "tap DFButton; wait 0.2", null);
        Assert.Contains("OffIcon <Icon_Mute>", Row(screen, "Voice_Button"));
        Assert.DoesNotContain("OffIcon", Row(screen, "SE_Button"));
        Assert.Equal(0.2f, Saved(game, "Voice"), 3);
    }

    [Fact]
    public void BackGoesToTheMainMenuWithItsCursorOnSettings()
    {
        using var game = new GamePlayer();
        string screen = Play(game, JogBack + "tap DFButton; wait 1.5; show; tap DFButton; wait 1; show");
        string[] screens = screen.Split("scene: ").Skip(1).ToArray();
        Assert.StartsWith("main", screens[^2]);
        Assert.StartsWith("setting", screens[^1]);
    }

    [Fact]
    public void VolumesRoundToSixStepsOfOneFifth()
    {
        VolumeSlider slider = new VolumeSlider();
        Assert.Equal(new[] { 0, 0, 1, 3, 4, 5 }, new[] { 0f, 0.19f, 0.2f, 0.65f, 0.99f, 1f }.Select(slider.GetIndexByStep));
        Assert.Equal(new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f, 0f }, new[] { 0, 1, 2, 3, 4, 5, 6 }.Select(slider.GetStepByIndex));
    }
}
