/*
 * Builds the team screen from the saved deck: three main slots, up to eight sub slots and the deck
 * stats, with every pressable control collected into Buttons in cursor order. Init must run first,
 * since state only becomes DECK at its end and Update acts on DECK alone. The jog dial moves
 * JogDialTest.sArrayIndex through Buttons, and Update then moves the cursor and retargets
 * buttonDesigner. Each On...Button handler, guarded by isClicked, starts a coroutine that waits
 * half a second and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamViewController : MonoBehaviour {

	public enum TEAM_STATE
	{
		NONE,
		LOAD,
		STORY,
		// ストーリー
		DECK,
		// デッキ画面
		BATTLE,
	}

	// デッキ関連
	public GameObject mDeckPrefab;
	public GameObject mDeckObj;
	public GameObject[] mMainDeckList;
	public GameObject mMainDeckObj;
	public Vector2 mMainDeckOffSet;
	public GameObject[] mSubDeckList;
	public GameObject mSubDeckObj;
	public Vector2 mSubDeckOffSet;
	public int mSubDeckLineCount;
	
	// ミッション
	public string missionId;
	public bool missionFlg;
	
	// パーティデータ
	private List<DigimonData> mDigimonMainHaveList = new List<DigimonData>();
	private List<DigimonData> mDigimonSubHaveList = new List<DigimonData>();
	
	private TEAM_STATE state;
	
	public bool isInit;
	/// <summary>
	/// Set by the first handled press and not cleared in this class, so only one scene change can
	/// start per screen instance.
	/// </summary>
	public bool isClicked;
	
	// カーソルで選択しているボタン
	public GameObject buttonDesigner;
	// 選択されているボタンのリスト
	public List<GameObject> Buttons = new List<GameObject>();

	public GameObject EmblemLabel;
	public GameObject HPLabel;
	public GameObject ATKLabel;
	public GameObject DEFLabel;
	
	public GameObject ATKDeck1Label;
	public GameObject ATKDeck2Label;
	public GameObject ATKDeck3Label;

	// 初期化
	public void Init()
	{
		// LOAD keeps Update idle while the slots are rebuilt. Buttons is cleared because its count
		// names the slots and sets the cursor range below.
		state = TEAM_STATE.LOAD;
		Buttons.Clear();

		// デッキ初期化
		if(!isInit)
		{
			// Skipped when isInit is set, so an existing deck object is not instantiated again.
			GameObject deck = Instantiate(mDeckPrefab) as GameObject;
			CustomTransform.setTranslateObject( mDeckObj, deck );
		}

		// メンバーのデッキ
		mMainDeckList = new GameObject[3];
		// The list is indexed 0 to 2 below, so it must hold at least three entries, with null for
		// an empty slot.
		mDigimonMainHaveList = SystemData.Instance.p_DeckData.GetMainDeckData();
		
		for( int i = 0; i < mMainDeckList.Length; i++ )
		{
			mMainDeckList[i] = GameObject.Find("main_" + i);
			// デジモン情報があれば
			if(mDigimonMainHaveList[i] != null)
			{
				// アイコンを変える
				GameManager.Instance.ChangeMainIconSprite( mMainDeckList[i], mDigimonMainHaveList[i].mId, mDigimonMainHaveList[i].mContribution);

			}
			else // 無し
			{
				// 背景の色変える
				if( i == 0 )
				{
					mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Red_120";
				}
				else if( i == 1 )
				{
					mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Blue_120";
				}
				else if( i == 2 )
				{
					mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Green_120";
				}
			}
			
			// Names come from the slot's position in Buttons, so the main slots become 000deck,
			// 001deck and 002deck. The parent object, not the found one, receives the click and is
			// added to Buttons.
			mMainDeckList[i].name = Buttons.Count.ToString("D3") + "deck";
			mMainDeckList[i].transform.parent.GetComponent<UIButtonMessage>().target = gameObject;
			mMainDeckList[i].transform.parent.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
				
			Buttons.Add (mMainDeckList[i].transform.parent.gameObject);
		}
		
		// 隊員のデッキ
		mSubDeckList = new GameObject[8];
		
		mDigimonSubHaveList = SystemData.Instance.p_DeckData.GetSubDeckData();
		
		for( int i = 0; i < mSubDeckList.Length; i++)
		{
			// Only the first p_PlayerLevel sub slots are wired and added to Buttons; the rest stay
			// unclickable by the cursor.
			mSubDeckList[i] = GameObject.Find("sub_" + i);
			
			// プレイヤーレベル未満なら
			if( i < SystemData.Instance.p_PlayerLevel )
			{
				// デジモン情報があれば
				if(mDigimonSubHaveList[i] != null)
				{
					// アイコンを変える
					GameManager.Instance.ChangeMainIconSprite( mSubDeckList[i], mDigimonSubHaveList[i].mId, mDigimonSubHaveList[i].mContribution);
					
				}
				else // 無し
				{
					//白に変える
					mSubDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_76";
				}
				
				mSubDeckList[i].name = Buttons.Count.ToString("D3") + "deck";
				mSubDeckList[i].transform.parent.GetComponent<UIButtonMessage>().target = gameObject;
				mSubDeckList[i].transform.parent.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
				
				Buttons.Add (mSubDeckList[i].transform.parent.gameObject);
			}
			else
			{
				// Buttons.Count stops growing once the locked slots begin, so they share one name.
				// With level 2, sub_0 and sub_1 become 003deck and 004deck, and sub_2 to sub_7 all
				// become 005nodeck.
				mSubDeckList[i].name = Buttons.Count.ToString("D3") + "nodeck";
			}
		}

		// 会社LVの設定
		EmblemLabel.GetComponent<UILabel>().text =  DataBase.GetEmblemData(SystemData.Instance.p_PlayerLevel).emblemName;
		
		// HP
		HPLabel.GetComponent<UILabel>().text = SystemData.Instance.p_DeckData.GetDeckHP().ToString();
		
		// 合計
		ATKLabel.GetComponent<UILabel>().text = SystemData.Instance.p_DeckData.GetDeckAtk(-1).ToString();
		DEFLabel.GetComponent<UILabel>().text = SystemData.Instance.p_DeckData.GetDeckDef(-1).ToString();
		
		// 各デッキの攻撃力
		ATKDeck1Label.GetComponent<UILabel>().text = SystemData.Instance.p_DeckData.GetDeckAtk(0).ToString();
		// GetDeckAtk takes a deck index from 0 to 2 here, while the -1 above asks for the total.
		ATKDeck2Label.GetComponent<UILabel>().text = SystemData.Instance.p_DeckData.GetDeckAtk(1).ToString();
		ATKDeck3Label.GetComponent<UILabel>().text = SystemData.Instance.p_DeckData.GetDeckAtk(2).ToString();
		
		// バトルボタン
		GameObject battleButton = GameObject.Find("BattleButton");
		
		battleButton.GetComponent<UIButtonMessage>().target = gameObject;
		battleButton.GetComponent<UIButtonMessage>().functionName = "OnBattleButton";
			
		
		// Outside a mission the battle button is greyed, its collider is disabled and it is left
		// out of Buttons, so the cursor never lands on it.
		if(SystemData.Instance.p_isMission)
		{
			Buttons.Add (battleButton);
		}
		else
		{
			battleButton.GetComponentInChildren<UISprite>().color = Color.gray;
			battleButton.GetComponentInChildren<UILabel>().color = Color.gray;
			// コライダーすることで押せなくする
			battleButton.GetComponent<BoxCollider>().enabled = false;
		}
		
		// オートボタン
		GameObject autoButton = GameObject.Find("AutoButton");
		
		autoButton.GetComponent<UIButtonMessage>().target = gameObject;
		autoButton.GetComponent<UIButtonMessage>().functionName = "OnAutoButton";

		Buttons.Add (autoButton);
		
		// 戻るボタン
		GameObject backButton = GameObject.Find("BackButton");
			
		backButton.GetComponent<UIButtonMessage>().target = gameObject;
		backButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
			
		Buttons.Add (backButton);
		
		// ジョグダイアル
		JogDialTest.sInputflag = false;
		// The cursor starts at the index SystemData returns. The range is 5 plus the unlocked sub
		// slots, plus 1 in a mission (three main slots, auto, back and the optional battle
		// button).
		JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
		JogDialTest.sArrayLength = Buttons.Count;
		
		// デザイナーボタン
		buttonDesigner.GetComponent<UIButtonMessage>().target = gameObject;
		// buttonDesigner starts on OnDeckButton. Update swaps its function name as the cursor
		// moves, so pressing it acts on the highlighted button.
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
		
		// ボタンにカーソル
		CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );

		// state becomes DECK only after everything above is wired, and only then does Update read
		// the jog dial.
		GameManager.Instance.InLoaderFadeOut();
		state = TEAM_STATE.DECK;
	}
	
	// 更新処理
	void Update () {
	
		switch(state)
		{
		case TEAM_STATE.LOAD:
			break;
		case TEAM_STATE.DECK:
			if(JogDialTest.IsChangeIndex())
			{
				CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
				
				// The selected object's name is matched against the three fixed button names, and
				// anything else counts as a deck slot. The BattleButton branch retargets only
				// during a mission.
				if( Buttons[JogDialTest.sArrayIndex].name == "AutoButton")
				{
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnAutoButton";
				}
				else if( Buttons[JogDialTest.sArrayIndex].name == "BackButton") {
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
				}
				else if( Buttons[JogDialTest.sArrayIndex].name == "BattleButton") {
					if(SystemData.Instance.p_isMission)
					{
						buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBattleButton";
					}
				}
				else 
				{
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
				}
			}
			break;
		case TEAM_STATE.BATTLE:
			break;
		}
	}
	
	// デジモンボタン
	private void OnDeckButton( GameObject obj )
	{
		// isClicked blocks repeat presses for the rest of the screen's life.
		if(!isClicked)
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			// A press from an object named DFButton keeps the jog-dial index. Any other button
			// sets the index to its own position in Buttons.
			if(obj.name != "DFButton")
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);

			StartCoroutine(MoveDeck());
		}
	}

	private IEnumerator MoveDeck()
	{
		yield return new WaitForSeconds(0.5f);

		SystemData.Instance.RecordBackIndex(JogDialTest.sArrayIndex);
		// The index is recorded and passed as the scene argument. Its position in Buttons
		// identifies the slot: 0 to 2 are main slots and 3 upward are sub slots, so sub_1 arrives
		// as 4.
		SceneManager.Instance.GoToScene( "team", "select", "" + JogDialTest.sArrayIndex ); 
	}

	// アイテムセットボタン
	private void OnAutoButton( GameObject obj )
	{
		if(!isClicked)
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if(obj.name != "DFButton")
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);

			StartCoroutine(MoveAuto());
		}
	}

	private IEnumerator MoveAuto()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Hides the panel two levels above the first per-deck attack label before the scene
		// changes.
		ATKDeck1Label.transform.parent.parent.gameObject.SetActive(false);

		SceneManager.Instance.GoToScene( "team", "auto", "" ); 
	}

	// 戻るボタン
	private void OnBackButton( GameObject obj )
	{
		if(!isClicked)
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if(obj.name != "DFButton")
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);

			StartCoroutine(MoveBack());
		}
	}

	private IEnumerator MoveBack()
	{
		yield return new WaitForSeconds(0.5f);
		
		ATKDeck1Label.transform.parent.parent.gameObject.SetActive(false);

		// ミッションから来ていたら戻る
		if(SystemData.Instance.p_isMission)
		{
			// In a mission, returns to that mission's start scene. Otherwise p_BackFlg is raised
			// before going to the main index.
			SceneManager.Instance.GoToScene( "mission", "start", SystemData.Instance.p_MissionID ); 
		}
		// そうでなければトップ
		else
		{
			SystemData.Instance.p_BackFlg = true;
			SceneManager.Instance.GoToScene( "main", "index", "" ); 
		}
	}
	
	// ゲームスタートボタン
	private void OnBattleButton( GameObject obj )
	{ 
		if(!isClicked)
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if(obj.name != "DFButton")
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);

			StartCoroutine(MoveBattle());
		}
	}

	private IEnumerator MoveBattle()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Fades to black, then waits another half second so the fade shows before the battle scene
		// loads with the mission ID.
		GameManager.Instance.FadeInBlack();

		yield return new WaitForSeconds(0.5f);
		
		SceneManager.Instance.GoToScene( "battle", "index", SystemData.Instance.p_MissionID );
	}
	
}
