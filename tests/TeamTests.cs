/*
 * Drives the team screen through GamePlayer and checks the scene dumps, stderr and the written
 * save. Each test goes through Team, which writes one fixed level-3 save, skips to the main menu,
 * opens the team screen and runs the test's commands. The output is split on "scene: ", so s[^1]
 * is the last show and s[^2] the one before it. Order reduces a dump to the creature IDs of its
 * numbered list rows, in screen order, so a sort result can be compared as one string.
 */
using Xunit;

public class TeamTests
{
    const string Have = "DF-001 DF-001 DF-004 DF-002 DF-005 DF-003 DF-006 DF-011 DF-014";
    /// <summary>
    /// A press, two moves and a repeated move along y 350 from x 162 to 478, then a release, sent
    /// before the DF button is tapped.
    /// </summary>
    const string Step2 = "press 162 350; move 320 350; move 478 350; move 478 350; release; ";

    // A level-3 save (three sub slots open): the main slots DF-001/002/003, sub 0 the second DF-001; then main menu → team.
    static string[] Team(GamePlayer game, string commands, string summoned = "DF-001 DF-002 DF-003 DF-006")
    {
        // Have holds DF-001 twice, matching its two uses in the deck string, so neither copy is
        // free for a slot list.
        game.WriteSave("DF-001 DF-002 DF-003 DF-001 - - - - - - -", Have, 3, 0, 5, summoned);
        // Split leaves any text before the first scene as element 0, so each show adds one element
        // at the end and callers index from the end.
        string[] shows = game.Run("tap SkipButton; wait 2.5; tap TeamButton; wait 1; " + commands).Split("scene: ");
        Assert.DoesNotContain("Exception", game.Err);
        return shows;
    }

    /// <summary>
    /// For a row such as 000DF-014 &lt;Icon_DF-014_Green_120&gt; the pattern captures DF-014; deck
    /// rows such as 000deck do not match, because the ID must follow the three digits directly.
    /// </summary>
    static string Order(string screen) => string.Join(" ", System.Text.RegularExpressions.Regex.Matches(screen, @"\d{3}(DF-\d{3}) <").Select(m => m.Groups[1].Value));

    [Fact]
    public void DeckScreenShowsTheTeamAndItsTotalsAndBackGoesToTheMainMenu()
    {
        using var game = new GamePlayer();
        string[] s = Team(game, "show; tap BackButton; wait 1; show");
        foreach (string line in new[] { "EmblemLabel \"Scout\"", "000deck <Icon_DF-001_Red_120>", "001deck <Icon_DF-002_Blue_120>", "002deck <Icon_DF-003_Green_120>",
            "003deck <Icon_DF-001_Red_120>", "004deck <Icon_Null_76>", "005deck <Icon_Null_76>", "006nodeck <Icon_Lock_76>", "ATKDeck1Label \"70\"",
            "ATKDeck2Label \"40\"", "ATKDeck3Label \"45\"", "HPLabel \"449\"", "ATKLabel \"155\"", "DEFLabel \"101\"", "BattleButton <Button_Battle>\n" })
            Assert.Contains(line, s[^2]);
        // After BackButton the last dump must begin with the main scene's name.
        Assert.StartsWith("main\n", s[^1]);
    }

    [Fact]
    public void SlotSelectListsFreeCopiesAndKeepsTheSortAfterTheDetail()
    {
        using var game = new GamePlayer();
        string[] s = Team(game, "tap Sub1; wait 1; show; tap SortButton; wait 0.1; tap 001DF-011; wait 1; tap BackButton; wait 1; show");
        // Sub 1 lists only copies not already placed: DF-001, DF-002 and DF-003 are all in use,
        // which leaves the five others from Have.
        Assert.Equal("DF-014 DF-006 DF-005 DF-004 DF-011", Order(s[^2]));
        Assert.Contains("SortIcon <Objact_HP>", s[^2]);
        Assert.Contains("000DF-014 <Icon_DF-014_Green_120> [tap]\n                NumSprite <Num1>", s[^2]);
        // One SortButton tap before opening the detail changes both the order and the icon, and
        // the dump taken after Back still shows that sort.
        Assert.Equal("DF-005 DF-011 DF-004 DF-014 DF-006", Order(s[^1]));
        Assert.Contains("SortIcon <Object_Atk>", s[^1]);
    }

    [Fact]
    public void MainSlotTakesOnlySummonedCreaturesOfItsContribution()
    {
        using var game = new GamePlayer();
        string[] s = Team(game, Step2 + "tap DFButton; wait 1; show");
        Assert.Equal("DF-006", Order(s[^1]));
    }

