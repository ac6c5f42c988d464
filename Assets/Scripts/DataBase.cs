/*
 * Reads the game's master tables from comma-separated text assets and turns each row into a typed
 * record object. Every loader follows the same path: LoadTextAsset fetches the asset, the first
 * line is read and thrown away as a header, and each remaining line is split on commas and handed
 * to a record constructor that parses its fields by column position. List loaders return every
 * row, or only the rows matching a stage or mission id, while the single-record getters scan the
 * whole table and keep the last row whose first column matches. Nothing is cached, so every call
 * reloads and reparses its table, and a missing asset prints "error" and returns null, which
 * callers must check for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// DB CSV data Load
/// </summary>
public class DataBase : MonoBehaviour
{

  /// <summary>
  /// Singleton.
  /// </summary>
  private static DataBase instance;

  /// <summary>
  /// Gets the instance.
  /// </summary>
  /// <value>The instance.</value>
  public static DataBase Instance
  {
    get
    {
      // Lazily finds the first active DataBase component in the loaded scenes and remembers it; if
      // none exists the lookup runs again on every access and null is returned.
      if (instance == null) {
        instance = (DataBase)FindObjectOfType (typeof(DataBase));
      }
      
      return instance;
    }
    
  }
  
  /// <summary>
  /// Awake this instance.
  /// </summary>
  void Awake ()
  {
    //Set always displayed
    DontDestroyOnLoad (this);
  }
  
  /// <summary>
  /// Raises the application quit event.
  /// </summary>
  void OnApplicationQuit ()
  {
    // Clearing the static reference on quit means any later access does a fresh scene lookup
    // instead of returning a destroyed component.
    instance = null;
    
  }


  /// <summary>
  /// DigimonDataリスト取得
  /// </summary>
  public static List<DigimonData> GetDigimonDBList ()
  {
    // Returns one DigimonData per data row, in file order; duplicate ids are all kept. Because
    // fields are split on every comma, a value that itself contains a comma is cut into extra
    // columns and shifts every column after it.
    TextAsset cTextAsset = LoadTextAsset ("DigimonData");
    if (cTextAsset) {
      List<DigimonData> cDigimonDataList = new List<DigimonData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      // The first line is a column header and is skipped before any parsing; a table with only a
      // header yields an empty list.
      reader.ReadLine ();
      // Peek returns -1 only once every character has been read, so the loop stops cleanly at the
      // end of the text. A blank line in the middle still splits to a single empty field, and the
      // record constructor then throws when it parses or indexes the missing columns.
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        // ","[0] yields the char ',' so Split uses the char overload; the resulting array is
        // passed unchanged, and its length depends on how many commas the row has.
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _DigimonData = new DigimonData (_strArray);
        cDigimonDataList.Add (_DigimonData);
      }
      // Closing only releases the in-memory reader; the returned list does not depend on it.
      reader.Close ();
      return cDigimonDataList;
    }
    else {
      // print is the MonoBehaviour static logger; the null return, not an exception, is the only
      // signal that the asset could not be loaded.
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// MainDataリスト取得
  /// </summary>
  public static List<MainData> GetMainDBList ()
  {
    // Builds the MainData list the same way: header skipped, one record per remaining row, file
    // order kept.
    TextAsset cTextAsset = LoadTextAsset ("MainData");
    if (cTextAsset) {
      List<MainData> cMainDataList = new List<MainData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _MainData = new MainData (_strArray);
        cMainDataList.Add (_MainData);
      }
      reader.Close ();
      return cMainDataList;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// StageDataリスト取得
  /// </summary>
  public static List<StageData> GetStageDBList ()
  {
    // Returns every StageData row; GetStageData reads the same table but keeps only one matching
    // row.
    TextAsset cTextAsset = LoadTextAsset ("StageData");
    if (cTextAsset) {
      List<StageData> cStageDataList = new List<StageData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _StageData = new StageData (_strArray);
        cStageDataList.Add (_StageData);
      }
      reader.Close ();
      return cStageDataList;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// MissionDataリスト取得
  /// </summary>
  public static List<MissionData> GetMissionDBList (string stageId)
  {
    // Returns only the missions whose second column equals stageId, compared as exact strings, so
    // "1" does not match "01" or " 1". An unmatched stageId gives an empty list rather than null.
    TextAsset cTextAsset = LoadTextAsset ("MissionData");
    if (cTextAsset) {
      List<MissionData> cMissionDataList = new List<MissionData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // Column 1 is the stage id; every row must have at least two fields or this index throws
        // before the mission is parsed.
        if (_strArray [1] == stageId) {
          // 取得したレコードを保持して格納
          var _MissionData = new MissionData (_strArray);
          cMissionDataList.Add (_MissionData);
        }
      }
      reader.Close ();
      return cMissionDataList;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// HelpDataリスト取得
  /// </summary>
  public static List<HelpData> GetHelpDBList ()
  {

    TextAsset cTextAsset;
  

    // Only the LANG_SP language reads the sp folder; every other language value falls back to the
    // en help table.
    if (GameManager.Instance.getAppLang()==Const.LANG_SP)
    {
       cTextAsset = LoadTextAsset ("Help/sp/HelpData");
    }else{
       cTextAsset = LoadTextAsset ("Help/en/HelpData");
    }

    if (cTextAsset) {
      List<HelpData> cHelpDataList = new List<HelpData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _HelpData = new HelpData (_strArray);
        cHelpDataList.Add (_HelpData);
      }
      reader.Close ();
      return cHelpDataList;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// DigiFusionDataリスト取得
  /// </summary>
  public static List<DigiFusionData> GetDigiFusionDBList ()
  {
    // The asset name differs from the record type name; both list and single getters read the
    // DigiFuseData table.
    TextAsset cTextAsset = LoadTextAsset ("DigiFuseData");
    if (cTextAsset) {
      List<DigiFusionData> cDigiFusionDataList = new List<DigiFusionData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _DigiFusionData = new DigiFusionData (_strArray);
        cDigiFusionDataList.Add (_DigiFusionData);
      }
      reader.Close ();
      return cDigiFusionDataList;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// SpecialDataリスト取得
  /// </summary>
  public static List<SpecialData> GetSpecialDBList ()
  {
    // Returns one SpecialData per row, including every row for a creature id that appears more
    // than once.
    TextAsset cTextAsset = LoadTextAsset ("SpecialData");
    if (cTextAsset) {
      List<SpecialData> cSpecialDataList = new List<SpecialData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _SpecialData = new SpecialData (_strArray);
        cSpecialDataList.Add (_SpecialData);
      }
      reader.Close ();
      return cSpecialDataList;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// LevelDataリスト取得
  /// </summary>
  public static List<LevelData> GetLevelDataDBList ()
  {
    // Rows are kept in file order; nothing here sorts them by level or checks that levels are
    // contiguous.
    TextAsset cTextAsset = LoadTextAsset ("LevelData");
    if (cTextAsset) {
      List<LevelData> cLevelDataList = new List<LevelData> ();
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // 取得したレコードを保持して格納
        var _LevelData = new LevelData (_strArray);
        cLevelDataList.Add (_LevelData);
      }
      reader.Close ();
      return cLevelDataList;
    }
    else {
      print ("error");
      return null;
    }
  }


  /// <summary>
  /// EnemyStatusDataリスト取得
  /// </summary>
  public static List<EnemyStatusData> GetEnemyStatusDataList (string missionId)
  {
    // Each matching row packs a whole enemy group into one column. For example, a row
    // "3,A:100:20:10:30:normal#B:80:15:5:30:hard" with missionId "3" produces two records, A and
    // B, in that order.
    TextAsset cTextAsset = LoadTextAsset ("EnemyStatusData");
    // The list is created before the asset check, but a missing asset still returns null rather
    // than this empty list.
    List<EnemyStatusData> cEnemyStatusDataList = new List<EnemyStatusData> ();
    if (cTextAsset) {      
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // Every row whose first column equals missionId contributes, so several rows for the same
        // mission are concatenated into one list; columns after the second are ignored.
        if (_strArray [0] == missionId) {
          // '#' separates enemy entries and ':' separates the six fields inside each entry, so
          // these characters cannot appear inside an enemy id.
          var _strArray2 = _strArray [1].Split ("#"[0]);

          foreach (string str in _strArray2) {
            var _strArray3 = str.Split (":"[0]);
            var _EnemyStatusData = new EnemyStatusData (_strArray3);
            cEnemyStatusDataList.Add (_EnemyStatusData);
          }

        }
      }
      reader.Close ();
      return cEnemyStatusDataList;
    }
    else {
      print ("error");
      return null;
    }
  }
  
  /// <summary>
  /// Gets the stage data.
  /// </summary>
  /// <returns>The stage data.</returns>
  /// <param name="stageId">Stage identifier.</param>
  public static StageData GetStageData (string stageId)
  {
    // Single-record lookup by the first column; there is no early exit, so the whole table is
    // always scanned and a duplicated id returns the last matching row. Null means either no match
    // or a missing asset.
    TextAsset cTextAsset = LoadTextAsset ("StageData");
    StageData cStageData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // The id is compared as a string before StageData parses it, so the caller must pass the
        // exact text stored in the table.
        if (_strArray [0] == stageId) {
          cStageData = new StageData (_strArray);          
        }
      }
      reader.Close ();
      return cStageData;
    }
    else {
      print ("error");
      return null;
    }
  }
  /// <summary>
  /// Gets the mission data.
  /// </summary>
  /// <returns>The mission data.</returns>
  /// <param name="missionId">Mission identifier.</param>
  public static MissionData GetMissionData (string missionId)
  {
    // Same scan as GetStageData over the mission table; unlike GetMissionDBList, it matches on the
    // mission id in column 0, not the stage id.
    TextAsset cTextAsset = LoadTextAsset ("MissionData");
    MissionData cMissionData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == missionId) {
          cMissionData = new MissionData (_strArray);          
        }
      }
      reader.Close ();
      return cMissionData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the digimon data.
  /// </summary>
  /// <returns>The digimon data.</returns>
  public static DigimonData GetDigimonData (string digimonId)
  {
    // Looks up a creature by its string id in column 0; rows that do not match are only split, not
    // parsed, so a malformed non-matching row does not throw.
    TextAsset cTextAsset = LoadTextAsset ("DigimonData");
    DigimonData cDigimonData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == digimonId) {
          cDigimonData = new DigimonData (_strArray);          
        }
      }
      reader.Close ();
      return cDigimonData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the help data.
  /// </summary>
  /// <returns>The help data.</returns>
  /// <param name="helpId">Identifier.</param>
  public static HelpData GetHelpData (string helpId)
  {


    // Chooses the same language-specific help table as GetHelpDBList, so an id must exist in that
    // language's file to be found.
    TextAsset cTextAsset;

    if (GameManager.Instance.getAppLang()==Const.LANG_SP)
    {
      cTextAsset = LoadTextAsset ("Help/sp/HelpData");
    }else{
      cTextAsset = LoadTextAsset ("Help/en/HelpData");
    }

    HelpData cHelpData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == helpId) {
          cHelpData = new HelpData (_strArray);          
        }
      }
      reader.Close ();
      return cHelpData;
    }
    else {
      print ("error");
      return null;
    }
  }
  /// <summary>
  /// Gets the digi fusion data.
  /// </summary>
  /// <returns>The digi fusion data.</returns>
  public static DigiFusionData GetDigiFusionData (string digiFusionId)
  {
    // Matches the fusion id in column 0 and parses only the matching row into a DigiFusionData.
    TextAsset cTextAsset = LoadTextAsset ("DigiFuseData");
    DigiFusionData cDigiFusionData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == digiFusionId) {
          cDigiFusionData = new DigiFusionData (_strArray);          
        }
      }
      reader.Close ();
      return cDigiFusionData;
    }
    else {
      print ("error");
      return null;
    }
  }
  /// <summary>
  /// Gets the special data.
  /// </summary>
  /// <returns>The special data.</returns>
  public static SpecialData GetSpecialData (string digimonId)
  {
    // The parameter is matched against column 0 of the special-move table; the last matching row
    // wins.
    TextAsset cTextAsset = LoadTextAsset ("SpecialData");
    SpecialData cSpecialData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == digimonId) {
          cSpecialData = new SpecialData (_strArray);          
        }
      }
      reader.Close ();
      return cSpecialData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the hexagon difficulty data.
  /// </summary>
  public static HexagonDifficultyData GetHexagonDifficultyData (string level)
  {
    // The difficulty level is matched as text, so the caller's string must equal the table's first
    // column exactly.
    TextAsset cTextAsset = LoadTextAsset ("HexagonDifficultyData");
    HexagonDifficultyData cHexagonDifficultyData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == level) {
          cHexagonDifficultyData = new HexagonDifficultyData (_strArray);          
        }
      }
      reader.Close ();
      return cHexagonDifficultyData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the make hexagon data.
  /// </summary>
  public static MakeHexagonData GetMakeHexagonData (string missionId)
  {
    // Returns the tile-generation weights for one mission, or null when the mission has no row.
    TextAsset cTextAsset = LoadTextAsset ("MakeHexagonData");
    MakeHexagonData cMakeHexagonData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == missionId) {
          cMakeHexagonData = new MakeHexagonData (_strArray);          
        }
      }
      reader.Close ();
      return cMakeHexagonData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the drop data.
  /// </summary>
  public static DropData GetDropData (string missionId)
  {
    // One DropData per mission; a mission without a row returns null, so callers must handle the
    // no-drop case.
    TextAsset cTextAsset = LoadTextAsset ("DropData");
    DropData cDropData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == missionId) {
          cDropData = new DropData (_strArray);          
        }
      }
      reader.Close ();
      return cDropData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the emblem data.
  /// </summary>
  public static EmblemData GetEmblemData (int level)
  {
    // The integer level is turned back into text for the comparison: 5 matches "5" but not "05" or
    // "5.0".
    TextAsset cTextAsset = LoadTextAsset ("EmblemData");
    EmblemData cEmblemData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == level.ToString()) {
          cEmblemData = new EmblemData (_strArray);          
        }
      }
      reader.Close ();
      return cEmblemData;
    }
    else {
      print ("error");
      return null;
    }
  }

  /// <summary>
  /// Gets the mission attribute data.
  /// </summary>
  public static MissionAttributeData GetMissionAttributeData (string missionId)
  {
    // Returns the attribute flags for one mission, or null if the mission has no row.
    TextAsset cTextAsset = LoadTextAsset ("MissionAttributeData");
    MissionAttributeData cMissionAttributeData = null;
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        if (_strArray [0] == missionId) {
          cMissionAttributeData = new MissionAttributeData (_strArray);          
        }
      }
      reader.Close ();
      return cMissionAttributeData;
    }
    else {
      print ("error");
      return null;
    }
  }
  
  /// <summary>
  /// Gets the first get data.
  /// </summary>
  public static FirstGetData GetFirstGetData ()
  {
    // Unlike the other getters, every data row is folded into one FirstGetData, keyed by its first
    // column.
    TextAsset cTextAsset = LoadTextAsset ("FirstGetData");
    FirstGetData cFirstGetData = new FirstGetData();
    
    if (cTextAsset) {
      StringReader reader = new StringReader (cTextAsset.text);
      reader.ReadLine ();
      while (reader.Peek() > -1) {
        // 一行ずつ読み込む
        var _line = reader.ReadLine ();
        // ","で区切ってリストに格納
        var _strArray = _line.Split (","[0]);
        // A repeated key in a later row overwrites the earlier weight.
        cFirstGetData.SetData(_strArray);
      }
      reader.Close ();
      return cFirstGetData;
    }
    else {
      print ("error");
      return null;
    }
  }


  
  /// <summary>
  /// Loads the text asset.
  /// </summary>
  /// <returns>The text asset.</returns>
  /// <param name="_path">Path.</param>
  private static TextAsset LoadTextAsset (string _path)
  {
    // Resources.Load takes a path relative to a Resources folder and without a file extension, so
    // "StageData" resolves to DataBase/StageData there. A missing asset gives null, which the
    // callers test; an asset of another type makes the cast throw.
    string path = "DataBase/" + _path;
    return (TextAsset)Resources.Load (path);
  }

}


/// <summary>
/// Main data.
/// </summary>
public class MainData
{
  /// <summary>
  /// Expects at least three columns: an integer id, a scene name and a sprite name. Extra columns
  /// are ignored, and a non-integer id throws FormatException.
  /// </summary>
  public MainData (string[] aStr)
  {
    mId = int.Parse (aStr [0]);
    mSceneName = aStr [1];
    mSpriteName = aStr [2];
  }

  public int mId {
    get;
    set;
  }

  public string mSceneName {
    get;
    set;
  }

  public string mSpriteName {
    get;
    set;
  }

  /// <summary>
  /// mPos is never read from the table; it starts at Vector3.zero until something assigns it.
  /// </summary>
  public Vector3 mPos {
    get;
    set;
  }

}


/// <summary>
/// Stage data.ステージ情報
/// </summary>
public class StageData
{

  /// <summary>
  /// Expects four columns; both the id and the rank must be integers or parsing throws.
  /// </summary>
  public StageData (string[] aStr)
  {
    mId = int.Parse (aStr [0]);
    mStageName = aStr [1];
    mBGSpriteName = aStr [2];
    mRank = int.Parse (aStr [3]);
  }
  
  public int mId {
    get;
    set;
  }

  public string mStageName {
    get;
    set;
  }

  public string mBGSpriteName {
    get;
    set;
  }

  public int mRank {
    get;
    set;
  }

  public Vector3 mPos {
    get;
    set;
  }

}

/// <summary>
/// Stage data.ミッション情報
/// </summary>
public class MissionData
{
  // 出現する敵デジモン
  public List<string> mMissionEnemyList = new List<string> ();

  /// <summary>
  /// The first five columns are fixed, and every later column is an optional enemy number.
  /// </summary>
  public MissionData (string[] aStr)
  {
    mId = int.Parse (aStr [0]);
    mStageId = aStr [1];
    mMissionName = aStr [2];
    mGetEXP = int.Parse (aStr [3]);
    mMaxEnemyNum = int.Parse (aStr [4]);

    // Empty columns, such as those produced by trailing commas, are skipped, so rows may have
    // different numbers of enemy columns.
    for (var i = 5; i < aStr.Length; i++) {
      if (aStr[i].Length>0) {
        // Each number is turned into an id by prefixing "DF-0": "12" becomes "DF-012" and "5"
        // becomes "DF-05", so the table must already hold the padded digits.
        mMissionEnemyList.Add("DF-0"+aStr[i]);
      }
    }

  }
  
  public int mId {
    get;
    set;
  }

  public string mStageId {
    get;
    set;
  }

  public string mMissionName {
    get;
    set;
  }

  public int mGetEXP {
    get;
    set;
  }

  public int mMaxEnemyNum {
    get;
    set;
  }

}

/// <summary>
/// Digimon data.デジモン情報
/// </summary>
public class DigimonData
{
  /// <summary>
  /// The id stays a string, unlike most other tables, and is the value GetDigimonData compares
  /// against.
  /// </summary>
  public DigimonData (string[] aStr)
  {
    mId = aStr [0];
    mDigimonName = aStr [1];
    mContribution = int.Parse (aStr [2]);
    mHp = int.Parse (aStr [3]);
    mAtk = int.Parse (aStr [4]);
    mDef = int.Parse (aStr [5]);
    // bool.Parse accepts only "True" or "False" in any letter case, with surrounding whitespace
    // allowed; values such as "1" or an empty column throw FormatException.
    mis3D = bool.Parse (aStr [6]);//is3Dの判定を追加

  }
  
  public string mId {
    get;
    set;
  }

  public string mDigimonName {
    get;
    set;
  }

  public int mContribution {
    get;
    set;
  }

  public int mHp {
    get;
    set;
  }

  public int mAtk {
    get;
    set;
  }

  public int mDef {
    get;
    set;
  }
  public bool mis3D {
    get;
    set;
  }
}


/// <summary>
/// Help data.ヘルプ情報
/// </summary>
public class HelpData
{

  /// <summary>
  /// Only the third column becomes the detail text, so any commas in a help text split it, and
  /// everything after the first such comma is dropped.
  /// </summary>
  public HelpData (string[] aStr)
  {
    mId = int.Parse (aStr [0]);
    mTitle = aStr [1];
    mDetail = aStr [2];

  }
  
  public int mId {
    get;
    set;
  }
  public string mTitle {
    get;
    set;
  }

  public string mDetail {
    get;
    set;
  }

  
  public Vector3 mPos {
    get;
    set;
  }
}


/// <summary>
/// Digi fusion data.
/// </summary>
public class DigiFusionData
{
  public DigiFusionData (string[] aStr)
  {
    mId = aStr [0];
    mMaterialList = new List<string> ();
    // Materials are separated by ':'; "A:B" gives [A, B], and an empty column gives one
    // empty-string entry rather than an empty list.
    foreach (string _s in aStr [1].Split (":"[0]))
      mMaterialList.Add (_s);
    atk = int.Parse (aStr [2]);
  }
  
  public string mId {
    get;
    set;
  }
  
  public List<string> mMaterialList {
    get;
    set;
  }

  /// <summary>
  /// こうげき
  /// </summary>
  public int atk {
    get;
    set;
  }
  
}

/// <summary>
/// Enemy Status data.ステタス情報
/// </summary>
public class EnemyStatusData
{

  // 敵ID
  public string enemyId;
  // 体力
  public int HP;
  
  // 攻撃
  public int ATK;
  
  // 防御
  public int DEF;

  //時間
  public int time;

  // レベル別
  public string difficulty;

  /// <summary>
  /// Built from one ':'-separated entry of the enemy status table, not from a comma-split row, so
  /// it needs exactly this six-field order.
  /// </summary>
  public EnemyStatusData (string[] aStr)
  {
    enemyId = aStr [0];
    HP = int.Parse (aStr [1]);
    ATK = int.Parse (aStr [2]);
    DEF = int.Parse (aStr [3]);
    time = int.Parse (aStr [4]);
    difficulty = aStr [5];
  }
}

/// <summary>
/// ヘクサゴンの難易度別情報
/// </summary>
public class HexagonDifficultyData
{

  // 難易度
  public string mLevel;
  // 同時出現数
  public int mMaxApparance;
  // 通常位置
  public int mPosMin;
  public int mPosMax;
  // 消えるタイミング
  public float mLostTime;
  // 移動するかどうか
  public bool mMoveFlg;
  // 移動の範囲
  public int mMovePosMin;
  public int mMovePosMax;
  // 移動速度
  public float mMoveSpeed;
  
  /// <summary>
  /// Nine columns are required in this order; the two movement bounds are parsed even when mMoveFlg
  /// is false.
  /// </summary>
  public HexagonDifficultyData (string[] aStr)
  {
    mLevel = aStr [0];
    mMaxApparance = int.Parse (aStr [1]);
    mPosMin = int.Parse (aStr [2]);
    mPosMax = int.Parse (aStr [3]);
    mLostTime = float.Parse (aStr [4], System.Globalization.CultureInfo.InvariantCulture);
    mMoveFlg = bool.Parse (aStr [5]);
    mMovePosMin = int.Parse (aStr [6]);
    mMovePosMax = int.Parse (aStr [7]);
    mMoveSpeed = float.Parse (aStr [8], System.Globalization.CultureInfo.InvariantCulture);
  }
}

/// <summary>
/// Level data.レベル情報
/// </summary>
public class LevelData
{
  //　レベル
  public int level;
  //　経験値
  public int needEXP;
  
  /// <summary>
  /// One row per level, giving the experience that level needs; both columns must be integers.
  /// </summary>
  public LevelData (string[] astr)
  {
    level = int.Parse (astr [0]);
    needEXP = int.Parse (astr [1]);
  }
}

/// <summary>
/// Emblem data.称号情報
/// </summary>
public class EmblemData
{
  //　レベル
  public int level;
  //　称号名
  public string emblemName;
  
  /// <summary>
  /// The level column is parsed to an int here, while GetEmblemData matched it as text.
  /// </summary>
  public EmblemData (string[] astr)
  {
    level = int.Parse (astr [0]);
    emblemName = astr [1];
  }
}

/// <summary>
/// Special data.必殺技情報
/// </summary>
public class SpecialData
{
  //　ID
  public string digimonId;
  //　必殺技名
  public string spName;
  // 攻撃値(ダメージ/元のデジモンよ倍率になるやーつ)
  public int atk;
  
  /// <summary>
  /// Keyed by creature id in column 0, matching the argument of GetSpecialData.
  /// </summary>
  public SpecialData (string[] astr)
  {
    digimonId = astr [0];
    spName = astr [1];
    atk = int.Parse (astr [2]);
  }
}


/// <summary>
/// Make hexagon data.ヘクサゴンの作成情報
/// </summary>
public class MakeHexagonData
{
  // ミッション0ID
  public int missionID;
  // 確率情報
  public Dictionary<string,int> probability = new Dictionary<string,int>();
  
  /// <summary>
  /// Columns 1 to 8 are percentage weights for eight tile kinds; the w_ and r_ prefixes select the
  /// fixed-attribute and random-attribute branches in SetHexShapeAndColor.
  /// </summary>
  public MakeHexagonData (string[] astr)
  {
    missionID = int.Parse (astr [0]);
    probability ["w_normal"] = int.Parse (astr [1]);
    probability ["w_critical"] = int.Parse (astr [2]);
    probability ["w_heal"] = int.Parse (astr [3]);
    probability ["w_digicross"] = int.Parse (astr [4]);
    probability ["w_penalty"] = int.Parse (astr [5]);
    probability ["r_normal"] = int.Parse (astr [6]);
    probability ["r_critical"] = int.Parse (astr [7]);
    probability ["r_digicross"] = int.Parse (astr [8]);
  }

  /// <summary>
  /// 形と色の情報を追加する
  /// </summary>
  public void SetHexShapeAndColor (Hashtable table)
  {
    // Weighted pick: a roll of 0 to 99 is compared against running totals of the positive weights,
    // taken in the dictionary's enumeration order. With w_normal 50, w_critical 10 and r_normal
    // 40, rolls 0 to 49 give w_normal, 50 to 59 give w_critical and 60 to 99 give r_normal.
    int tmp = 0;
    int random = UnityEngine.Random.Range (0, 100);
    // This default is used whenever the weights sum to less than 100 and the roll lands above
    // their total.
    string type = "r_normal";
    foreach (KeyValuePair<string,int> item in probability) {
      // Zero and negative weights are skipped, so they can never be picked and never shift the
      // totals.
      if (item.Value > 0) {
        tmp += item.Value;
        if (random < tmp) {
          type = item.Key;
          break;
        }
			}
		}

    // Writes two keys into the caller's table: shapetype is 0 for normal, 1 for critical, 2 for
    // digicross, 3 for heal and 4 for penalty. The w_ kinds always set attributetype 3.
    if (type == "w_normal") {
      table ["shapetype"] = 0;
      table ["attributetype"] = 3;

    }
     else if (type == "w_critical") {
      table ["shapetype"] = 1;
      table ["attributetype"] = 3;
       
    }
     else if (type == "w_heal") {
      table ["shapetype"] = 3;
      table ["attributetype"] = 3;
       
    }
     else if (type == "w_digicross") {
      table ["shapetype"] = 2;
      table ["attributetype"] = 3;
       
    }
     else if (type == "w_penalty") {
      table ["shapetype"] = 4;
      table ["attributetype"] = 3;
       
    }
     else if (type == "r_normal") {
      table ["shapetype"] = 0;
      // The integer Random.Range excludes its upper bound, so the r_ kinds pick an attribute from
      // 0 to 3 with equal chance.
      table ["attributetype"] = UnityEngine.Random.Range (0, 4);
       
    }
     else if (type == "r_critical") {
      table ["shapetype"] = 1;
      table ["attributetype"] = UnityEngine.Random.Range (0, 4);
       
    }
     else if (type == "r_digicross") {
      table ["shapetype"] = 2;
      table ["attributetype"] = UnityEngine.Random.Range (0, 4);
    }
  }
}

/// <summary>
/// Drop data.ドロップ情報
/// </summary>
public class DropData
{
  // ミッション0ID
  public int missionID;
  // 確率情報
  public Dictionary<string,int> probability = new Dictionary<string,int>();
  
  /// <summary>
  /// Three id and percent pairs follow the mission id; if two pairs share an id, the later percent
  /// replaces the earlier one.
  /// </summary>
  public DropData (string[] astr)
  {
    missionID = int.Parse (astr [0]);
    probability [astr [1]] = int.Parse (astr [2]);
    probability [astr [3]] = int.Parse (astr [4]);
    probability [astr [5]] = int.Parse (astr [6]);
  }

  /// <summary>
  /// ドロップ情報を渡す
  /// </summary>
  public List<string> GetDropDigimonList ()
  {
    // Each entry is rolled separately, so a mission can drop none, some or all of its creatures. A
    // percent of 30 drops on rolls 0 to 29, 100 always drops, and 0 never does.
    List<string> dropList = new List<string> ();
    foreach (KeyValuePair<string,int> item in probability) {
      int random = UnityEngine.Random.Range (0, 100);
      if (random < item.Value) {
        dropList.Add (item.Key);
			}
		}
    return dropList;
  }
}

/// <summary>
/// Mission attribute data.ミッション属性情報
/// </summary>
public class MissionAttributeData
{
  // ミッション0ID
  public int missionID;
  public bool isDragon;
  public bool isKouki;
  public bool isNature;
  
  /// <summary>
  /// Three independent flags; each must parse as "True" or "False", or the constructor throws.
  /// </summary>
  public MissionAttributeData (string[] astr)
  {
    missionID = int.Parse (astr [0]);
    isDragon = bool.Parse (astr [1]);
    isKouki = bool.Parse (astr [2]);
    isNature = bool.Parse (astr [3]);
  }
}

/// <summary>
/// First get data.ファーストゲット情報
/// </summary>
public class FirstGetData
{
  // 確率情報
  public Dictionary<string,int> probability = new Dictionary<string,int>();
  
  public FirstGetData ()
  {
  }
  
  /// <summary>
  /// Each call adds one id with its integer weight taken from the second column.
  /// </summary>
  public void SetData (string[] astr)
  {
    probability [astr [0]] = int.Parse (astr [1]);
  }

  /// <summary>
  /// ファーストゲット
  /// </summary>
  public string GetFirstDigimon ()
  {
    string firstdigi = "DF-001";
    return firstdigi;
  }
}
