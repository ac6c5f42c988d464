/*
 * Controls one tappable hexagon. Init copies its settings from a Hashtable into a Hexagon, sizes
 * and places it through HexagonManager, and picks sprite prefixes by shape and attribute. Update
 * counts the lifetime down through a small state machine, and the object destroys itself after a
 * short delay. A tap sets grade from how much of the lifetime had passed, with AttackTimingGrade
 * turning that fraction into a label and an attack multiplier.
 */
using UnityEngine;
using System.Collections;

// ヘキサゴンボタンのコントローラー
public class HexagonBtnController : MonoBehaviour
{
	public Hexagon mHexagon;
	HexagonManager mHexaManager;

	public UISprite mSprite;
	public UISprite mBackSprite;
	public UIButtonMessage mMessage;

	/// <summary>
	/// Runs in order CREATE, SHOW, TIMEUP, DESTROY; a tap jumps straight to DESTROY.
	/// </summary>
	private enum HEX_STATE
	{
		NONE,
		CREATE,
		SHOW,
		TIMEUP,
		DESTROY,
	}
	private HEX_STATE state;

	/// <summary>
	/// Remaining lifetime in seconds, counting down from mLostTime to 0.
	/// </summary>
	public float mProgressTime;
	public bool mIsEvent;
	public bool mIsMove;
	public AttackTimingGrade grade;
	
	public GameObject Init (Hashtable table, HexagonManager hexaManager)
	{
		mHexaManager = hexaManager;
		state = HEX_STATE.CREATE;
		mHexagon = new Hexagon (table);
		mProgressTime = mHexagon.mLostTime;
		
		// The collider is a square 1.2 times the sprite width, for example 160 × 1.2 = 192.
		gameObject.GetComponent <BoxCollider> ().size = new Vector3 (mHexaManager.GetSpriteWidth () * 1.2f, mHexaManager.GetSpriteWidth () * 1.2f, 0f);

		mBackSprite = transform.FindChild ("Background").GetComponentInChildren<UISprite> ();
		mSprite = transform.FindChild ("Mark").GetComponentInChildren<UISprite> ();
		
		// The shape type indexes this array directly, so it has to be in the range 0 to 4.
		string[] strHexEffects = new string[]{"attack0", "bigattack0", "df_", "attack1", "attack2"};
		
		mBackSprite.transform.GetComponent<UISpriteAnimationCustom> ().namePrefix = strHexEffects [mHexagon.mShapeType];
		
		mSprite.transform.localScale = new Vector3 (mHexaManager.GetSpriteWidth (), mHexaManager.GetSpriteWidth (), 1f);

		mMessage = gameObject.GetComponent<UIButtonMessage> ();
		mMessage.target = this.gameObject;
		mMessage.functionName = "StartTapEvent";
		
		gameObject.transform.localPosition = mHexaManager.GetPositon (mHexagon.mPosition);



		// Shapes 4 and 3 use fixed animations; shape 2 and all other shapes choose by attribute 0
		// to 3, and any other attribute leaves the sprite unchanged.
		if (mHexagon.mShapeType == 4) {
			mSprite.transform.GetComponent<UISprite>().spriteName = "pe_0";
			mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "pe_";
		} else if (mHexagon.mShapeType == 3) {
			mSprite.transform.GetComponent<UISprite>().spriteName = "cure_0";
			mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "cure_";
		} else if (mHexagon.mShapeType == 2) {
			switch (mHexagon.mAttributeType) {
			case 0:
				mSprite.transform.GetComponent<UISprite>().spriteName = "digifusion_dragon_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "digifusion_dragon_";
				break;
			case 1:
				mSprite.transform.GetComponent<UISprite>().spriteName = "digifusion_kouki_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "digifusion_kouki_";
				break;
			case 2:
				mSprite.transform.GetComponent<UISprite>().spriteName = "digifusion_nature_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "digifusion_nature_";
				break;
			case 3:
				mSprite.transform.GetComponent<UISprite>().spriteName = "digifusion_all_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "digifusion_all_";
				break;
			}
		} else {
			switch (mHexagon.mAttributeType) {
			case 0:
				mSprite.transform.GetComponent<UISprite>().spriteName = "dragon_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "dragon_";
				break;
			case 1:
				mSprite.transform.GetComponent<UISprite>().spriteName = "kouki_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "kouki_";
				break;
			case 2:
				mSprite.transform.GetComponent<UISprite>().spriteName = "nature_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "nature_";
				break;
			case 3:
				mSprite.transform.GetComponent<UISprite>().spriteName = "all_0";
				mSprite.transform.GetComponent<UISpriteAnimationCustom>().namePrefix = "all_";
				break;
			}
		}
		state = HEX_STATE.SHOW;
		return this.gameObject;
	}
	
