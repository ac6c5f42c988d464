/*
 * Checks the game's data tables as they are loaded. The static constructor points
 * Application.dataPath at the repository's Assets folder, so DataBase, SystemData and Resources
 * read the real files. Each test then checks counts, ordering and the ids one table names in
 * another.
 */
using UnityEngine;
using Xunit;

/// <summary>Loads every table through DataBase and SummonChecker and walks the cross-references the jobs rely on.</summary>
public class DataTablesTests
{
    static DataTablesTests()
    {
        // A static constructor runs once, before the class's first test touches DataBase.
        Application.dataPath = Path.Combine(Repo(), "Assets");
    }

    /// <summary>
    /// The compiler fills file with this source file's path. Two directory steps go from
    /// tests/DataTablesTests.cs to the repository root.
    /// </summary>
    static string Repo([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

    [Fact]
    public void EveryMissionHasItsRowsAndEveryIdNamedExists()
    {
        var ids = DataBase.GetDigimonDBList().Select(d => d.mId).ToHashSet();
        // Creatures run DF-001 to DF-075 in order; "D3" pads 7 to "007".
        Assert.Equal(Enumerable.Range(1, 75).Select(i => "DF-" + i.ToString("D3")), DataBase.GetDigimonDBList().Select(d => d.mId));
        Assert.Equal(Enumerable.Range(1, 12), DataBase.GetStageDBList().Select(s => s.mId));
        var missions = DataBase.GetStageDBList().SelectMany(s => DataBase.GetMissionDBList(s.mId.ToString())).ToList();
        // The twelve stages together hold the missions 0 to 68, each once, in any order.
        Assert.Equal(Enumerable.Range(0, 69), missions.Select(m => m.mId).OrderBy(i => i));
        foreach (MissionData m in missions)
        {
            string id = m.mId.ToString();
            Assert.All(m.mMissionEnemyList, e => Assert.Contains(e, ids));
            List<EnemyStatusData> enemies = DataBase.GetEnemyStatusDataList(id);
            Assert.NotEmpty(enemies);
            Assert.All(enemies, e => { Assert.Contains(e.enemyId, ids); Assert.NotNull(DataBase.GetHexagonDifficultyData(e.difficulty)); });
            // The last enemy row of a mission is its boss.
            Assert.Equal(enemies[^1].enemyId, SystemData.Instance.GetBossId(id).mId);
            Assert.NotNull(DataBase.GetMakeHexagonData(id));
            Assert.NotNull(DataBase.GetMissionAttributeData(id));
            Assert.All(DataBase.GetDropData(id).probability.Keys, d => Assert.Contains(d, ids));
        }
        var names = missions.GroupBy(m => m.mStageId).Select(g => g.Select(m => m.mMissionName));
        // Within each stage, mission names read "1", "2" and so on in listed order.
        Assert.All(names, n => Assert.Equal(Enumerable.Range(1, n.Count()).Select(i => i.ToString()), n));
    }

    [Fact]
    public void LevelsAscendToTheTopAndEachHasItsEmblem()
    {
        List<LevelData> levels = DataBase.GetLevelDataDBList();
        Assert.Equal(Enumerable.Range(1, 8), levels.Select(l => l.level));
        Assert.Equal(levels.Select(l => l.needEXP).OrderBy(e => e), levels.Select(l => l.needEXP));
        Assert.Equal(Const.MAX_EXP, levels[^1].needEXP);
        Assert.All(levels, l => Assert.NotNull(DataBase.GetEmblemData(l.level)));
    }

    [Fact]
    public void EveryCreatureHasAFusionOrASpecialAndFusionsNameOwnedIds()
    {
        var ids = DataBase.GetDigimonDBList().Select(d => d.mId).ToHashSet();
        List<DigiFusionData> fusions = DataBase.GetDigiFusionDBList();
        Assert.All(fusions, f => Assert.All(f.mMaterialList.Append(f.mId), m => Assert.Contains(m, ids)));
        // Each creature must be a fusion's result or material, or else have special data.
        Assert.All(ids, id => Assert.True(fusions.Any(f => f.mId == id || f.mMaterialList.Contains(id)) || DataBase.GetSpecialData(id) != null, id));
        Assert.Contains(DataBase.GetFirstGetData().GetFirstDigimon(), ids);
    }

    [Fact]
    public void EveryCardCodeNamesACreatureAndHelpIdsFollowTheRows()
    {
        var ids = DataBase.GetDigimonDBList().Select(d => d.mId).ToHashSet();
        foreach (string line in File.ReadAllLines(Path.Combine(Repo(), "Assets/Resources/DataBase/CodeList.csv")).Skip(1))
        {
            // The header row is skipped, and the code is the second column: four letters from A to
            // D.
            string code = line.Split(',')[1];
            Assert.Matches("^[A-D]{4}$", code);
            Assert.Contains(SummonChecker.GetSummonIdForCode(code), ids);
        }
        foreach (SystemLanguage lang in new[] { SystemLanguage.English, SystemLanguage.Spanish })
        {
            Application.systemLanguage = lang;
            List<HelpData> help = DataBase.GetHelpDBList();
            Assert.Equal(Enumerable.Range(0, help.Count), help.Select(h => h.mId));
        }
        // The language is set back to English so that later loads read the English tables.
        Application.systemLanguage = SystemLanguage.English;
    }

    [Fact]
    public void EverySoundNumberHasItsClip()
    {
        Assert.NotNull(SystemData.Instance);
        foreach (var f in typeof(SoundData).GetFields().Where(f => f.FieldType == typeof(int)))
        {
            // Each int field is a clip number, and the field's prefix picks the folder: BGM_ gives
            // BGM, SE_ gives SE, and any other gives Voice.
            string kind = f.Name.StartsWith("BGM_") ? "BGM" : f.Name.StartsWith("SE_") ? "SE" : "Voice";
            Assert.True(Resources.Load("Sounds/" + kind + "/" + f.GetValue(null), typeof(AudioClip)) != null, f.Name);
        }
        Assert.All(SoundData.VOICE_DICTIONARY.Values, n => Assert.True(Resources.Load("Sounds/Voice/" + n, typeof(AudioClip)) != null, "voice " + n));
    }
}
