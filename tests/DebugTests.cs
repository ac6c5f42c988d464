using System.Net;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The debug screen (started with --scene debug), the battle log, the asset bundle loader and the status monitor.</summary>
[Collection("battle log")]
public class DebugTests
{
    // From the debug screen's switch to the main menu, then the first mission's battle; the hexagons come 5 s after BATTLE.
    const string ToBattle = "wait 1; tap MissionButton; wait 1; tap 000Amber Plain; wait 1; tap 0001; wait 1; tap GoButton; wait 5; tap BattleButton; wait 5; ";

    static string Debug(GamePlayer game, string commands)
    {
        string screen = game.Run("wait 0.2; " + commands, "debug");
        Assert.DoesNotContain("Exception", game.Err);
        return screen;
    }

    static string[] Screens(string output) => output.Split("scene: ").Skip(1).ToArray();

    static void Saved(GamePlayer game, params string[] parts)
    {
        string save = game.ReadSave();
        foreach (string part in parts) Assert.True(save.Contains(part + ",") || save.Contains(part + "}"), part + " in " + save);
    }

    [Fact]
    public void ShowsProgressAndInstantiatesTheBundleMainAsset()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 3, 450, 5);
        string s = Debug(game, "show");
        Assert.Contains("MissionLabel \"5\"", s);
        Assert.Contains("LevelLabel \"3\"", s);
        Assert.Contains("\nBundleCreature(Clone) <BundleCreature>", s);
    }

    [Fact]
    public void MissionAndLevelStopAtTheirBoundsWithTheLabelsFollowing()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 7, 1699, 68);
        string[] s = Screens(Debug(game, "tap LevelUpButton; tap MissionUpButton; show; tap LevelUpButton; tap MissionUpButton; show; press 100 910; release"));
        foreach (string screen in s) Assert.Contains("MissionLabel \"69\"\n    LevelLabel \"8\"", screen);
        Saved(game, "\"mPlayerLevel\":8", "\"mPlayerEXP\":73938", "\"mPlayerMission\":69");
        Assert.Contains("LevelLabel \"7\"", Debug(game, "tap LevelDownButton; show; press 100 910; release"));
        Saved(game, "\"mPlayerLevel\":7", "\"mPlayerEXP\":1699");
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 1, 30, 0);
        s = Screens(Debug(game, "tap LevelDownButton; tap MissionDownButton; show; press 100 910; release"));
        Assert.Contains("MissionLabel \"0\"\n    LevelLabel \"1\"", s[^1]);
        Saved(game, "\"mPlayerLevel\":1", "\"mPlayerEXP\":30", "\"mPlayerMission\":0");
    }

    [Fact]
    public void EncodeSavesAndDecodeLoadsTheSaveBack()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - - - - - - - - - -", "DF-001", 1, 0, 5);
        // GUI y runs down from the top: Encode spans 5..105, Decode 105..205 (screen y 910 and 805 from the bottom).
        string s = Debug(game, "tap MissionUpButton; press 100 910; release; tap MissionUpButton; tap MissionUpButton; press 100 805; release; tap MissionUpButton; show");
        Assert.Contains("\"mPlayerMission\":6", game.ReadSave());
        Assert.Contains("MissionLabel \"7\"", s);
    }

    [Fact]
    public void ResetMakesAFreshSaveAndTheStartGoesToTheTutorial()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 - DF-014 - - - - - - - -", "DF-001 DF-014", 4, 700, 20);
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
        string s = Debug(game, "tap CheatButton; wait 1; show");
        Assert.StartsWith("scene: main\n", s.Substring(s.LastIndexOf("scene: ")));
        Saved(game, "\"mDeckIdList\":[\"DF-001\",\"DF-010\",\"DF-009\",\"DF-014\"", "\"DF-074\",\"DF-075\"]", "\"mPlayerLevel\":8", "\"mPlayerEXP\":73938", "\"mPlayerMission\":69");
    }

    [Fact]
    public void WeakModeFellsTheEnemyAtOneHitAndWithNoLogServerTheBattleGoesOn()
    {
        using var game = new GamePlayer();
        game.WriteSave("- - DF-006 - - - - - - - -", "DF-006");
        string[] s = Screens(Debug(game, "tap WeakButton; " + ToBattle + "show; tap HexagonBtn(Clone); wait 1; show; wait 14; show"));
        Assert.Contains("2D_DF-021", s[^3]);
        Assert.Contains("E_3 <Enemy_Now1>", s[^3]);
        // One tap, and the defeat has cleared the hexagons; the next enemy comes and its hexagons with it.
        Assert.DoesNotContain("HexagonBtn", s[^2]);
        Assert.Contains("E_3 <Enemy_After1>\n                  E_4 <Enemy_Now2>", s[^1]);
        Assert.Contains("2D_DF-022", s[^1]);
        Assert.Contains("HexagonBtn(Clone) [tap]", s[^1]);
    }

    [Fact]
    public void DFMaxModeStartsTheBattleWithFullGauges()
    {
        using var game = new GamePlayer();
        game.WriteSave("DF-001 DF-010 DF-009 - - - - - - - -", "DF-001 DF-010 DF-009");
        string s = Debug(game, "tap DFMAXButton; " + ToBattle + "show");
        Assert.Equal(3, s.Split("DFMAXEffect <DF_MAX>").Length - 1);
    }

    [Fact]
    public void EachDefeatedEnemyPostsItsLogOnce()
    {
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8089/");
        listener.Start();
        var posts = new List<string>();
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
        string s = Debug(game, "tap WeakButton; " + ToBattle + "tap HexagonBtn(Clone); wait 15; tap HexagonBtn(Clone); wait 0.5; tap HexagonBtn(Clone); wait 12; show");
        Assert.Contains("E_4 <Enemy_After2>", s);
        List<Dictionary<string, object>> mine;
        lock (posts) mine = posts.Select(p => (Dictionary<string, object>)MiniJSON.Json.Deserialize(p)).ToList();
        Assert.Equal(2, mine.Count);
        Assert.All(mine, p => Assert.Equal(new[] { "apparance_count", "bad_count", "difficulty", "excelent_count", "good_count", "miss_count", "tap_count" }, p.Keys.Order()));
    }

    [Fact]
    public void BackGoesToThePreviousScene()
    {
        string from = "debugfrom" + Guid.NewGuid().ToString("N"), file = Path.Combine(Repo(), "Assets", "Scenes", from + ".view");
        File.WriteAllText(file, "Go : ButtonDesigner, UIButtonMessage, BoxCollider\n  .MoveScene = \"debug\"\n  .MoveParts = \"index\"\n  .functionName = \"SendButtonEvent\"\n");
        try
        {
            using var game = new GamePlayer();
            string[] s = Screens(game.Run("tap Go; show; tap BackButton; show", from));
            Assert.DoesNotContain("Exception", game.Err);
            Assert.StartsWith("debug\n", s[^2]);
            Assert.StartsWith(from + "\n", s[^1]);
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void StatusMonitorReadsMemoryOnlyWhileTheDebugFlagIsOn()
    {
        Application.dataPath = Path.Combine(Repo(), "Assets");
        StatusMonitor monitor = new GameObject("StatusMonitor").AddComponent<StatusMonitor>();
        Func<string, float> field = name => (float)typeof(StatusMonitor).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor);
        MethodInfo onGui = typeof(StatusMonitor).GetMethod("OnGUI", BindingFlags.NonPublic | BindingFlags.Instance);
        onGui.Invoke(monitor, null);
        Assert.Equal(0, field("UseMemory"));
        SystemData.Instance.m_bDebugFlag = true;
        try { onGui.Invoke(monitor, null); }
        finally { SystemData.Instance.m_bDebugFlag = false; }
        Assert.InRange(field("UseMemory"), 0.001f, field("MaxMemory"));
    }

    static string Repo([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));
}
