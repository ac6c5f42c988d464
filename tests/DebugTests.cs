/*
 * Drives the player program in its debug scene through GamePlayer, then checks the printed screen
 * dumps and the decrypted save. Each test writes a save, runs a script of commands and splits the
 * output at "scene: " so that each show becomes one screen. It then asserts on object names,
 * labels and save fields. One test collects battle logs with a local HTTP listener on a fixed
 * port. The class sits in the xUnit collection "battle log", and tests in one collection do not
 * run in parallel with one another.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The debug screen (started with --scene debug), the battle log, the asset bundle loader and the development build's parts.</summary>
[Collection("battle log")]
public class DebugTests
{
    // From the debug screen's switch to the main menu, then the first mission's battle; the hexagons come 5 s after the boss's
    // summon intro (7.33 s).
    const string ToBattle = "wait 1; tap MissionButton; wait 1; tap 000Amber Plain; wait 1; tap 0001; wait 1; tap GoButton; wait 5; tap BattleButton; wait 12.33; ";

    /// <summary>
    /// Adds a 0.2 s wait before the commands and runs them with scene "debug" and the optional
    /// working folder. The run fails if standard error contains "Exception". Returns the whole
    /// standard output, with one "scene: " dump for each show.
    /// </summary>
    static string Debug(GamePlayer game, string commands, string folder = null)
    {
        string screen = game.Run("wait 0.2; " + commands, "debug", folder: folder);
        Assert.DoesNotContain("Exception", game.Err);
        return screen;
    }

    /// <summary>
    /// Element 0 of the split is the text before the first dump, which Skip(1) drops, so s[0] is
    /// the first show and s[^1] the last. For example, "x scene: a scene: b" gives ["a ", "b"].
    /// </summary>
    static string[] Screens(string output) => output.Split("scene: ").Skip(1).ToArray();

    /// <summary>
    /// Each part must be followed by "," or "}", the separators WriteSave's JSON uses. So
    /// "mPlayerLevel":8 can't match a saved 80. On failure the message shows the whole save.
    /// </summary>
    static void Saved(GamePlayer game, params string[] parts)
    {
        string save = game.ReadSave();
        foreach (string part in parts) Assert.True(save.Contains(part + ",") || save.Contains(part + "}"), part + " in " + save);
    }

    [Fact]
    public void ShowsProgressAndInstantiatesTheBundleMainAssetOrWithNoBundleNothing()
    {
        using var game = new GamePlayer();
        // Deck and owned list hold DF-001; level 3, exp 450, mission 5, which the labels must
        // show.
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 3, 450, 5);
        string s = Debug(game, "show");
        Assert.Contains("MissionLabel \"5\"", s);
        Assert.Contains("LevelLabel \"3\"", s);
        Assert.Contains("\nBundleCreature(Clone) <BundleCreature>", s);
        // Started from a folder whose Assets hold no StreamingAssets, the bundle's file can't be read.
        string folder = Path.Combine(game.Data, "project", "Assets");
        Directory.CreateDirectory(folder);
        // Symbolic links give Assets only the repository's Scenes and Resources. The run below
        // uses the folder above Assets, "project", as its working directory.
        foreach (string part in new[] { "Scenes", "Resources" }) Directory.CreateSymbolicLink(Path.Combine(folder, part), Path.Combine(GamePlayer.Repo(), "Assets", part));
        Assert.DoesNotContain("BundleCreature", Debug(game, "show", Path.GetDirectoryName(folder)));
    }

    [Fact]
    public void MissionAndLevelStopAtTheirBoundsWithTheLabelsFollowing()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 7, 1699, 68);
        // Starts at level 7, mission 68. The first Up taps reach 8 and 69, and the second Up taps
        // must leave both unchanged. press 100 910 then release clicks Encode.
        string[] s = Screens(Debug(game, "tap LevelUpButton; tap MissionUpButton; show; tap LevelUpButton; tap MissionUpButton; show; press 100 910; release"));
        foreach (string screen in s) Assert.Contains("MissionLabel \"69\"\n    LevelLabel \"8\"", screen);
        // After Encode the save holds the level, exp and mission the labels show; exp follows the
        // level, 73938 at level 8.
        Saved(game, "\"mPlayerLevel\":8", "\"mPlayerEXP\":73938", "\"mPlayerMission\":69");
        // A new run loads that save: one Down gives level 7, and Encode writes exp 1699 with it.
        Assert.Contains("LevelLabel \"7\"", Debug(game, "tap LevelDownButton; show; press 100 910; release"));
        Saved(game, "\"mPlayerLevel\":7", "\"mPlayerEXP\":1699");
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 1, 30, 0);
        // At level 1 and mission 0 the Down taps change nothing, and the saved exp stays 30.
        s = Screens(Debug(game, "tap LevelDownButton; tap MissionDownButton; show; press 100 910; release"));
        Assert.Contains("MissionLabel \"0\"\n    LevelLabel \"1\"", s[^1]);
        Saved(game, "\"mPlayerLevel\":1", "\"mPlayerEXP\":30", "\"mPlayerMission\":0");
    }

    [Fact]
    public void EncodeSavesAndDecodeLoadsTheSaveBack()
    {
        using var game = new GamePlayer();
        // Decode before any save loads nothing.
        Assert.Contains("MissionLabel \"0\"", Debug(game, "press 100 805; release; show"));
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 1, 0, 5);
        // GUI y runs down from the top: Encode spans 5..105, Decode 105..205 (screen y 910 and 805 from the bottom).
        // A press elsewhere released over Encode is no click.
        string s = Debug(game, "tap MissionUpButton; press 400 300; move 100 910; release; show");
        // The debug GUI lists its buttons in this order, each as a gui line.
        Assert.Contains("\ngui \"Encode\"\ngui \"Decode\"\ngui \"datetime\"\n", s);
        Assert.Contains("\"mPlayerMission\":5", game.ReadSave());
        // Up to 6, Encode saves 6, two Ups make 8, Decode reloads 6, and a last Up shows 7 while
        // the save still holds 6.
        s = Debug(game, "tap MissionUpButton; press 100 910; release; tap MissionUpButton; tap MissionUpButton; press 100 805; release; tap MissionUpButton; show");
        Assert.Contains("\"mPlayerMission\":6", game.ReadSave());
        Assert.Contains("MissionLabel \"7\"", s);
    }

    [Fact]
    public void ResetMakesAFreshSaveAndTheStartGoesToTheTutorial()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - DF-014 - - - - - - - -", "DF-001 DF-014", 4, 700, 20);
        // The second-to-last dump is the init scene after Delete. The last dump is the tutorial,
        // reached from Skip after 3 s.
        string[] s = Screens(Debug(game, "tap DeleteButton; wait 0.5; show; tap SkipButton; wait 3; show"));
        Assert.StartsWith("init\n", s[^2]);
        Assert.StartsWith("tutorial\n", s[^1]);
        // The tutorial, at its start, gives the first creature and saves.
        Saved(game, "\"mHaveIdList\":[\"DF-001\"]", "\"mGetIdList\":[\"DF-001\"]", "\"mSummonIdList\":[\"DF-001\"]", "\"mPlayerLevel\":1", "\"mPlayerEXP\":0", "\"mPlayerMission\":0");
    }

    [Fact]
    public void CompleteOpensEveryLevelMissionAndCreatureThenTheMainMenu()
    {
        using var game = new GamePlayer();
        // After Cheat and 1 s, the last dump must be the main menu.
        string s = Debug(game, "tap CheatButton; wait 1; show");
        Assert.StartsWith("scene: main\n", s.Substring(s.LastIndexOf("scene: ")));
        // The deck starts with these four ids, the id list ends with DF-075, and level, exp and
        // mission stand at the highest values the other tests use.
        Saved(game, "\"mDeckIdList\":[\"DF-001\",\"DF-010\",\"DF-009\",\"DF-014\"", "\"DF-074\",\"DF-075\"]", "\"mPlayerLevel\":8", "\"mPlayerEXP\":73938", "\"mPlayerMission\":69");
    }

    [Fact]
    public void WeakModeFellsTheEnemyAtOneHitAndWithNoLogServerTheBattleGoesOn()
    {
        using var game = new GamePlayer();
        game.WriteSave("- - DF-006 - - - - - - - -", "DF-006");
        // Dumps taken before the tap, 1 s after it, and 14 s later; no listener is set up for the
        // battle log in this test.
        string[] s = Screens(Debug(game, "tap WeakButton; " + ToBattle + "show; tap HexagonBtn(Clone); wait 1; show; wait 14; show"));
        // The first enemy is DF-021, and the dump shows E_3 as the current enemy.
        Assert.Contains("2D_DF-021", s[^3]);
        Assert.Contains("E_3 <Enemy_Now1>", s[^3]);
        // One tap, and the defeat has cleared the hexagons; the next enemy comes and its hexagons with it.
        Assert.DoesNotContain("HexagonBtn", s[^2]);
        // E_3 has moved to the after slot and E_4 is now current, with DF-022 shown and hexagons
        // tappable again.
        Assert.Contains("E_3 <Enemy_After1>\n                  E_4 <Enemy_Now2>", s[^1]);
        Assert.Contains("2D_DF-022", s[^1]);
        Assert.Contains("HexagonBtn(Clone) [tap]", s[^1]);
    }

    [Fact]
    public void DFMaxModeStartsTheBattleWithFullGauges()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 DF-010 DF-009 - - - - - - - -", "DF-001 DF-010 DF-009");
        // The deck holds three creatures, so three DF_MAX effects are expected.
        string s = Debug(game, "tap DFMAXButton; " + ToBattle + "show");
        // Split gives one more piece than there are matches, so Length - 1 counts the occurrences.
        Assert.Equal(3, s.Split("DFMAXEffect <DF_MAX>").Length - 1);
    }

    [Fact]
    public void EachDefeatedEnemyPostsItsLogOnce()
    {
        // Listens on loopback port 8089 for the battle log posts; the disposal at the end of the
        // test stops it.
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8089/");
        listener.Start();
        var posts = new List<string>();
        // Background loop: each request's body is read whole and stored under the lock, then the
        // response is closed. HttpListenerException, thrown for example when the listener stops,
        // is swallowed so the loop re-checks IsListening.
        Task.Run(() =>
        {
            while (listener.IsListening)
                try
                {
                    HttpListenerContext c = listener.GetContext();
                    lock (posts) posts.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
                    c.Response.Close();
                }
                catch (HttpListenerException) { }
        });
        using var game = new GamePlayer();
        game.WriteSave("- - DF-006 - - - - - - - -", "DF-006");
        // The second enemy falls, and its log is posted, just before the quit.
        Debug(game, "tap WeakButton; " + ToBattle + "tap HexagonBtn(Clone); wait 15; tap HexagonBtn(Clone); wait 0.5; tap HexagonBtn(Clone); wait 1");
        List<Dictionary<string, object>> mine;
        // Each body is parsed with MiniJSON as a dictionary, under the lock because the background
        // task may still be adding.
        lock (posts) mine = posts.Select(p => (Dictionary<string, object>)MiniJSON.Json.Deserialize(p)).ToList();
        // Exactly two posts: one for each defeated enemy, with none repeated.
        Assert.Equal(2, mine.Count);
        // The sorted keys must be exactly these seven fields.
        Assert.All(mine, p => Assert.Equal(new[] { "apparance_count", "bad_count", "difficulty", "excelent_count", "good_count", "miss_count", "tap_count" }, p.Keys.Order()));
    }

    [Fact]
    public void ADevelopmentBuildShowsTheOverlayOutTheAnimationListAndTheBattleLabelsAndAReleaseBuildNone()
    {
        // Runs the same scripts twice, first as a development build and then as a release build.
        // Each assertion compares its feature's presence with the flag, so it must appear in the
        // development build and be absent in the release build.
        foreach (bool debug in new[] { true, false })
        {
            using var game = new GamePlayer();
            // The deck holds DF-001 twice, in slots 0 and 3.
            game.WriteSave("DF-001 DF-002 DF-014 DF-001 - - - - - - -", "DF-001 DF-001 DF-002 DF-014", 3);
            // Dumps: main menu, team after opening Sub0, then after Out.
            string[] s = Screens(game.Run("tap SkipButton; wait 2.5; show; tap TeamButton; wait 1; tap Sub0; wait 1; show; tap OutButton; wait 1; show", debug: debug));
            // The Memory overlay shows as a gui line in the development build.
            Assert.Equal(debug, s[0].Contains("\ngui \"Memory : "));
            Assert.Equal(debug, s[1].Contains("OutButton <Button_Out> [tap]"));
            // Out empties the chosen sub slot: the icon turns empty and the save's fourth deck
            // entry becomes "".
            Assert.Equal(debug, s[2].Contains("003deck <Icon_Null_76>"));
            Assert.Equal(debug, game.ReadSave().Contains("\"mDeckIdList\":[\"DF-001\",\"DF-002\",\"DF-014\",\"\","));

            // Opens the second collection entry's model, the animation drop-down, then picks
            // attack.
            s = Screens(game.Run("tap SkipButton; wait 2.5; tap CollectionButton; wait 1; tap 001_Collection; wait 1; tap ShowButton; wait 10; tap Popup List; show; tap attack; show", debug: debug));
            Assert.Equal(debug, s[^2].Contains("Popup List [tap]\n            Drop-down List\n              idle \"idle\" [tap]\n              attack \"attack\" [tap]\n              damage \"damage\" [tap]\n              down \"down\" [tap]"));
            Assert.Equal(debug, s[^1].Contains("DF-002(Clone) [tap] (attack"));

            // Battle with 150 tap steps added through BattleTests.Taps, giving three dumps: at 4.5
            // s, after two taps, and at the end.
            s = Screens(BattleTests.Battle(game, "DF-001 DF-002 DF-014", "wait 4.5; show; tap HexagonBtn(Clone); wait 0.3; tap HexagonBtn(Clone); wait 1; show; "
                + BattleTests.Taps(150, "tap HexagonBtn(Clone); wait 0.3; ") + "show", uses: "\"DF-001\":2", debug: debug));
            Assert.Equal(debug, s[^3].Contains("EnemyHPLabel \"60\""));
            // Allows a negative number, so an HP below zero is still parsed and compared with 60.
            Match hp = Regex.Match(s[^2], "EnemyHPLabel \"(-?\\d+)\"");
            Assert.Equal(debug, hp.Success && int.Parse(hp.Groups[1].Value) < 60);
            // The lost label names DF-001, the creature the run lists in uses.
            Assert.Equal(debug, s[^1].Contains("DebugLostLabel \"CountDown: DF-001\""));
        }
    }
}
