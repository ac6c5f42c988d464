/*
 * The team: eleven slots of creature ids, "" for an empty slot. Slots 0-2 are the main slots, one
 * for each contribution 0/1/2; slots 3-10 are the sub slots. The getters turn the ids into
 * DigimonData (null for an empty slot), and the totals add up HP, ATK and DEF over the team, for
 * one contribution or, with -1, for all.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckData {

	private const int MAIN_NUM = 3;

	private List<string> mDeckIdList;

	public DeckData(List<string> deckIdList)
	{
		mDeckIdList = new List<string>(deckIdList);
	}

	public List<string> GetDeckIdList()
	{
		return new List<string>(mDeckIdList);
	}

	public void SetDeck(int index, string digimonId)
	{
		mDeckIdList[index] = digimonId;
	}

	public void ClearDeckOnce(int index)
	{
		mDeckIdList[index] = "";
	}

	public DigimonData GetMainDeckDataByIndex(int index)
	{
		return GetDeckData(index);
	}

	public List<DigimonData> GetMainDeckData()
	{
		return GetDeckDataList(0, MAIN_NUM);
	}

	public List<DigimonData> GetSubDeckData()
	{
		return GetDeckDataList(MAIN_NUM, mDeckIdList.Count - MAIN_NUM);
	}

	public List<DigimonData> GetAllDeckData()
	{
		return GetDeckDataList(0, mDeckIdList.Count);
	}

	public int GetDeckHP()
	{
		int hp = 0;
		foreach (DigimonData data in GetAllDeckData()) {
			if (data != null) hp += data.mHp;
		}
		return hp;
	}

	// contribution -1 は全体
	public int GetDeckAtk(int contribution)
	{
		int atk = 0;
		foreach (DigimonData data in GetAllDeckData()) {
			if (data != null && (contribution < 0 || data.mContribution == contribution)) atk += data.mAtk;
		}
		return atk;
	}

	public int GetDeckDef(int contribution)
	{
		int def = 0;
		foreach (DigimonData data in GetAllDeckData()) {
			if (data != null && (contribution < 0 || data.mContribution == contribution)) def += data.mDef;
		}
		return def;
	}

	private List<DigimonData> GetDeckDataList(int start, int count)
	{
		List<DigimonData> list = new List<DigimonData>();
		for (int i = start; i < start + count; i++) {
			list.Add(GetDeckData(i));
		}
		return list;
	}

	private DigimonData GetDeckData(int index)
	{
		return mDeckIdList[index].Length > 0 ? DataBase.GetDigimonData(mDeckIdList[index]) : null;
	}
}
