/*
 * Keeps a static snapshot of the player's card lists, use counts, volume settings and player
 * stats, and moves it to and from an encrypted cache entry. Save pulls every value from
 * SystemData.Instance, builds a Hashtable, serializes it to JSON, turns that into UTF-8 bytes,
 * encrypts them and writes them to cache key "00" as a .dat entry. Load walks the same steps
 * backwards: it refills the lists, dictionary and volumes in this class's own fields, but writes
 * level, experience and mission straight back into SystemData. The SetComplete methods overwrite
 * single lists with fixed ID sets, and JSONManager offers on-screen buttons that call Save and
 * Load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;


public static class GameData {

	static float mVol_BGM;
	static float mVol_SE;
	static float mVol_Voice;
	/// <summary>
	/// Each list is built at startup so that the SetComplete methods and the property getters have
	/// an object to work on before any Save or Load runs.
	/// </summary>
	static List<string> mDeckIdList = new List<string>();
	static List<string> mHaveIdList = new List<string>();		     	    
    static List<string> mGetIdList = new List<string>();
	static List<string> mSummonIdList = new List<string>();
	static Dictionary<string, int> mDigimonUseDictionary = new Dictionary<string, int> ();
    /// <summary>
    /// DeviceSaveです。
    /// </summary>
    public static void Save()
    {
		// Save begins by copying every value out of SystemData, so anything set here earlier, such
		// as by the SetComplete methods or the property setters, is replaced before it can be
		// written.
		mDeckIdList = SystemData.Instance.p_DeckData.GetDeckIdList();
		mHaveIdList = SystemData.Instance.p_HaveData.GetHaveDeckIdList();
		mGetIdList = SystemData.Instance.p_GetData.GetHaveDeckIdList();
		mSummonIdList = SystemData.Instance.p_SummonData;
		mDigimonUseDictionary = SystemData.Instance.p_DigimonUseDictionary;
		
		mVol_BGM = SystemData.Instance.p_Vol_BGM;
		mVol_SE = SystemData.Instance.p_Vol_SE;
		mVol_Voice = SystemData.Instance.p_Vol_Voice;

		// These key strings must match the ones Load reads exactly, because Load indexes the
		// parsed root by name and has no fallback for a missing key.
		Hashtable table = new Hashtable();
		table.Add("mDeckIdList", mDeckIdList);
		table.Add("mHaveIdList", mHaveIdList);
		table.Add("mGetIdList", mGetIdList);
		table.Add("mSummonIdList", mSummonIdList);
		table.Add("mDigimonUseDictionary", mDigimonUseDictionary);
		table.Add("mVol_BGM", mVol_BGM);
		table.Add("mVol_SE", mVol_SE);
		table.Add("mVol_Voice", mVol_Voice);
		table.Add("mPlayerLevel", SystemData.Instance.p_PlayerLevel);
		table.Add("mPlayerEXP", SystemData.Instance.p_PlayerEXP);
		table.Add("mPlayerMission", SystemData.Instance.p_PlayerMission);

				
		//データをシリアル化し、セーブします。
		string json = Json.Serialize(table);
		Log.d(json);
		var bytes = StringToUTF8ByteArray(json);
		// Encryption runs on the UTF-8 bytes, after serialization; Load decrypts before decoding,
		// so the two must stay in this order.
		bytes = ExternalCacheSystem.EncryptBytes(bytes);
		ExternalCacheSystem.CacheSave("00", bytes, CacheType.dat);
    }

	/// <summary>
	/// ゲームデータロードです。
	/// </summary>
	public static void Load()
	{
		//セーブされたデータをデシリアル化し、戻します。
		var bytes = ExternalCacheSystem.CacheLoad("00", CacheType.dat);
		// When no cache entry exists, every field keeps its current value and SystemData is left
		// untouched.
		if (bytes == null) {
			return;
		}
		bytes = ExternalCacheSystem.DecryptBytes(bytes);

		string json = UTF8ByteArrayToString(bytes);
		Log.d (json);

		// Load expects a JSON object at the root holding every key that Save writes; a missing
		// list comes back as null and makes the foreach that reads it throw.
		IDictionary root = (IDictionary) Json.Deserialize(json);
		
		//デッキ情報の取得
		IList decklist = root["mDeckIdList"] as IList;
	    // A new list is built, not the old one cleared, so any list handed out earlier by
	    // p_DeckIdList keeps its previous contents.
	    mDeckIdList = new List<string>();
		foreach (string id in decklist) {
					mDeckIdList.Add(id);
				}

		//所持情報の取得
		IList list = root["mHaveIdList"] as IList;
		mHaveIdList = new List<string>();
				foreach (string id in list) {
					mHaveIdList.Add(id);
				}

		list = root["mGetIdList"] as IList;
		mGetIdList = new List<string>();
		foreach (string id in list) {
			mGetIdList.Add(id);
		}

		//召喚情報の取得
		list = root["mSummonIdList"] as IList;
		mSummonIdList = new List<string>();
				foreach (string id in list) {
					mSummonIdList.Add(id);
				}
		
		//Digimon使用回数情報の取得
		mDigimonUseDictionary = new Dictionary<string, int>();
		// MiniJSON returns JSON objects as dictionaries, so each stored key becomes one
		// DictionaryEntry; a key that appears twice would make Add throw.
		foreach(DictionaryEntry idPair in root["mDigimonUseDictionary"] as IDictionary){
			string id = (string)idPair.Key;
			// MiniJSON stores whole numbers as boxed Int64, and an unbox must name that exact
			// type, so the value is unboxed to Int64 and then narrowed to int. A stored 5 comes
			// back as Int64 5 and then int 5.
			int useCount = (int)(Int64)idPair.Value;
			mDigimonUseDictionary.Add(id, useCount);
		}

		//サウンド設定情報の取得
		mVol_BGM = CastValueToFloat(root["mVol_BGM"]);
		mVol_SE = CastValueToFloat(root["mVol_SE"]);
		mVol_Voice = CastValueToFloat(root["mVol_Voice"]);

		//プレイヤーデータの取得
		SystemData.Instance.p_PlayerLevel = (int) CastValueToFloat(root["mPlayerLevel"]);
		SystemData.Instance.p_PlayerEXP = (int) CastValueToFloat(root["mPlayerEXP"]);
		SystemData.Instance.p_PlayerMission =(int) CastValueToFloat(root["mPlayerMission"]);
		
    }

	/// <summary>
	/// オブジェクトをフロートにキャストします
	/// </summary>
	public static float CastValueToFloat(object obj){
		// MiniJSON gives whole numbers as Int64 and numbers with a fraction as double, so a value
		// is tested against long's type. An input of 3 takes the first branch and returns 3f. An
		// input of 0.75 takes the second and returns 0.75f. A null argument throws at GetType.
		if (obj.GetType ().Equals (Int64.MaxValue.GetType ())) {
									return (Int64)obj;
								} else {
									return (float)(double)obj;
								}
	}

    public static string UTF8ByteArrayToString(Byte[] characters)
    {
        return System.Text.Encoding.UTF8.GetString(characters);
    }

   
    public static byte[] StringToUTF8ByteArray(string pJsonString)
    {
        return System.Text.Encoding.UTF8.GetBytes(pJsonString);
    }

	/// <summary>
	/// Clear empties the old list object before the field is pointed at a new 25-ID list, so any
	/// other holder of that old reference also sees it empty.
	/// </summary>
	public static void SetCompleteSummon() {
		mSummonIdList.Clear();
		List<string> completeData = new List<string>();
		completeData.Add("DF-001");
		completeData.Add("DF-002");
		completeData.Add("DF-004");
		completeData.Add("DF-005");
		completeData.Add("DF-006");
		completeData.Add("DF-007");
		completeData.Add("DF-008");
		completeData.Add("DF-009");
		completeData.Add("DF-010");
		completeData.Add("DF-011");
		completeData.Add("DF-012");
		completeData.Add("DF-013");
		completeData.Add("DF-014");
		completeData.Add("DF-015");
		completeData.Add("DF-016");
		completeData.Add("DF-017");
		completeData.Add("DF-018");
		completeData.Add("DF-019");
		completeData.Add("DF-020");
		completeData.Add("DF-032");
		completeData.Add("DF-034");
		completeData.Add("DF-035");
		completeData.Add("DF-036");
		completeData.Add("DF-068");
		completeData.Add("DF-075");
		
		mSummonIdList = completeData;
	}
	
	/// <summary>
	/// Replaces the deck with a fixed 11-ID list; the order of the Add calls is the order of the
	/// stored deck.
	/// </summary>
	public static void SetCompleteDFDeck() {
		mDeckIdList.Clear();
		List<string> completeData = new List<string>();
		completeData.Add("DF-001");
		completeData.Add("DF-010");
		completeData.Add("DF-009");
		completeData.Add("DF-014");
		completeData.Add("DF-008");
		completeData.Add("DF-017");
		completeData.Add("DF-018");
		completeData.Add("DF-007");
		completeData.Add("DF-019");
		completeData.Add("DF-011");
		completeData.Add("DF-016");

		mDeckIdList = completeData;		
	}
	
	/// <summary>
	/// Builds 117 entries, three copies each of 39 IDs, and does the same Clear-then-replace as
	/// SetCompleteSummon.
	/// </summary>
	public static void SetCompleteHaveDeck() {
		mHaveIdList.Clear();
		List<string> completeData = new List<string>();
		completeData.Add("DF-001");
		completeData.Add("DF-001");
		completeData.Add("DF-001");
		completeData.Add("DF-002");
		completeData.Add("DF-002");
		completeData.Add("DF-002");
		completeData.Add("DF-003");
		completeData.Add("DF-003");
		completeData.Add("DF-003");
		completeData.Add("DF-004");
		completeData.Add("DF-004");
		completeData.Add("DF-004");
		completeData.Add("DF-005");
		completeData.Add("DF-005");
		completeData.Add("DF-005");
		completeData.Add("DF-006");
		completeData.Add("DF-006");
		completeData.Add("DF-006");
		completeData.Add("DF-007");
		completeData.Add("DF-007");
		completeData.Add("DF-007");
		completeData.Add("DF-008");
		completeData.Add("DF-008");
		completeData.Add("DF-008");
		completeData.Add("DF-009");
		completeData.Add("DF-009");
		completeData.Add("DF-009");
		completeData.Add("DF-010");
		completeData.Add("DF-010");
		completeData.Add("DF-010");
		completeData.Add("DF-011");
		completeData.Add("DF-011");
		completeData.Add("DF-011");
		completeData.Add("DF-012");
		completeData.Add("DF-012");
		completeData.Add("DF-012");
		completeData.Add("DF-013");
		completeData.Add("DF-013");
		completeData.Add("DF-013");
		completeData.Add("DF-014");
		completeData.Add("DF-014");
		completeData.Add("DF-014");
		completeData.Add("DF-015");
		completeData.Add("DF-015");
		completeData.Add("DF-015");
		completeData.Add("DF-016");
		completeData.Add("DF-016");
		completeData.Add("DF-016");
		completeData.Add("DF-017");
		completeData.Add("DF-017");
		completeData.Add("DF-017");
		completeData.Add("DF-018");
		completeData.Add("DF-018");
		completeData.Add("DF-018");
		completeData.Add("DF-019");
		completeData.Add("DF-019");
		completeData.Add("DF-019");
		completeData.Add("DF-020");
		completeData.Add("DF-020");
		completeData.Add("DF-020");
		completeData.Add("DF-028");
		completeData.Add("DF-028");
		completeData.Add("DF-028");
		completeData.Add("DF-032");
		completeData.Add("DF-032");
		completeData.Add("DF-032");
		completeData.Add("DF-034");
		completeData.Add("DF-034");
		completeData.Add("DF-034");
		completeData.Add("DF-035");
		completeData.Add("DF-035");
		completeData.Add("DF-035");
		completeData.Add("DF-036");
		completeData.Add("DF-036");
		completeData.Add("DF-036");
		completeData.Add("DF-037");
		completeData.Add("DF-037");
		completeData.Add("DF-037");
		completeData.Add("DF-038");
		completeData.Add("DF-038");
		completeData.Add("DF-038");
		completeData.Add("DF-039");
		completeData.Add("DF-039");
		completeData.Add("DF-039");
		completeData.Add("DF-040");
		completeData.Add("DF-040");
		completeData.Add("DF-040");
		completeData.Add("DF-041");
		completeData.Add("DF-041");
		completeData.Add("DF-041");
		completeData.Add("DF-042");
		completeData.Add("DF-042");
		completeData.Add("DF-042");	
		completeData.Add("DF-045");
		completeData.Add("DF-045");
		completeData.Add("DF-045");
		completeData.Add("DF-055");
		completeData.Add("DF-055");
		completeData.Add("DF-055");	
		completeData.Add("DF-061");
		completeData.Add("DF-061");
		completeData.Add("DF-061");
		completeData.Add("DF-062");
		completeData.Add("DF-062");
		completeData.Add("DF-062");
		completeData.Add("DF-063");
		completeData.Add("DF-063");
		completeData.Add("DF-063");
		completeData.Add("DF-064");
		completeData.Add("DF-064");
		completeData.Add("DF-064");
		completeData.Add("DF-068");
		completeData.Add("DF-068");
		completeData.Add("DF-068");
		completeData.Add("DF-075");
		completeData.Add("DF-075");
		completeData.Add("DF-075");
		
		mHaveIdList = completeData;
	}
	/// <summary>
	/// Unlike the other SetComplete methods, this one refills the existing list in place with
	/// DF-001 through DF-075, 75 entries, so holders of the current reference see the new contents.
	/// </summary>
	public static void SetCompleteCollection() {
		mGetIdList.Clear();
		mGetIdList.Add("DF-001");
		mGetIdList.Add("DF-002");
		mGetIdList.Add("DF-003");
		mGetIdList.Add("DF-004");
		mGetIdList.Add("DF-005");
		mGetIdList.Add("DF-006");
		mGetIdList.Add("DF-007");
		mGetIdList.Add("DF-008");
		mGetIdList.Add("DF-009");
		mGetIdList.Add("DF-010");
		mGetIdList.Add("DF-011");
		mGetIdList.Add("DF-012");
		mGetIdList.Add("DF-013");
		mGetIdList.Add("DF-014");
		mGetIdList.Add("DF-015");
		mGetIdList.Add("DF-016");
		mGetIdList.Add("DF-017");
		mGetIdList.Add("DF-018");
		mGetIdList.Add("DF-019");
		mGetIdList.Add("DF-020");
		mGetIdList.Add("DF-021");
		mGetIdList.Add("DF-022");
		mGetIdList.Add("DF-023");
		mGetIdList.Add("DF-024");
		mGetIdList.Add("DF-025");
		mGetIdList.Add("DF-026");
		mGetIdList.Add("DF-027");
		mGetIdList.Add("DF-028");
		mGetIdList.Add("DF-029");
		mGetIdList.Add("DF-030");
		mGetIdList.Add("DF-031");
		mGetIdList.Add("DF-032");
		mGetIdList.Add("DF-033");
		mGetIdList.Add("DF-034");
		mGetIdList.Add("DF-035");
		mGetIdList.Add("DF-036");
		mGetIdList.Add("DF-037");
		mGetIdList.Add("DF-038");
		mGetIdList.Add("DF-039");
		mGetIdList.Add("DF-040");
		mGetIdList.Add("DF-041");
		mGetIdList.Add("DF-042");
		mGetIdList.Add("DF-043");
		mGetIdList.Add("DF-044");
		mGetIdList.Add("DF-045");
		mGetIdList.Add("DF-046");
		mGetIdList.Add("DF-047");
		mGetIdList.Add("DF-048");
		mGetIdList.Add("DF-049");
		mGetIdList.Add("DF-050");
		mGetIdList.Add("DF-051");
		mGetIdList.Add("DF-052");
		mGetIdList.Add("DF-053");
		mGetIdList.Add("DF-054");
		mGetIdList.Add("DF-055");
		mGetIdList.Add("DF-056");
		mGetIdList.Add("DF-057");
		mGetIdList.Add("DF-058");
		mGetIdList.Add("DF-059");
		mGetIdList.Add("DF-060");
		mGetIdList.Add("DF-061");
		mGetIdList.Add("DF-062");
		mGetIdList.Add("DF-063");
		mGetIdList.Add("DF-064");
		mGetIdList.Add("DF-065");
		mGetIdList.Add("DF-066");
		mGetIdList.Add("DF-067");
		mGetIdList.Add("DF-068");
		mGetIdList.Add("DF-069");
		mGetIdList.Add("DF-070");
		mGetIdList.Add("DF-071");
		mGetIdList.Add("DF-072");
		mGetIdList.Add("DF-073");
		mGetIdList.Add("DF-074");
		mGetIdList.Add("DF-075");
	}

    /// <summary>
    /// The getters return the live list and the setters store whatever reference they are given, so
    /// outside code can change this state without going through Save or Load.
    /// </summary>
    public static List<string> p_DeckIdList
	{
        get { return mDeckIdList; }
        set { mDeckIdList = value; }
    }

    public static List<string> p_HaveIdList {
	    get { return mHaveIdList; }
	    set { mHaveIdList = value; } 
	}
    
    public static List<string> p_GetIdList
	{
        get { return mGetIdList; }
        set { mGetIdList = value; }
    }
    public static List<string> p_SummonIdList
	{
        get { return mSummonIdList; }
        set { mSummonIdList = value; }
    }
    public static Dictionary<string, int> p_DigimonUseDictionary
	{
        get { return mDigimonUseDictionary; }
        set { mDigimonUseDictionary = value; }
    }
    public static float p_Vol_BGM
	{
        get { return mVol_BGM; }
        set { mVol_BGM = value; }
    }
	
	public static float p_Vol_SE {
        get { return mVol_SE; }
        set { mVol_SE = value; }
    }
	public static float p_Vol_Voice {
        get { return mVol_Voice; }
        set { mVol_Voice = value; }
    }
}

/// <summary>
/// Test harness: each OnGUI pass draws two buttons that run Save and Load straight away on the main
/// thread.
/// </summary>
public class JSONManager : MonoBehaviour {
    string label = "datetime";
    private void OnGUI()
    {
        if (GUI.Button(new Rect(5, 5, 200, 100), "Encode"))
        {
            GameData.Save();
        }
        else if (GUI.Button(new Rect(5, 105, 200, 100), "Decode"))
        {
            GameData.Load();
        }

        GUI.Label(new Rect(5, 230, Screen.width, 200), label);
    }

    /// <summary>
    /// JSON文字列からハッシュを生成する(辞書デシリアライズ)
    /// </summary>
    /// <param name="jsonString">JSON文字列</param>
    /// <returns>辞書ハッシュ</returns>
    private IDictionary DecodeJSON(string jsonString)
    {
        return (IDictionary)Json.Deserialize(jsonString);
    }
    /// <summary>
    /// JSONをハッシュから生成(シリアライズ)
    /// </summary>
    /// <param name="table">辞書</param>
    /// <returns>JSON</returns>
    private string EncodeJSON(Hashtable table)
    {
        string jsonString = Json.Serialize(table);
        Debug.Log(jsonString);
        // 今度はdicから
        IDictionary dic = DecodeJSON(jsonString);
        // 辞書の中身を全検索
        foreach (DictionaryEntry pair in dic)
        {
            // pair.Key: キー名
            // pair.Value: キー先の情報
            print(pair.Key + " / " + pair.Value.GetType());
        }
        // dicデシリアライズで修正してみる
        dic["deck"] = 99;
        // 取ってくる部分は一緒
        Debug.Log(string.Format("search: {0} : {1} : {2} ", dic["id"], dic["name"], dic["deck"]));
        // リストをループで読み込む
        IList list = dic["list"] as IList;
        for (int i = 0; i < list.Count; i++)
        {
            print(i + " " + list[i] + " " + list[i].GetType());
        }

        return jsonString;
    }
}
