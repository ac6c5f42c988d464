/*
 * Mission screen tests: each writes a save at a given progress and level, goes from the logo
 * through the main menu to MISSION, then returns the dumps. The first element of the result is the
 * first show. Block cuts one object and its children out of a dump by indentation, and Count
 * counts literal matches. Together they check stars, New marks and buttons for a single stage or
 * mission row.
 */
using System.Text.RegularExpressions;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// Same two-step jog as in MainMenuTests.
    /// </summary>
    const string Step2 = "press 162 350; move 320 350; move 478 350; move 478 350; release; ";

    // A save at progress `mission` (the next mission to clear), then start → main menu → MISSION; returns each `show`.
    static string[] Play(GamePlayer game, int mission, string commands, int level = 1)
    {
        // Deck entries 0 to 2 fill the main slots and later entries the sub slots, so DF-004 at
        // entry 3 lands in sub_0.
        game.WriteSave("DF-001 DF-002 - DF-004 - - - - - - -", "DF-001 DF-002 DF-004", level, 0, mission);
        string output = game.Run("tap SkipButton; wait 2.5; tap MissionButton; wait 1.5; " + commands);
        Assert.DoesNotContain("Exception", game.Err);
        // [1..] drops the text before the first dump.
        return output.Split("scene: ")[1..];
    }

    // The object's line and the lines of its children.
    static string Block(string screen, string name)
    {
        string[] lines = screen.Split('\n');
        // First line whose trimmed text starts with the name; a name that is also the prefix of an
        // earlier line's name would match that line instead.
        int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name));
        // A missing object gives "", so counts on it are 0.
        if (i < 0) return "";
        // Indent is the count of leading whitespace. For a line "  0004" it is 2; later lines with
        // more indent are children, and the first line with indent 2 or less ends the block.
        int indent = lines[i].Length - lines[i].TrimStart().Length, j = i + 1;
        while (j < lines.Length && lines[j].Length - lines[j].TrimStart().Length > indent) j++;
        return string.Join("\n", lines[i..j]);
    }

    /// <summary>
    /// Regex.Escape makes the word literal, and the matches don't overlap.
    /// </summary>
    static int Count(string text, string word) => Regex.Matches(text, Regex.Escape(word)).Count;

    [Fact]
    public void StageListShowsUnlockedStagesAndBackKeepsTheCursor()
    {
        using var game = new GamePlayer();
        // At progress 20: list, Cinder Ridge, Back, footer reopening it, Back twice to main, then
        // the footer to MISSION.
        string[] s = Play(game, 20, "show; tap 001Cinder Ridge; wait 1; show; tap BackButton; wait 1; tap DFButton; wait 1; show; "
            + "tap BackButton; wait 1; tap BackButton; wait 1.5; show; tap DFButton; wait 1; show");
        // Four stages are open, a later one is absent, and only Dusk Marsh carries the New mark.
        Assert.Equal(4, Count(s[0], "<Zone_Button>"));
        Assert.DoesNotContain("Ember Vale", s[0]);
        Assert.Equal(2, Count(Block(s[0], "000Dusk Marsh"), "Zone_Star"));
        Assert.Contains("NewSprite <New>", Block(s[0], "000Dusk Marsh"));
        Assert.Equal(1, Count(s[0], "NewSprite"));
        Assert.Contains("StageLabel \"Cinder Ridge\"", s[1]);
        // The footer reopened the same stage, so the cursor was kept.
        Assert.Contains("StageLabel \"Cinder Ridge\"", s[2]);
        Assert.StartsWith("main\n", s[3]);
        // From the main menu the footer returns to the mission index.
        Assert.Contains("MissionIndexPanel", s[4]);
    }

    [Fact]
    public void MissionListOpensTheTopWhoseStoryLeadsToTheStart()
    {
        using var game = new GamePlayer();
        // Progress 9: Brine Coast's missions, one mission, its story, Back, footer, Go, then dumps
        // at once and after 3 s.
        string[] s = Play(game, 9, "tap 000Brine Coast; wait 1; show; tap 0022; wait 1; show; tap BackButton; wait 1; tap DFButton; wait 1; "
            + "tap GoButton; wait 1; show; wait 3; show");
        // Rows "0004", the newest, and "0031" of the mission list.
        string newest = Block(s[0], "0004"), first = Block(s[0], "0031");
        Assert.Equal(4, Count(s[0], "<Area_Button>"));
        Assert.Equal(4, Count(newest, "Area_Star"));
        Assert.Contains("NewSprite", newest);
        Assert.DoesNotContain("attribute_2", newest);
        Assert.Equal(1, Count(first, "Area_Star"));
        Assert.DoesNotContain("attribute_0", first);
        Assert.Contains("attribute_1", first);
        Assert.Contains("StageLabel \"Brine Coast\"", s[1]);
        Assert.Contains("BG <BG_Stage02>", s[1]);
        Assert.Contains("BossSprite <Detail_DF-044> [tap]", s[1]);
        Assert.Contains("MissionStoryPanel(Clone)", s[2]);
        Assert.Contains("BossSprite <Detail_DF-044>", s[2]);
        Assert.Contains("StoryLabel \"WARNING", s[2]);
        Assert.Contains("MissionStartPanel", s[3]);
        // After 3 s the start panel shows two mission stars.
        Assert.Equal(2, Count(Block(s[3], "StarsMission"), "Area_Star"));
    }

    [Fact]
    public void MissionStartShowsTheDeckAndOpensTeamAndBattle()
    {
        using var game = new GamePlayer();
        // Level 2 here; the mission is opened through the boss sprite.
        string[] s = Play(game, 9, "tap 000Brine Coast; wait 1; tap 0004; wait 1; tap BossSprite; wait 4; show; "
            + "tap DeckButton; wait 1; show; tap BackButton; wait 1; show; tap BattleButton; wait 9; show", 2);
        Assert.Contains("StageLabel \"Brine Coast\"", s[0]);
        Assert.Equal(1, Count(Block(s[0], "StarsStage"), "Zone_Star"));
        Assert.Equal(4, Count(Block(s[0], "StarsMission"), "Area_Star"));
        Assert.DoesNotContain("attribute_2", s[0]);
        // Empty deck entries show Null icons; at level 2 sub_2 shows the Lock icon.
        foreach (string slot in new[] { "main_0 <Icon_DF-001_Red_120>", "main_1 <Icon_DF-002_Blue_120>", "main_2 <Icon_Null_Green_120>",
                                        "sub_0 <Icon_DF-004_76>", "sub_1 <Icon_Null_76>", "sub_2 <Icon_Lock_76>" })
            Assert.Contains(slot, s[0]);
        Assert.StartsWith("team\n", s[1]);
        Assert.Contains("BattleButton <Button_Battle> [tap]", s[1]);
        Assert.Contains("MissionStartPanel", s[2]);
        Assert.Contains("StageLabel \"Brine Coast\"", s[2]);
        Assert.StartsWith("battle\n", s[3]);
        Assert.Contains("Boss <Icon_DF-050_Boss>", s[3]);
    }

    [Fact]
    public void JogStepsMoveTheCursorAndTheFooterOpensThatStage()
    {
        using var game = new GamePlayer();
        // Two jog steps, then the footer, open Brine Coast.
        string[] s = Play(game, 20, Step2 + "wait 0.3; tap DFButton; wait 1; show");
        Assert.Contains("StageLabel \"Brine Coast\"", s[0]);
    }

    [Theory]
    [InlineData(17, 3, "Cinder Ridge", 6)]
    [InlineData(18, 4, "Dusk Marsh", 1)]
    public void NewestMissionUnlocksItsStageWithTheNewMark(int mission, int stages, string newest, int missions)
    {
        using var game = new GamePlayer();
        string[] s = Play(game, mission, $"show; tap 000{newest}; wait 1; show");
        Assert.Equal(stages, Count(s[0], "<Zone_Button>"));
        Assert.Contains("NewSprite", Block(s[0], "000" + newest));
        Assert.Equal(1, Count(s[0], "NewSprite"));
        Assert.Equal(missions, Count(s[1], "<Area_Button>"));
        Assert.Contains("NewSprite", Block(s[1], "000" + missions));
        Assert.Equal(1, Count(s[1], "NewSprite"));
    }

    [Fact]
    public void EverythingClearedShowsAllWithoutNew()
    {
        using var game = new GamePlayer();
        // Progress 69: all twelve stages, with three missions in Lumen Spire and six in Amber
        // Plain.
        string[] s = Play(game, 69, "show; tap 000Lumen Spire; wait 1; show; tap BackButton; wait 1; tap 011Amber Plain; wait 1; show");
        Assert.Equal(12, Count(s[0], "<Zone_Button>"));
        Assert.Equal(3, Count(s[1], "<Area_Button>"));
        Assert.Equal(6, Count(s[2], "<Area_Button>"));
        // No dump of the run may contain a New mark.
        Assert.DoesNotContain("NewSprite", string.Concat(s));
    }

    [Fact]
    public void BattleFromTheTeamOpenedAtTheMissionStartIsThisMission()
    {
        using var game = new GamePlayer();
        // Team is reached from the mission start, so its Battle leads into this mission with boss
        // DF-044.
        string[] s = Play(game, 9, "tap 000Brine Coast; wait 1; tap 0022; wait 1; tap GoButton; wait 4; tap DeckButton; wait 1; "
            + "tap BattleButton; wait 9; show");
        Assert.StartsWith("battle\n", s[0]);
        Assert.Contains("Boss <Icon_DF-044_Boss>", s[0]);
    }

    [Fact]
    public void TeamFromTheMainMenuAfterAMissionStartHasNoBattle()
    {
        using var game = new GamePlayer();
        string[] s = Play(game, 9, "tap 000Brine Coast; wait 1; tap 0004; wait 1; tap GoButton; wait 4; tap BackButton; wait 1; "
            + "tap BackButton; wait 1; tap BackButton; wait 1.5; tap TeamButton; wait 1; show");
        Assert.StartsWith("team\n", s[0]);
        // The Battle button line has no [tap], so it takes no taps.
        Assert.Contains("BattleButton <Button_Battle>\n", s[0]);
    }
}
