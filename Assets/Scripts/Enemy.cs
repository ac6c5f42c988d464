/*
 * Holds one enemy's stats, built either from a string row or from an EnemyStatusData record;
 * current HP and the attack timer both start at their maximums.
 */
using UnityEngine;

public class Enemy
{

	/// <summary>
	/// Row order is id, max HP, attack interval and ATK; the interval is parsed with the invariant
	/// culture, and DEF is left at zero on this path.
	/// </summary>
	public Enemy (string[] aStr)
	{
		mId = aStr [0];
		mMaxHp = int.Parse (aStr [1]);
		mNowHp = mMaxHp;
		mAttackTime = float.Parse (aStr [2], System.Globalization.CultureInfo.InvariantCulture);
		mNowAttackTime = mAttackTime;
		mATK = int.Parse (aStr [3]);
	}
	public Enemy (EnemyStatusData data)
	{
		mId = data.enemyId;
		mMaxHp = data.HP;
		mNowHp = mMaxHp;
		mAttackTime = data.time;
		mNowAttackTime = mAttackTime;
		mATK = data.ATK;
		mDEF = data.DEF;
	}

	public string mId { get; set; }

	public int mMaxHp { get; set; }

	public int mNowHp { get; set; }

	public float mAttackTime { get; set; }

	public float mNowAttackTime { get; set; }

	public int mATK { get; set; }
	
	public int mDEF { get; set; }
	
	public int mAttributre { get; set; }
}
