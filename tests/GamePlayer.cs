/*
 * Runs Game.dll from the test output folder under dotnet as a child process, and gives each
 * instance its own temporary data folder through --data. Run turns "; " into line breaks, appends
 * quit, returns standard output and keeps standard error in Err. WriteSave and ReadSave write and
 * read the encrypted 00.dat in that folder through ExternalCacheSystem, and Dispose deletes the
 * folder.
 */
using System.Diagnostics;

/// <summary>Runs the player program as the README starts it, feeding it commands on standard input.</summary>
public sealed class GamePlayer : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits with no dashes, so every instance, even in parallel
    /// tests, gets its own folder.
    /// </summary>
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Replaced by each Run; it is empty only before the first run.
    /// </summary>
    public string Err = "";

    public string Run(string commands, string scene = null, string lang = null, bool debug = false, string folder = null)
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "Game.dll");
        // Runs in the given folder, or else at the repository root from Repo.
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = folder ?? Repo(), RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string a in new[] { dll, "--data", Data }) info.ArgumentList.Add(a);
        if (scene != null) { info.ArgumentList.Add("--scene"); info.ArgumentList.Add(scene); }
        if (debug) info.ArgumentList.Add("--debug");
        // LANG and LC_ALL both get the same value.
        if (lang != null) info.Environment["LANG"] = info.Environment["LC_ALL"] = lang;
        using Process p = Process.Start(info);
        // Standard error is read asynchronously while standard output is read to the end, so a
        // full pipe can't stall the child.
        Task<string> err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
        // Closing input ends it right after quit.
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Err = err.Result;
        return output;
    }

    /// <summary>The save file, decrypted by the game's own cache code.</summary>
    public string ReadSave()
    {
        string file = Path.Combine(Data, "00.dat");
        // Returns null when no save exists yet.
        return File.Exists(file) ? System.Text.Encoding.UTF8.GetString(ExternalCacheSystem.DecryptBytes(File.ReadAllBytes(file))) : null;
    }

    /// <summary>Writes a save as GameData.Save lays it out: the deck, owned, obtained and summoned ids, volumes and progress.</summary>
    public void WriteSave(string deck, string have, int level = 1, int exp = 0, int mission = 0, string summoned = null, string got = null, string volumes = "1, 1, 1")
    {
        // Splits on spaces: "-" becomes an empty string and every other id is quoted. "DF-001 -
        // DF-014" gives ["DF-001","","DF-014"].
        string List(string ids) => "[" + string.Join(",", ids.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(i => i == "-" ? "\"\"" : "\"" + i + "\"")) + "]";
        // Needs three comma-separated parts: BGM, SE and voice, in that order, each trimmed.
        string[] v = volumes.Split(',');
        string json = "{\"mDeckIdList\":" + List(deck) + ",\"mHaveIdList\":" + List(have) + ",\"mGetIdList\":" + List(got ?? have)
            + ",\"mSummonIdList\":" + List(summoned ?? have) + ",\"mDigimonUseDictionary\":{},\"mVol_BGM\":" + v[0].Trim() + ",\"mVol_SE\":" + v[1].Trim()
            + ",\"mVol_Voice\":" + v[2].Trim() + ",\"mPlayerLevel\":" + level + ",\"mPlayerEXP\":" + exp + ",\"mPlayerMission\":" + mission + "}";
        Directory.CreateDirectory(Data);
        File.WriteAllBytes(Path.Combine(Data, "00.dat"), ExternalCacheSystem.EncryptBytes(System.Text.Encoding.UTF8.GetBytes(json)));
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, and the two
    /// GetDirectoryName calls climb from tests/GamePlayer.cs to the folder above tests.
    /// </summary>
    internal static string Repo([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

    public void Dispose()
    {
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }
}
