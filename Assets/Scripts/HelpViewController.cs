/*
 * Builds a vertical list of help-topic buttons from the database, adds a tutorial button, and
 * reuses the scene's existing back button. Selection works either by tapping or by the jog dial.
 * Init must run before Update does anything, because it fills Buttons and switches state to HELP.
 * Buttons is shared with JogDialTest through sArrayIndex and sArrayLength, so its order (topics,
 * then tutorial, then back) is what the dial index refers to. Each click handler plays a sound,
 * settles the index, and starts a coroutine that waits half a second before leaving the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//ヘルプシーン用クラス
public class HelpViewController : MonoBehaviour {

	public enum HELP_STATE
	{
		NONE = 0,
		LOAD,
		HELP,
	};

	/// <summary>
	/// Set once the buttons exist, so a later Init call reloads the data but does not add duplicate
	/// buttons to Buttons.
	/// </summary>
	public bool isInit;
	/// <summary>
	/// Latches on the first accepted click, so every handler ignores further presses while the
	/// transition coroutine runs.
	/// </summary>
	public bool isClicked;
	public float mBtnTop;
	public float mCellHeight;
	
	public GameObject baseButtonPrefab;
	public List<GameObject> Buttons = new List<GameObject>();
	public GameObject buttonDesigner;
	
	private HELP_STATE state;

	private List<HelpData> mHelpList = new List<HelpData>();
		
	//初期化処理
	public void Init()
	{
		state = HELP_STATE.LOAD;
		
		mHelpList = DataBase.GetHelpDBList ();
		
		//初回の時、ボタンを生成する
		if ( !isInit )
		{
			for ( int i = 0; i < mHelpList.Count; i++ )
			{
				Log.d (mHelpList[i].mTitle);
				
				GameObject obj = Instantiate( baseButtonPrefab ) as GameObject;
				// The zero-padded index keeps names distinct; topic 7 becomes "007_help".
				obj.name = i.ToString("D3") + "_help";
				// Each topic sits one cell below the previous one. With mBtnTop 200 and
				// mCellHeight 60, topic 2 lands at y = 200 - 120 = 80.
				obj.transform.parent = gameObject.transform;
				//ボタンの座標を指定
				obj.transform.localPosition = new Vector3( 0, mBtnTop - ( mCellHeight * i ), -1f);
				//ボタンの大きさを指定
				obj.transform.localScale = Vector3.one;
				obj.GetComponentInChildren<UILabel>().text = mHelpList[i].mTitle;
	
				// Titles longer than four characters get a label scale of 25; shorter titles keep
				// the prefab's label scale.
				if ( mHelpList[i].mTitle.Length > 4 )
					obj.GetComponentInChildren<UILabel>().gameObject.transform.localScale = new Vector3(25f, 25f, 1f);

				// Taps are routed to OnHelpButton on this object, which receives the pressed
				// button's GameObject.
				obj.GetComponent<UIButtonMessage>().target = gameObject;
				obj.GetComponent<UIButtonMessage>().functionName = "OnHelpButton";
			
				Buttons.Add( obj );
			}
			
			//チュートリアルを再生
			GameObject tutorialButton = Instantiate( baseButtonPrefab ) as GameObject;
			tutorialButton.name = "TutorialButton";
			tutorialButton.transform.parent = gameObject.transform;
			// Placed one cell after the last topic, at slot mHelpList.Count, which matches its
			// index in Buttons.
			tutorialButton.transform.localPosition = new Vector3( 0, mBtnTop - ( mCellHeight * mHelpList.Count ), -1f);
			tutorialButton.transform.localScale = Vector3.one;
			tutorialButton.GetComponentInChildren<UILabel>().text = "TUTORIAL";
			tutorialButton.GetComponentInChildren<UILabel>().gameObject.transform.localScale = new Vector3(25f, 25f, 1f);
			tutorialButton.GetComponent<UIButtonMessage>().target = gameObject;
			tutorialButton.GetComponent<UIButtonMessage>().functionName = "OnTutorialButton";
			Buttons.Add( tutorialButton );

			// The back button is not created here; it is looked up by name in the scene and
			// appended last, so it is always the final dial index.
			GameObject backButton = GameObject.Find("BackButton");
			backButton.GetComponent<UIButtonMessage>().target = gameObject;
			backButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
			Buttons.Add( backButton );

			isInit = true;
		}

		JogDialTest.sInputflag = false;
		
		// Restores the cursor to the index recorded when this scene was last left, such as the
		// topic opened before returning from its detail page.
		JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
		JogDialTest.sArrayLength = Buttons.Count;
		
		buttonDesigner.GetComponent<UIButtonMessage>().target = gameObject;
		
		CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
		// Set one below the current index so the previous and current dial indices differ.
		JogDialTest.sArrayBeforeIndex = JogDialTest.sArrayIndex - 1;
		
		state = HELP_STATE.HELP;
	}
  
	//Update
	void Update () {
		switch ( state )
		{
			//LOAD
			case HELP_STATE.LOAD:

				break;
				
			case HELP_STATE.HELP:
			
				// Only when the dial moves is the shared buttonDesigner re-pointed, so the confirm
				// key calls the handler that matches the highlighted button's name; topic buttons
				// fall through to OnHelpButton.
				if ( JogDialTest.IsChangeIndex() )
				{
					CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
				
					if ( Buttons[JogDialTest.sArrayIndex].name.Equals("TutorialButton") )
						buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnTutorialButton";
					else if ( Buttons[JogDialTest.sArrayIndex].name.Equals("BackButton") )
						buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
					else
						buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnHelpButton";
				}
				
				break;
		}
	}

	//ヘルプボタンが押されたときの挙動
	private void OnHelpButton (GameObject obj)
	{
		if ( !isClicked )
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			// A press forwarded from the confirm control (named "DFButton") keeps the dial's
			// index; a direct tap replaces it with the tapped button's index in Buttons.
			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );

			StartCoroutine ( MoveHelp() );
		}
	}
	
	//ヘルプボタンが押されたときの挙動
	private IEnumerator MoveHelp ()
	{
		yield return new WaitForSeconds ( 0.5f );
		
		SystemData.Instance.RecordBackIndex( JogDialTest.sArrayIndex );
		// For topic buttons the index equals the topic's position in mHelpList. It is passed as a
		// string to the help detail scene and also recorded so Init can restore the cursor on
		// return.
		SceneManager.Instance.GoToScene ( "help", "detail", "" + JogDialTest.sArrayIndex );
	}

	//チュートリアルボタンのコールバック
	private void OnTutorialButton (GameObject obj)
	{
		if ( !isClicked )
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );

			StartCoroutine ( MoveTutorial() );
		}
	}
	
	private IEnumerator MoveTutorial ()
	{
		yield return new WaitForSeconds ( 0.5f );
		
		// Fades to black and waits another half second, so the tutorial transition takes one
		// second in total.
		GameManager.Instance.FadeInBlack();
		yield return new WaitForSeconds(0.5f);
		
		SystemData.Instance.RecordBackIndex( JogDialTest.sArrayIndex );
		SceneManager.Instance.GoToScene ( "tutorial", "index", "" );
	}

	//戻るボタンによる挙動
	private void OnBackButton (GameObject obj)
	{
		if ( !isClicked )
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );
				
			StartCoroutine ( MoveBack() );
		}
	}
	
	private IEnumerator MoveBack ()
	{
		yield return new WaitForSeconds ( 0.5f );
		
		// Back records no index; it sets the back flag before returning to the main scene.
		SystemData.Instance.p_BackFlg = true;
		SceneManager.Instance.GoToScene ( "main", "index", "" );
	}
	
}
