/*
 * Controls the main menu, which has two modes: a normal menu of six icon buttons and a reload
 * sub-menu with use-card, no-card and back buttons. Buttons points at whichever of the two lists
 * is active, and JogDialTest's index and length are reset on each switch so the dial stays in
 * range. Every normal-menu press ends in MoveMission, which looks up the destination scene in
 * btnDataList by the same index. Choosing the "summon" entry opens the sub-menu instead of leaving
 * the scene. isClicked blocks repeat presses and is cleared only when a mode switch completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Mainシーンのビュー
public class MainViewController : MonoBehaviour {

	public GameObject buttonObj;
	/// <summary>
	/// Guards against double presses; set on each accepted press and cleared when the menu changes
	/// mode, so the new buttons respond.
	/// </summary>
	private bool isClicked = false;
	/// <summary>
	/// True while the reload sub-menu is shown; it makes Update copy the highlighted button's
	/// handler onto buttonDesigner.
	/// </summary>
	private bool isReload = false;

	public GameObject MissionButton;
	public GameObject ReloadButton;
	public GameObject TeamButton;
	public GameObject CollectionButton;
	public GameObject HelpButton;
	public GameObject SettingButton;
	
	public GameObject Header;
	public GameObject iconPanel; 
	public GameObject ReloadPanel; 
	public GameObject FromCardButton; 
	public GameObject WithoutCardButton;
	public GameObject BackButton;
	
	public GameObject buttonDesigner;

	public List<GameObject> Buttons = new List<GameObject>();
	private List<GameObject> ButtonsOffReload = new List<GameObject>();
	private List<GameObject> ButtonsOnReload = new List<GameObject>();

	/// <summary>
	/// Indexed in parallel with ButtonsOffReload, so entry i gives the scene for the i-th menu
	/// button.
	/// </summary>
	private List<MainData> btnDataList = new List<MainData>();
	
	public void Init()
	{
		btnDataList = DataBase.GetMainDBList();

		// Reloadしない場合の選択肢
		ButtonsOffReload.Add(MissionButton);
		ButtonsOffReload.Add(ReloadButton);
		ButtonsOffReload.Add(TeamButton);
		ButtonsOffReload.Add(CollectionButton);
		ButtonsOffReload.Add(HelpButton);
		ButtonsOffReload.Add(SettingButton);
		// All six menu buttons share one handler; the destination comes from btnDataList, not from
		// the button itself.
		foreach ( GameObject button in ButtonsOffReload )
		{
			button.GetComponent<UIButtonMessage>().target = gameObject;
			button.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";
		}
		
		//カード使用時のボタン
		FromCardButton.GetComponent<UIButtonMessage>().target = gameObject;
		FromCardButton.GetComponent<UIButtonMessage>().functionName = "OnFromCardButton";
		ButtonsOnReload.Add(FromCardButton);
		
		//カード非使用時のボタン
		WithoutCardButton.GetComponent<UIButtonMessage>().target = gameObject;
		WithoutCardButton.GetComponent<UIButtonMessage>().functionName = "OnWithoutCardButton";
		ButtonsOnReload.Add(WithoutCardButton);
		
		//戻るボタン
		BackButton.GetComponent<UIButtonMessage>().target = gameObject;
		BackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
		ButtonsOnReload.Add(BackButton);
		

		
		//その他必要な項目
		BackButton.SetActive(false);
		ReloadPanel.SetActive(false);
		
		//Reloadしない場合の選択肢
		Buttons = ButtonsOffReload;
		
		buttonDesigner.GetComponent<UIButtonMessage>().target = gameObject;
		// In the normal menu the confirm key always goes to OnJogButton, which uses the dial's
		// current index.
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnJogButton";
		
		JogDialTest.sInputflag = false;
		JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
		JogDialTest.sArrayLength = Buttons.Count;
		
		CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
		
		GameManager.Instance.FadeOut();
	}
  
	//Update
	void Update () {
		if ( JogDialTest.IsChangeIndex() )
		{
			Log.d ( Buttons[JogDialTest.sArrayIndex].name );
			CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );

			// In the sub-menu, with the dial on index 2 (BackButton), the confirm key gets
			// "OnBackButton".
			if ( isReload )
				buttonDesigner.GetComponent<UIButtonMessage>().functionName = Buttons[JogDialTest.sArrayIndex].GetComponent<UIButtonMessage>().functionName;
		}
	}	
	
	//ミッションボタンが押されたときの挙動
	private void OnMissionButton (GameObject obj)
	{
		if ( !isClicked )
		{
	    	SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			// Unlike the other handlers there is no "DFButton" check here, so the index is always
			// taken from the pressed object.
			JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );

			StartCoroutine ( MoveMission() );
		}
	}
	
	//ミッションボタンが押されたときの挙動
	private IEnumerator MoveMission ()
	{
		yield return new WaitForSeconds ( 0.5f );

		// Choosing the summon entry switches mode in place instead of loading a scene.
		if ( btnDataList[JogDialTest.sArrayIndex].mSceneName == "summon" )
		{
			isReload = true;
			iconPanel.GetComponent<UIPanel>().alpha = 0.5f;
			// Cleared here so the sub-menu can accept the next press.
			isClicked = false;
			
			CustomTransform.SetScaleCursor ( Buttons, -1 );
			BackButton.SetActive(true);
			ReloadPanel.SetActive(true);
			// The icon colliders are then turned off so the dimmed menu cannot be tapped, and the
			// dial restarts at 0 over the three sub-menu buttons.
			Buttons = ButtonsOnReload;
			
			//復旧ボタンをコライダーを無効にする
			foreach ( BoxCollider obj in iconPanel.GetComponentsInChildren<BoxCollider>() )
				obj.enabled = false;
			
			JogDialTest.sInputflag = false;
			
			JogDialTest.sArrayIndex = 0;
			JogDialTest.sArrayLength = Buttons.Count;
		}
		else
		{
			// Recorded so Init can restore the cursor through GetLastIndex on return.
			SystemData.Instance.RecordBackIndex( JogDialTest.sArrayIndex );
			SceneManager.Instance.GoToScene ( btnDataList[JogDialTest.sArrayIndex].mSceneName, "index", "" );
		}
	}
	
	//カードを使用するボタンが押されたときの挙動
	private void OnFromCardButton (GameObject obj)
	{
		if ( !isClicked )
		{
	    	SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );
			StartCoroutine ( MoveSummon(true) );
		}
	}
	
	//カードを使用しないボタンが押されたときの挙動
	private void OnWithoutCardButton (GameObject obj)
	{
		if ( !isClicked )
		{
	    	SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );
			StartCoroutine ( MoveSummon(false) );
		}
	}
	
	//召喚シーンへ移動する
	private IEnumerator MoveSummon ( bool isCard )
	{
		yield return new WaitForSeconds ( 0.5f );
		
		//リロードボタンから
		SystemData.Instance.RecordBackIndex( 1 );

		// Index 1 is recorded because ReloadButton is the second entry of ButtonsOffReload, so
		// returning lands the cursor on it. The card choice reaches the summon scene as the string
		// "true" or "false".
		if ( isCard )
			SceneManager.Instance.GoToScene ( "summon", "index", "true" );
		else
			SceneManager.Instance.GoToScene ( "summon", "index", "false" );
	}
	
	//決定ボタンによる挙動
	private void OnJogButton (GameObject obj)
	{
		if ( !isClicked )
		{
	    	SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			//不正防止用のフラグ
			isClicked = true;
			
			// Leaves the index unchanged; MoveMission acts on whichever button the dial has
			// highlighted.
			StartCoroutine ( MoveMission() );
		}
	}
	
	//戻るボタンによる挙動
	private void OnBackButton (GameObject obj)
	{
		if ( !isClicked )
		{
	    	SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			//CustomTransformの処理のために、マニュアルでカーソルを指定する。
			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );

			StartCoroutine ( BackMain() );
		}
	}
	
	//メインの選択肢に戻る
	private IEnumerator BackMain ()
	{
		yield return new WaitForSeconds ( 0.5f );
	
		isReload = false;
		iconPanel.GetComponent<UIPanel>().alpha = 1f;
		
		//復旧ボタンをコライダーを有効にする
		foreach ( BoxCollider obj in iconPanel.GetComponentsInChildren<BoxCollider>() )
			obj.enabled = true;
			
		BackButton.SetActive(false);
		ReloadPanel.SetActive(false);
		
		Buttons = ButtonsOffReload;
		JogDialTest.sInputflag = false;
		
		// Returns the cursor to index 1, the ReloadButton that opened the sub-menu.
		JogDialTest.sArrayIndex = 1;
		JogDialTest.sArrayLength = Buttons.Count;
		
		CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
		
		// Restores normal-menu confirm routing, replacing whatever Update copied onto the designer
		// in reload mode.
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnJogButton";
		
		isClicked = false;
	}
}
