/*
 * Posts a battle log as JSON to the battle-log server whose address the text asset
 * Settings/BattleLogServer holds. The post runs in the background; a post that fails, or finds no
 * server, is dropped.
 */
using UnityEngine;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

public static class BattleLogSender {

	private static readonly HttpClient client = new HttpClient();

	public static void SendBattleLog(string json)
	{
		string url = ((TextAsset)Resources.Load("Settings/BattleLogServer", typeof(TextAsset))).text.Trim();
		Task.Run(async () => {
			try {
				(await client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"))).Dispose();
			} catch (System.Exception) {
			}
		});
	}
}
