/*
 * A list of creature ids with repeats: the creatures owned (one entry a copy) or the creatures
 * ever obtained. It counts the copies of each id and gives the distinct creatures as DigimonData,
 * by id (all, or one contribution only) or strongest first by HP, ATK or DEF.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HaveDeckData {

	private List<string> mHaveIdList;

	public HaveDeckData(List<string> haveIdList)
	{
		mHaveIdList = new List<string>(haveIdList);
	}

	public List<string> GetHaveDeckIdList()
	{
		return new List<string>(mHaveIdList);
	}

	public void AddHaveDeck(string digimonId)
	{
		mHaveIdList.Add(digimonId);
	}

	public Dictionary<string, int> GetmHaveCountDictionary()
	{
		Dictionary<string, int> dic = new Dictionary<string, int>();
		foreach (string id in mHaveIdList) {
			dic[id] = dic.ContainsKey(id) ? dic[id] + 1 : 1;
		}
		return dic;
	}

	// contribution -1 は全属性
	public List<DigimonData> GetHaveIDSortData(int contribution = -1)
	{
		return DataBase.GetDigimonDBList()
			.Where(data => mHaveIdList.Contains(data.mId) && (contribution < 0 || data.mContribution == contribution))
			.OrderBy(data => data.mId, System.StringComparer.Ordinal).ToList();
	}

	public List<DigimonData> GetHaveHPSortData()
	{
		return GetHaveIDSortData().OrderByDescending(data => data.mHp).ToList();
	}

	public List<DigimonData> GetHaveATKSortData()
	{
		return GetHaveIDSortData().OrderByDescending(data => data.mAtk).ToList();
	}

	public List<DigimonData> GetHaveDEFSortData()
	{
		return GetHaveIDSortData().OrderByDescending(data => data.mDef).ToList();
	}
}