    [Fact]
    public void SortCyclesThroughTheAttributesOnlyForSubSlots()
    {
        using var game = new GamePlayer();
        string sort = "tap SortButton; wait 0.1; tap SortButton; wait 0.1; tap SortButton; wait 0.1; ";
        // Five taps in sub 1 end on the Nature sort; three taps in main slot 2 still show the HP
        // icon.
        string[] s = Team(game, "tap Sub1; wait 1; " + sort + "tap SortButton; wait 0.1; tap SortButton; wait 0.1; show; tap BackButton; wait 1; tap Main2; wait 1; " + sort + "show");
        Assert.Contains("SortIcon <Object_Nature>", s[^2]);
        // With the Nature sort only three of the five free copies are listed.
        Assert.Equal("DF-006 DF-011 DF-014", Order(s[^2]));
        Assert.Contains("SortIcon <Objact_HP>", s[^1]);
    }

    [Fact]
    public void DetailSetPutsTheCreatureInTheSlotAndSaves()
    {
        using var game = new GamePlayer();
        string[] s = Team(game, "tap Sub1; wait 1; tap 000DF-014; wait 1; show; tap SetButton; wait 1; show");
        foreach (string line in new[] { "Picture <Detail_DF-014>", "NameLabel \"Ridun\"", "HPLabel \"148\"", "ATKLabel \"40\"", "DEFLabel \"22\"",
            "AttributeIcon <Object_Nature>", "NumIcon <Num1>", "ShowButton <Button_Show> [tap]", "SetButton <Button_Set> [tap]" })
            Assert.Contains(line, s[^2]);
        Assert.DoesNotContain("LeaderIcon", s[^2]);
        Assert.Contains("004deck <Icon_DF-014_Green_120>", s[^1]);
        // Adding DF-014 raises total HP by its own 148: 449 + 148 = 597.
        Assert.Contains("HPLabel \"597\"", s[^1]);
        // Its ATK of 40 goes to the third deck total: 45 + 40 = 85.
        Assert.Contains("ATKDeck3Label \"85\"", s[^1]);
        // The save's fifth deck entry, index 4, the 004deck slot, now holds DF-014.
        Assert.Contains("\"mDeckIdList\":[\"DF-001\",\"DF-002\",\"DF-003\",\"DF-001\",\"DF-014\",\"\"", game.ReadSave());
    }

    [Fact]
    public void FusionListShowsThePartnersAndEachFusionsAtk()
    {
        using var game = new GamePlayer();
        string[] s = Team(game, "tap Sub1; wait 1; tap 000DF-014; wait 1; tap ShowButton; wait 1; show; tap BackButton; wait 1; show");
        Assert.Contains("DF-021 <DF_Row>\n                NameLabel \"Zerix\"\n                AtkLabel \"300\"\n                DFmat\n"
            + "                  TeamDFIcon(Clone) <Icon_DF-014_76>\n                  TeamDFIcon(Clone) <Icon_DF-001_76>", s[^2]);
        // Back from the fusion list returns to the detail of the same creature.
        Assert.Contains("Picture <Detail_DF-014>", s[^1]);
    }

    [Fact]
    public void AutoFillsMainSlotsWithSummonedAndSubSlotsWithTheStrongest()
    {
        using var game = new GamePlayer();
        // DF-002 is left out of the summoned list here, so main slot 2 stays empty while the sub
        // slots are filled.
        string[] s = Team(game, "tap AutoButton; wait 1; show", "DF-001 DF-003 DF-006");
        foreach (string line in new[] { "000deck <Icon_DF-001_Red_120>", "001deck <Icon_Null_Blue_120>", "002deck <Icon_DF-003_Green_120>", "003deck <Icon_DF-005_Blue_120>",
            "004deck <Icon_DF-011_Green_120>", "005deck <Icon_DF-004_Red_120>", "HPLabel \"618\"", "ATKLabel \"240\"", "DEFLabel \"152\"",
            "ATKDeck1Label \"85\"", "ATKDeck2Label \"55\"", "ATKDeck3Label \"100\"" })
            Assert.Contains(line, s[^1]);
        // The empty main slot is saved as an empty string between DF-001 and DF-003.
        Assert.Contains("\"mDeckIdList\":[\"DF-001\",\"\",\"DF-003\",\"DF-005\",\"DF-011\",\"DF-004\",\"\"", game.ReadSave());
    }
}
