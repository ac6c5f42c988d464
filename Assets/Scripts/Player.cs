using UnityEngine;

/// <summary>
/// Player.
/// </summary>
public class Player
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Player"/> class.
	/// </summary>
	/// <param name="aStr">A string.</param>
	public Player(string[] aStr)
	{
		mMaxHp = int.Parse(aStr[0]);
		mNowHp = mMaxHp;
		mAtks = new int[]{ 100, 200, 300, 600 };
		mDefs = new int[]{ 100, 200, 300, 600 };
		mDFpoints = new float[]{ 100, 100, 100 };
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Player"/> class.
	/// </summary>
	public Player()
	{
		this.mMaxHp = SystemData.Instance.p_DeckData.GetDeckHP();
		this.mNowHp = mMaxHp;
		this.mAtks = new int[]{ SystemData.Instance.p_DeckData.GetDeckAtk(0), SystemData.Instance.p_DeckData.GetDeckAtk(1), SystemData.Instance.p_DeckData.GetDeckAtk(2), SystemData.Instance.p_DeckData.GetDeckAtk(-1) };
		this.mDefs = new int[]{ SystemData.Instance.p_DeckData.GetDeckDef(0), SystemData.Instance.p_DeckData.GetDeckDef(1), SystemData.Instance.p_DeckData.GetDeckDef(2), SystemData.Instance.p_DeckData.GetDeckDef(-1) };

		if (SystemData.Instance.m_DFModeFlag) {
			mDFpoints = new float[]{ 100, 100, 100 };
		} else {
			mDFpoints = new float[3];
		}
	}

	/// <summary>
	/// Gets or sets the m max hp.
	/// </summary>
	/// <value>The m max hp.</value>
	public int mMaxHp {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the m now hp.
	/// </summary>
	/// <value>The m now hp.</value>
	public int mNowHp {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the m atks.
	/// </summary>
	/// <value>The m atks.</value>
	public int[] mAtks {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the m defs.
	/// </summary>
	/// <value>The m defs.</value>
	public int[] mDefs {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the m D fpoints.
	/// </summary>
	/// <value>The m D fpoints.</value>
	public float[] mDFpoints {
		get;
		set;
	}
}
