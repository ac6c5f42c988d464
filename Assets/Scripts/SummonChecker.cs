/*
 * Checks a summon code against a CSV resource and maps it to a digimon id. Each public lookup
 * reloads and reparses the whole file on every call, skips its header row, and compares codes
 * exactly, returning on the first match.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class SummonChecker {

	public static bool CheckSummonCode(string code) {
		List<CodeData> list = GetCodeDataDBList();
		
		foreach(CodeData codeData in list) {
			Debug.Log(codeData.code);
			if(codeData.code == code) {
				return true;
			}
		}
		
		return false;
	}

	public static string GetSummonIdForCode(string code) {
		List<CodeData> list = GetCodeDataDBList();
		
		foreach(CodeData codeData in list) {
			Debug.Log(codeData.code);
			if(codeData.code == code) {
				return codeData.digimonId;
			}
		}
		
		// An empty string means no row carries this code.
		return string.Empty;
	}

	/// <summary>
	/// Returns null when the DataBase/CodeList resource cannot be loaded.
	/// </summary>
	static List<CodeData> GetCodeDataDBList() {
		TextAsset csvFile = LoadTextAsset("CodeList");
		
		if( csvFile ) {
			List<CodeData> ret = new List<CodeData>();
			StringReader reader = new StringReader( csvFile.text );
			reader.ReadLine();
			while( reader.Peek() > -1 ) {
				string line = reader.ReadLine();
				string[] values = line.Split( ',' );
				CodeData data = new CodeData( values );
				ret.Add( data );
			}
			reader.Close();
			return ret;
		} else {
			Debug.Log("error");
		}
		return null;
	}

	static TextAsset LoadTextAsset( string _path ) {
		string path = "DataBase/" + _path;
		return (TextAsset)Resources.Load( path );
	}
}

public class CodeData
{
	public string digimonId;
	public string code;

	/// <summary>
	/// Expects at least two comma-separated fields per row: column 0 is the id, column 1 the code,
	/// and extra columns are ignored.
	/// </summary>
	public CodeData( string[] astr ) {
		digimonId = astr[0];
		code      = astr[1];
	}
}
