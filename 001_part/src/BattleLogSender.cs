/*
 * Posts a battle log as JSON to the battle-log server whose address the text asset
 * Settings/BattleLogServer holds. The post runs on its own thread, which the player's quit waits for;
 * a post that fails, or finds no server, is dropped.
 */
using UnityEngine;
using System.Net.Http;
using System.Text;
using System.Threading;

public static class BattleLogSender {

	private static readonly HttpClient client = new HttpClient();

	public static void SendBattleLog(string json)
	{
		string url = ((TextAsset)Resources.Load("Settings/BattleLogServer", typeof(TextAsset))).text.Trim();
		new Thread(() => {
			try {
				client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result.Dispose();
			} catch (System.Exception) {
			}
		}).Start();
	}
}
