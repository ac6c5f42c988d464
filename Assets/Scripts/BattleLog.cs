/*
 * The counters of one enemy's battle that BattleViewController keeps when its battle log is on:
 * hexagons that appeared, taps and tap grades, and the difficulty. Clear starts a new log;
 * EncodeJson writes it as JSON for BattleLogSender and marks it as sent.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;

public class BattleLog {

	public int apparance_count;
	public int tap_count;
	public int excelent_count;
	public int good_count;
	public int bad_count;
	public int miss_count;
	public string difficulty = "";
	public bool isSended;

	public void Clear()
	{
		apparance_count = 0;
		tap_count = 0;
		excelent_count = 0;
		good_count = 0;
		bad_count = 0;
		miss_count = 0;
		difficulty = "";
		isSended = false;
	}

	public string EncodeJson()
	{
		Hashtable table = new Hashtable();
		table.Add("difficulty", difficulty);
		table.Add("apparance_count", apparance_count);
		table.Add("tap_count", tap_count);
		table.Add("excelent_count", excelent_count);
		table.Add("good_count", good_count);
		table.Add("bad_count", bad_count);
		table.Add("miss_count", miss_count);
		isSended = true;
		return Json.Serialize(table);
	}
}