	void Update ()
	{
		switch (state) {
		case HEX_STATE.CREATE:
			break;
		case HEX_STATE.SHOW:
			mProgressTime	-= Time.deltaTime;
			// When the lifetime runs out, it is clamped to 0 and this frame ends without starting
			// a move.
			if (mProgressTime <= 0) {
				mProgressTime = 0;
				state = HEX_STATE.TIMEUP;
				return;
			}
			// mIsMove ensures the tween to mMovePosition starts only once.
			if (!mIsMove && mHexagon.mMoveFlg) {
				Move ();
			}
			break;
		case HEX_STATE.TIMEUP:
			// TIMEUP hides both sprites, and the next frame moves on to DESTROY.
			mSprite.enabled = false;
			mBackSprite.enabled = false;
			state = HEX_STATE.DESTROY;
			break;
		case HEX_STATE.DESTROY:
			StartCoroutine (DestoryHexagon ());
			break;
		}
		
	}
	
	// 移動開始
	void Move ()
	{
		mIsMove = true;
		Hashtable ht = new Hashtable ();
		ht.Add ("position", mHexaManager.GetPositon (mHexagon.mMovePosition));
		ht.Add ("islocal", true);
		// mMoveTime is passed to iTween as a speed, not as a duration.
		ht.Add ("speed", mHexagon.mMoveTime);
		iTween.MoveTo (gameObject, ht);
	}
	
	// タッチされたら発火
	public void StartTapEvent ()
	{
		mIsEvent = true;
		
		CheckAttackTimingGrade ();
		// On a MISS, the collider and mark stay enabled, but the hexagon is still destroyed.
		if (grade.mGrade != "MISS") {
			gameObject.collider.enabled = false;
			mSprite.enabled = false;
		}
		state = HEX_STATE.DESTROY;
	}
	
	// ヘキサゴンの破壊
	IEnumerator DestoryHexagon ()
	{
		yield return  new WaitForSeconds(0.2f);
		GameObject.Destroy (gameObject);
	}
	
	public void CheckAttackTimingGrade ()
	{
		// Elapsed fraction of the lifetime: with mLostTime 2 and 1.6 s remaining, per is 0.2,
		// which grades EXCELENT.
		float per = (mHexagon.mLostTime - mProgressTime) / mHexagon.mLostTime;
		
		grade = new AttackTimingGrade (per);
	}
}

// ヘキサゴンクラス
public class Hexagon
{
	/// <summary>
	/// Each value is unboxed with a direct cast, so the table must hold exactly int, bool or float
	/// for each key, or the cast throws.
	/// </summary>
	public Hexagon (Hashtable table)
	{
		mShapeType = (int)table ["shapetype"];
		mAttributeType = (int)table ["attributetype"];
		mPosition = (int)table ["position"];
		mMoveFlg = (bool)table ["moveflg"];
		mMovePosition = (int)table ["moveposition"];
		mMoveTime = (float)table ["movetime"];
		mLostTime = (float)table ["losttime"];
	}

	public int mShapeType;

	public int mAttributeType;
	
	public int mPosition;

	public bool mMoveFlg;

	public int mMovePosition;

	public float mMoveTime;

	public float mLostTime;
}

// アタックボタンの攻撃判定クラス
public class AttackTimingGrade
{
	/// <summary>
	/// Fractions below 0.25 give a multiplier of 1.2, below 0.75 give 1, below 1 give 0.8, and 1 or
	/// more (a tap after time ran out) gives 0.
	/// </summary>
	public AttackTimingGrade (float per)
	{
		if (per < 0.25f) {
			mGrade = "EXCELENT";
			mAttackCoefficient = 1.2f;
		} else if (per < 0.75f) {
			mGrade = "GOOD";
			mAttackCoefficient = 1f;
		} else if (per < 1f) {
			mGrade = "BAD";
			mAttackCoefficient = 0.8f;
		} else {
			mGrade = "MISS";
			mAttackCoefficient = 0;
		}
	}
	
	public string mGrade { get; set; }
	
	public float mAttackCoefficient { get; set; }
	
}
