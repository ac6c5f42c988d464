/*
 * Drives the game through GamePlayer command scripts (tap, wait, show, and press, move and release
 * for drags) and checks the screens the game prints. Battle writes a save with the given deck,
 * patches the encrypted save file to add use counts, and plays from the logos into a battle, then
 * runs the test's commands. Screens cuts the output at each "scene: " marker, so a test reads its
 * captures from the end with s[^n], one for each show. The waits are timed to the game's
 * animations: changing one shifts which state each later show captures.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, so these battles never overlap; tests
/// of other classes may still run beside them, up to two threads at a time under the assembly
/// setting.
/// </summary>
[Collection("battle log")]
public class BattleTests
{
    // From the logos through the main menu, a mission's top and start to BATTLE and through the boss's summon intro (7.33 s);
    // the battle starts 4.5 s later.
    // The first mission (easy enemies of 60 HP), or with all missions open the last one (enemies of 196 HP that hit harder).
    const string First = "000Amber Plain; wait 1; tap 0001", Last = "000Lumen Spire; wait 1; tap 0003";

    /// <summary>
    /// The deck lists the slots with "-" for an empty one. The owned list is the deck with its
    /// dashes removed, followed by have: "- - DF-006" becomes "DF-006", and "DF-001 - -" becomes
    /// "DF-001". Eight more empty slots are appended to the saved deck. WriteSave gets 0 for the
    /// first mission and 68 for any other, which the constant's comment ties to having all missions
    /// open.
    /// </summary>
    internal static string Battle(GamePlayer game, string deck, string commands, int exp = 0, string uses = "", string mission = First, string scene = null, string have = "", bool debug = false)
    {
        game.WriteSave(deck + " - - - - - - - -", deck.Replace("- ", "").Replace(" -", "") + have, 1, exp, mission == First ? 0 : 68);
        string file = Path.Combine(game.Data, "00.dat");
        // The saved JSON is read back, its empty mDigimonUseDictionary is filled with uses, and
        // the result is encrypted again into 00.dat. For example, uses "\"DF-001\":1" yields
        // {"DF-001":1}. When uses is empty, the dictionary stays {}.
        File.WriteAllBytes(file, ExternalCacheSystem.EncryptBytes(System.Text.Encoding.UTF8.GetBytes(game.ReadSave().Replace("\"mDigimonUseDictionary\":{}", "\"mDigimonUseDictionary\":{" + uses + "}"))));
        // With no scene the run starts at the logos and skips them. With a scene (here "debug") it
        // starts there and first taps the DF-max switch. Both paths end after the 7.33 s summon
        // intro, so the commands start 4.5 s before the battle does.
        string screen = game.Run((scene == null ? "tap SkipButton; wait 2.5; " : "wait 0.2; tap DFMAXButton; wait 1; ") + "tap MissionButton; wait 1; tap " + mission + "; wait 1; tap GoButton; wait 5; tap BattleButton; wait 7.33; " + commands, scene, debug: debug);
        Assert.DoesNotContain("Exception", game.Err);
        return screen;
    }

    /// <summary>
    /// Skip(1) drops the text before the first marker, so each element starts with its scene name,
    /// as StartsWith("battle\n") expects.
    /// </summary>
    static string[] Screens(string output) => output.Split("scene: ").Skip(1).ToArray();

    /// <summary>
    /// For example, Taps(2, "tap X; ") gives "tap X; tap X; ".
    /// </summary>
    internal static string Taps(int n, string each) => string.Concat(Enumerable.Repeat(each, n));

    // The kind of the first hexagon, the one `tap HexagonBtn(Clone)` takes, when it takes a tap.
    static string FirstHexagon(string screen)
    {
        // Group 1 matches " [tap]" only when the first hexagon takes a tap. Group 3 is the
        // lowercase word before "_" in its Mark sprite, so "<cure_..." gives "cure". The result is
        // "" when there is no match, when the hexagon takes no tap, or when its Mark has no
        // sprite.
        Match first = Regex.Match(screen, @"HexagonBtn\(Clone\)( \[tap\])?\n\s+Background[^\n]*\n\s+Mark( <([a-z]+)_)?");
        return first.Groups[1].Success ? first.Groups[3].Value : "";
    }

    [Fact]
    public void GradesAndAttributesSetTheDamage()
    {
        // These points pin the grades: 0.24 gives EXCELENT ×1.2, 0.25 gives GOOD ×1, 0.75 gives
        // BAD ×0.8, and 1 gives MISS with no damage.
        Assert.Equal(("EXCELENT", 1.2f), (new AttackTimingGrade(0.24f).mGrade, new AttackTimingGrade(0.24f).mAttackCoefficient));
        Assert.Equal(("GOOD", 1f), (new AttackTimingGrade(0.25f).mGrade, new AttackTimingGrade(0.25f).mAttackCoefficient));
        Assert.Equal(("BAD", 0.8f), (new AttackTimingGrade(0.75f).mGrade, new AttackTimingGrade(0.75f).mAttackCoefficient));
        Assert.Equal(("MISS", 0f), (new AttackTimingGrade(1f).mGrade, new AttackTimingGrade(1f).mAttackCoefficient));
        var battle = new BattleViewController();
        // dragon > kouki > nature > dragon; all and same attribute are even.
        float[,] rates = { { 1f, 1.2f, 0.8f }, { 0.8f, 1f, 1.2f }, { 1.2f, 0.8f, 1f }, { 1f, 1f, 1f } };
        // Row a is the attacker's attribute and column e the enemy's; row 3 is "all". For example,
        // a = 0 against e = 1 expects 1.2.
        for (int a = 0; a < 4; a++)
            for (int e = 0; e < 3; e++) Assert.Equal(rates[a, e], battle.GetAttributeEffect(a, e));
    }

    [Fact]
    public void TheBossIsSummonedBeforeTheBattleThenEntersLastAsItsModelAfterItsReload()
    {
        using var game = new GamePlayer();
        game.WriteSave("- - DF-006 - - - - - - - -", "DF-006");
        // The debug screen's weak mode fells each enemy at one hit.
        string[] s = Screens(game.Run("wait 0.2; tap WeakButton; wait 1; tap MissionButton; wait 1; tap 000Amber Plain; wait 1; tap 0001; wait 1; tap GoButton; wait 5; "
            + "tap BattleButton; wait 3; show; wait 2.5; show; wait 1.5; show; wait 2; show; wait 3.33; tap HexagonBtn(Clone); wait 15; tap HexagonBtn(Clone); wait 0.5; "
            + "tap HexagonBtn(Clone); wait 11.5; show; wait 1; show; tap HexagonBtn(Clone); wait 8; show", "debug"));
        Assert.DoesNotContain("Exception", game.Err);
        // The seven shows read as follows: s[^7] during the summon, s[^6] the boss idle, s[^5] the
        // boss reloading, s[^4] the first enemy in front with the boss model gone, s[^3] the boss
        // back reloading once the enemies fall and no hexagons, s[^2] hexagons again, and s[^1]
        // the win.
        Assert.Contains("SummonEffect(Clone)\n            Mahoujin <Mahoujin>", s[^7]);
        Assert.Contains("DF-023(Clone) [tap] (idle", s[^6]);
        Assert.Contains("DF-023(Clone) [tap] (reload", s[^5]);
        Assert.DoesNotContain("Mahoujin", s[^4]);
        Assert.Contains("2D_DF-021", s[^4]);
        Assert.DoesNotContain("DF-023(Clone)", s[^4]);
        Assert.Contains("DF-023(Clone) [tap] (reload", s[^3]);
        Assert.DoesNotContain("HexagonBtn", s[^3]);
        Assert.Contains("HexagonBtn(Clone) [tap]", s[^2]);
        Assert.Contains("Victory <Victory>", s[^1]);
    }

    [Fact]
    public void BattleStartsThenALateTapMissesAndAnEarlyOneHits()
    {
        using var game = new GamePlayer();
        string[] s = Screens(Battle(game, "- - DF-006", "wait 3; show; wait 1.6; show; wait 0.1; show; wait 5; tap HexagonBtn(Clone); show; wait 1; tap HexagonBtn(Clone); wait 0.6; show"));
        // s[^5] is taken 3 s after the intro, s[^4] and s[^3] 1.6 s and 1.7 s later. s[^2] comes
        // right after a tap made late, and s[^1] 0.6 s after a tap made 1 s after that.
        Assert.Contains("back <BattleStartEffect_1>", s[^5]);
        // The hexagon's frames run: its background sprite moves on a frame.
        string Frame(string screen) => Regex.Match(screen, @"HexagonBtn\(Clone\)[^\n]*\n\s+Background <([^>]+)>").Groups[1].Value;
        // The background sprite is one of df_1 to df_7, and it changes within 0.1 s.
        Assert.Matches("^df_[1-7]$", Frame(s[^4]));
        Assert.NotEqual(Frame(s[^4]), Frame(s[^3]));
        Assert.Contains("DamageLabel(Clone) \"Miss...\"", s[^2]);
        Assert.Matches("DigitalNum_0\\d", s[^1]);
    }

    [Fact]
    public void HexagonKindsDoWhatTheySay()
    {
        using var game = new GamePlayer();
        string[] s = Screens(Battle(game, "- - DF-006", "wait 5; " + Taps(30, "show; tap HexagonBtn(Clone); wait 0.4; show; wait 0.3; show; wait 0.2; "), mission: Last));
        int checkedTaps = 0;
        // The last 90 screens form 30 rounds: s[i] before the tap, then s[i+1] 0.4 s and s[i+2]
        // 0.7 s after it. Rounds with no tappable hexagon or with a miss are skipped. A plain
        // attack's damage number is looked for in the later screen.
        for (int i = s.Length - 90; i < s.Length; i += 3)
        {
            string kind = FirstHexagon(s[i]);
            if (kind == "" || s[i + 1].Contains("\"Miss...\"")) continue;
            checkedTaps++;
            if (kind == "cure") Assert.Contains("HealEffect(Clone)", s[i + 1]);
            else if (kind == "pe") Assert.Matches(@"<Gage_Player>\n\s+DamageNum\(Clone\)", s[i + 1]);
            else if (kind == "digifusion") Assert.Contains("DFChargeEffect(Clone)", s[i + 1]);
            else Assert.Contains("\n          DamageNum(Clone)", s[i + 2]);
        }
        // Requiring at least five checked taps keeps the test from passing when every round is
        // skipped.
        Assert.True(checkedTaps >= 5, checkedTaps + " taps");
    }

    [Fact]
    public void FullGaugeOpensTheDFPanelCancelThenAFusionCrossedDealsItsDamage()
    {
        using var game = new GamePlayer();
        // The debug screen's DF-max switch fills the gauges.
        string[] s = Screens(Battle(game, "DF-001 DF-002 DF-014", "wait 5; tap main_1; wait 0.6; show; tap CancelButton; wait 0.1; show; tap main_0; wait 0.6; show; "
            + "tap DF-021; wait 3; show; press 400 700; move 250 600; move 250 600; release; wait 1; press 250 700; move 400 600; move 400 600; release; wait 7; show", scene: "debug"));
        // s[^5] shows main_1's special popup, s[^4] is taken after Cancel, with three full gauges,
        // s[^3] shows main_0's fusion popup, s[^2] shows DF-021's cut-in waiting for the gesture,
        // and s[^1] shows the fusion's damage with one fewer DFMAXEffect.
        Assert.Contains("BG <Popup_SpecialAttack>", s[^5]);
        Assert.Contains("DF-002 <Button_DF> [tap]", s[^5]);
        Assert.DoesNotContain("DFPanel", s[^4]);
        Assert.Equal(3, Regex.Matches(s[^4], "DFMAXEffect").Count);
        Assert.Matches(@"BG <Popup_DF>(.*\n)*\s+DF-021 <Button_DF> \[tap\]\n.*\n\s+AtkLabel ""300""\n\s+DFmat\n\s+DGIcon\(Clone\) <Icon_DF-001_76>\n\s+DGIcon\(Clone\) <Icon_DF-014_76>", s[^3]);
        Assert.Contains("DFCutIn(Clone) <Detail_DF-021>", s[^2]);
        Assert.Contains("Gesture [tap]", s[^2]);
        Assert.Contains("N1 <DigiFusionNum_03>", s[^1]);
        Assert.Equal(2, Regex.Matches(s[^1], "DFMAXEffect").Count);
    }

    [Fact]
    public void EnemyAttacksWhenItsTimerRunsOut()
    {
        using var game = new GamePlayer();
        string[] s = Screens(Battle(game, "- - DF-006", "wait 8.5; show; wait 4.5; show; wait 1.5; show; wait 1; show"));
        // s[^4] is taken 4 s into the battle. Then come the warning with the hexagons hidden, the
        // hit on the player's gauge, and a timer running again.
        Assert.Contains("TimeLabel \"04.00\"", s[^4]);
        Assert.Contains("TimeLabel \"!!!!!\"", s[^3]);
        Assert.DoesNotContain("HexagonBtn", s[^3]);
        Assert.Matches(@"<Gage_Player>\n\s+DamageNum\(Clone\)", s[^2]);
        Assert.Contains("TimeLabel \"07.", s[^1]);
    }

    [Fact]
    public void WinDefeatsEachEnemyAndTheBossThenLevelsUpTwiceDropsAndSaves()
    {
        using var game = new GamePlayer();
        // 150 taps, 0.3 s apart, take 45 s. The start EXP of 190 plus the 30 earned gives the
        // saved 220, across two level-ups from 1 to 3. have adds three DF-021 to the owned list.
        string[] s = Screens(Battle(game, "DF-001 DF-002 DF-014", "wait 4.5; " + Taps(150, "tap HexagonBtn(Clone); wait 0.3; ")
            + "show; tap OKButton; wait 2; show; tap OKButton; wait 3; show; tap WinBackButton; wait 1.5; show", 190, have: " DF-021 DF-021 DF-021"));
        Assert.Contains("RankLabel \"[000000]1 →[-] 2\"", s[^4]);
        Assert.Contains("RankLabel \"[000000]2 →[-] 3\"", s[^3]);
        foreach (string part in new[] { "E_3 <Enemy_After1>", "E_4 <Enemy_After2>", "Boss_base <Boss_Now>", "Back <Background_Boss>", "EXPLabel \"30\"", "TEAM LV Scout", "WinBackButton <Button_Back> [tap]" })
            Assert.Contains(part, s[^2]);
        Assert.StartsWith("mission\n", s[^1]);
        Assert.Contains("MissionIndexPanel", s[^1]);
        string save = game.ReadSave();
        Assert.Contains("\"mPlayerLevel\":3", save);
        Assert.Contains("\"mPlayerEXP\":220", save);
        Assert.Contains("\"mPlayerMission\":1", save);
        // The defeated enemies join the collection; a drop of a creature owned three times is not taken.
        Assert.Contains("\"DF-021\",\"DF-021\",\"DF-021\",\"DF-021\",\"DF-022\",\"DF-023\"", Regex.Match(save, "mGetIdList[^]]*").Value);
        Assert.Equal(3, Regex.Matches(Regex.Match(save, "mHaveIdList[^]]*").Value, "DF-021").Count);
    }

    [Fact]
    public void LoseCountsTheUseDownSavesAndGoesBackToTheMissionStart()
    {
        using var game = new GamePlayer();
        // DF-001 alone, with a use count of 1, on the last mission. With no taps for 100 s the
        // player loses, and the saved owned list comes back empty.
        string[] s = Screens(Battle(game, "DF-001 - -", "wait 100; show; tap LoseBackButton; wait 1.2; show", 0, "\"DF-001\":1", Last));
        Assert.Contains("WinLabel \"LOSE\"", s[^2]);
        Assert.Contains("DGIcon(Clone) <Icon_DF-001_76>", s[^2]);
        Assert.Contains("MissionStartPanel", s[^1]);
        Assert.Contains("\"mHaveIdList\":[]", game.ReadSave());
    }

    [Fact]
    public void PauseBackRetireNoRetryThenRetireYes()
    {
        using var game = new GamePlayer();
        // The 12.33 s wait covers the 7.33 s intro and reaches 5 s into the restarted battle. The
        // last two RetireButton taps open the dialog and confirm it.
        string[] s = Screens(Battle(game, "- - DF-006", "wait 5; tap PauseButton; wait 0.6; show; tap BackButton; wait 0.6; show; "
            + "tap PauseButton; wait 0.6; tap RetireButton; show; tap RetryButton; show; tap RetryButton; wait 1.2; show; "
            + "wait 12.33; tap PauseButton; wait 0.6; tap RetireButton; tap RetireButton; wait 1.2; show"));
        Assert.Contains("Label \"PAUSE\"", s[^6]);
        Assert.DoesNotContain("HexagonBtn", s[^6]);
        Assert.DoesNotContain("PausePanel", s[^5]);
        Assert.Contains("HexagonBtn(Clone) [tap]", s[^5]);
        foreach (string label in new[] { "RETIRE?", "YES", "NO" }) Assert.Contains("Label \"" + label + "\"", s[^4]);
        Assert.Contains("Label \"RETRY\"", s[^3]);
        // After Retry the battle scene is entered again with no pause panel.
        Assert.StartsWith("battle\n", s[^2]);
        Assert.DoesNotContain("PausePanel", s[^2]);
        Assert.Contains("MissionStartPanel", s[^1]);
    }
}
