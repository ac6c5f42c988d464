/*
 * The data the screens share for the whole run. The first access to Instance starts the game up
 * once: it fills the voice table, sets the screen scale and loads the save (or, with no save, the
 * fresh values of a reset), then puts the lists into SystemData and the volumes into SoundManager.
 * The tutorial is pending while nothing has ever been obtained. It also keeps the stack of cursor
 * indices that a back navigation restores, and answers fusion, boss and use-count questions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A singleton that is built on first use and holds the save data together with the values screens
/// pass to each other. StartUp copies either the loaded GameData values or fresh ones into it: the
/// deck and owned lists go into wrappers that take their own copies, so later deck edits go through
/// those wrappers. Cursor positions are pushed with RecordBackIndex, and GetLastIndex pops one only
/// if p_BackFlg was set before the call.
/// </summary>
public class SystemData {

	private static SystemData instance;

	public static SystemData Instance
	{
		get
		{
			if (instance == null) {
				instance = new SystemData();
				instance.StartUp();
			}
			return instance;
		}
	}

	// 保存データ
	public DeckData p_DeckData { get; set; }
	public HaveDeckData p_HaveData { get; set; }
	public HaveDeckData p_GetData { get; set; }
	public List<string> p_SummonData { get; set; }
	public Dictionary<string, int> p_DigimonUseDictionary { get; set; }
	public float p_Vol_BGM { get; set; }
	public float p_Vol_SE { get; set; }
	public float p_Vol_Voice { get; set; }
	public int p_PlayerLevel { get; set; }
	public int p_PlayerEXP { get; set; }
	public int p_PlayerMission { get; set; }

	// 画面間の受け渡し
	public bool p_TutorialFlg { get; set; }
	public bool p_BackFlg { get; set; }
	public int p_SelectDeckIndex { get; set; }
	public string p_MissionID { get; set; }
	public bool p_isMission { get; set; }
	public bool p_isDeck { get; set; }
	public string mSelectDetailDigimonID { get; set; }
	public int p_DfAtk { get; set; }
	public TeamSelectViewController.SORT_TYPE p_Sorttype { get; set; }
	public string p_CountDownDigimonId { get; set; }

	// デバッグ
	public bool m_bDebugFlag = Debug.isDebugBuild;
	public bool m_WeakModeFlag = false;
	public bool m_DFModeFlag = false;

	private List<int> mBackIndexList = new List<int>();

	private void StartUp()
	{
		p_MissionID = "";
		p_CountDownDigimonId = "";
		SoundData.init();
		Const.setAndroidScale();

		if (ExternalCacheSystem.CacheDataCheck("00", CacheType.dat)) {
			GameData.Load();
		} else {
			p_PlayerLevel = 1;
			p_PlayerEXP = 0;
			p_PlayerMission = 0;
			// The fresh deck has eleven empty ids, read by DeckData as three main slots and eight
			// sub slots.
			GameData.p_DeckIdList = new List<string>(System.Linq.Enumerable.Repeat("", 11));
			GameData.p_HaveIdList = new List<string>();
			GameData.p_GetIdList = new List<string>();
			GameData.p_SummonIdList = new List<string>();
			GameData.p_DigimonUseDictionary = new Dictionary<string, int>();
			GameData.p_Vol_BGM = 1;
			GameData.p_Vol_SE = 1;
			GameData.p_Vol_Voice = 1;
		}

		p_DeckData = new DeckData(GameData.p_DeckIdList);
		p_HaveData = new HaveDeckData(GameData.p_HaveIdList);
		p_GetData = new HaveDeckData(GameData.p_GetIdList);
		p_SummonData = GameData.p_SummonIdList;
		p_DigimonUseDictionary = GameData.p_DigimonUseDictionary;

		p_Vol_BGM = GameData.p_Vol_BGM;
		p_Vol_SE = GameData.p_Vol_SE;
		p_Vol_Voice = GameData.p_Vol_Voice;
		// Setting BGM through the property also updates the volume of the looping BGM source that
		// SoundManager adds in Awake.
		SoundManager.Instance.volume.BGM = GameData.p_Vol_BGM;
		SoundManager.Instance.volume.SE = GameData.p_Vol_SE;
		SoundManager.Instance.volume.Voice = GameData.p_Vol_Voice;

		// チュートリアルで最初のクリーチャーを取得するまではチュートリアルから
		p_TutorialFlg = GameData.p_GetIdList.Count == 0;
	}

	// 戻り先のカーソル位置
	public void RecordBackIndex(int index)
	{
		mBackIndexList.Add(index);
	}

	public int GetLastIndex()
	{
		int index = 0;
		// An entry is popped only on a back arrival. Any other arrival gets 0, and the flag is
		// cleared either way. Example: with the stack [2, 5] and p_BackFlg true, the call returns
		// 5 and leaves [2].
		if (p_BackFlg && mBackIndexList.Count > 0) {
			index = mBackIndexList[mBackIndexList.Count - 1];
			mBackIndexList.RemoveAt(mBackIndexList.Count - 1);
		}
		p_BackFlg = false;
		return index;
	}

	public void RemoveBackIndex(int count)
	{
		// The count is clamped, so asking to drop more entries than exist empties the stack
		// instead of throwing.
		count = Mathf.Min(count, mBackIndexList.Count);
		mBackIndexList.RemoveRange(mBackIndexList.Count - count, count);
	}

	// そのクリーチャーを素材に含むフュージョン(素材リストはそのクリーチャー以外)
	public List<DigiFusionData> SearchDigiFusionList(string digimonId)
	{
		List<DigiFusionData> list = DataBase.GetDigiFusionDBList().FindAll(data => data.mMaterialList.Contains(digimonId));
		foreach (DigiFusionData data in list) {
			// List.Remove drops one occurrence of the id, so a fusion with materials [A, B, C]
			// found for B comes back with [A, C].
			data.mMaterialList.Remove(digimonId);
		}
		return list;
	}

	public bool isDigiFuseForDeck(DigiFusionData data)
	{
		// This is true when every remaining material is somewhere in the deck, and also when the
		// material list is empty.
		return data.mMaterialList.TrueForAll(p_DeckData.GetDeckIdList().Contains);
	}

	public DigimonData GetBossId(string missionId)
	{
		List<EnemyStatusData> enemies = DataBase.GetEnemyStatusDataList(missionId);
		// The last enemy in the mission's list counts as the boss, and an empty list throws here.
		return DataBase.GetDigimonData(enemies[enemies.Count - 1].enemyId);
	}

	public bool CheckSummon(string digimonId)
	{
		return p_SummonData.Contains(digimonId);
	}

	// デッキのクリーチャーの使用回数を減らし、0になったクリーチャーを返す
	public string DigimonUseCountDown()
	{
		string lostId = "";
		// The set visits each distinct deck id once, so two copies of a creature cost one use.
		// Every tracked id loses one use, but only the first one met at zero or below is removed
		// and returned. Example: with {A:1, B:1}, A is returned and removed, while B stays at 0
		// until the next call takes it to -1 and removes it.
		foreach (string id in new HashSet<string>(p_DeckData.GetDeckIdList())) {
			if (!p_DigimonUseDictionary.ContainsKey(id)) continue;
			p_CountDownDigimonId = id;
			p_DigimonUseDictionary[id]--;
			if (p_DigimonUseDictionary[id] <= 0 && lostId.Length == 0) {
				p_DigimonUseDictionary.Remove(id);
				lostId = id;
			}
		}
		return lostId;
	}

	public void RemoveDigimon(string digimonId)
	{
		List<string> have = p_HaveData.GetHaveDeckIdList();
		have.Remove(digimonId);
		p_HaveData = new HaveDeckData(have);

		List<string> deck = p_DeckData.GetDeckIdList();
		// A slot is cleared only when the deck holds more copies than are still owned, and then
		// only the last one. For example, owning two A with both in the deck, removing one A
		// empties the later slot.
		if (deck.FindAll(id => id == digimonId).Count > have.FindAll(id => id == digimonId).Count) {
			p_DeckData.ClearDeckOnce(deck.LastIndexOf(digimonId));
		}
	}
}
