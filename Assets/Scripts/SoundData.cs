/*
 * Holds plain integer IDs for background music, sound effects and voices, plus a table that maps
 * card IDs to voice clip numbers. The fields are mutable statics and can be reassigned at run
 * time. init must run before VOICE_DICTIONARY is read.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SoundData {
	
	//疑似BGM定数
	public static int BGM_MAIN = 0;
	public static int BGM_CLEAR = 1;
	public static int BGM_BATTLE = 2;
	public static int BGM_WIN = 3;
	public static int BGM_LOSE = 4;
	public static int BGM_STORY = 5;
	public static int BGM_BOSSBATTLE = 6;
	
	//疑似SE定数
	public static int SE_JOG = 0;
	public static int SE_ENTER = 1;
	public static int SE_P_ATTACK = 2;
	public static int SE_E_DAMAGE = 3;
	public static int SE_DEFEAT = 4;
	public static int SE_E_ATTACK = 5;
	public static int SE_P_DAMAGE = 6;
	public static int SE_SUCCESS = 7;
	public static int SE_SUMMON = 8;
	public static int SE_DFCROSS = 9;
	public static int SE_DFATTACK = 10;		
	public static int SE_TUMEATTACK = 11;	
	public static int SE_KENATTACK = 12;		
	public static int SE_KAZEATTACK = 13;	
	public static int SE_DFCUTIN = 14;	
	public static int SE_E_SUMMON = 15;	
	public static int SE_DFKIME = 16;	
	public static int SE_HEALATTACK = 17;	
	public static int SE_DFCHARGE = 18;
	public static int SE_PENALTY = 19;

	//疑似Voice定数
	public static int VOICE_DIGIFUSION = 0;
	public static Dictionary<string, int> VOICE_DICTIONARY = new Dictionary<string, int>();	
	/// <summary>
	/// init uses Add, so a second call throws on the first duplicate key. After one call the table
	/// holds 17 card IDs; any other ID has no voice number.
	/// </summary>
	public static void init() {
		VOICE_DICTIONARY.Add("DF-001",1);
		VOICE_DICTIONARY.Add("DF-002",2);
		VOICE_DICTIONARY.Add("DF-003",3);
		VOICE_DICTIONARY.Add("DF-004",4);
		VOICE_DICTIONARY.Add("DF-005",5);
		VOICE_DICTIONARY.Add("DF-006",6);
		VOICE_DICTIONARY.Add("DF-007",7);
		VOICE_DICTIONARY.Add("DF-008",8);		
		VOICE_DICTIONARY.Add("DF-009",9);
		VOICE_DICTIONARY.Add("DF-012",10);
		VOICE_DICTIONARY.Add("DF-013",11);		
		VOICE_DICTIONARY.Add("DF-014",12);	
		VOICE_DICTIONARY.Add("DF-016",13);		
		VOICE_DICTIONARY.Add("DF-070",14);		
		VOICE_DICTIONARY.Add("DF-071",15);		
		VOICE_DICTIONARY.Add("DF-076",16);		
		VOICE_DICTIONARY.Add("DF-077",17);		
	
	}
	
}
