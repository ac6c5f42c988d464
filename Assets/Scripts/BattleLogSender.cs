/*
 * Posts a battle log as JSON to the battle-log server whose address the text asset
 * Settings/BattleLogServer holds, through the engine's WWW; a post that fails, or finds no
 * server, is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public static class BattleLogSender {

	public static void SendBattleLog(string json)
	{
		string url = ((TextAsset)Resources.Load("Settings/BattleLogServer", typeof(TextAsset))).text.Trim();
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		new WWW(url, Encoding.UTF8.GetBytes(json), headers);
	}
}
