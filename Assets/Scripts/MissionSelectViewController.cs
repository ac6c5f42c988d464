/*
 * Shows the mission list for one stage. Init creates a button for each unlocked mission, lays the
 * buttons out in a draggable grid in reverse order, and appends the scene's back button. Taps and
 * the jog dial select entries in Buttons, while Update scrolls the panel toward the highlighted
 * entry and re-routes the confirm control. NowSelectMission turns a list index back into a mission
 * record, and MoveMission passes that mission's id to the mission scene. Init must run first,
 * because Update does nothing until the state becomes SELECT.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Missionの一覧のクラス
public class MissionSelectViewController : MonoBehaviour {

	public enum MISSION_SELECT_STATE
	{
		LOAD = 0,
		SELECT = 1,
	};

	public GameObject buttonObj;
	public GameObject mStageLabel;
	public GameObject mDragPanel;
	public GameObject UIGrid;
	public GameObject BackButton;
	private bool isClicked = false;
	/// <summary>
	/// True when the player's progress is past Const.MAX_MISSION; it suppresses the New marker.
	/// </summary>
	private bool isClear = false;
	
	public List<GameObject> Buttons = new List<GameObject>();
	public GameObject buttonDesigner;
	
	private MISSION_SELECT_STATE state;

	private List<MissionData> missionDataList = new List<MissionData>();
	
	/// <summary>
	/// Holds the unlocked mission buttons in database order; kept after Init because
	/// NowSelectMission uses its count to undo the reversal.
	/// </summary>
	private List<GameObject> tmpBtns = new List<GameObject>();
	public void Init( string stageId )
	{
		StageData sData = DataBase.GetStageData( stageId );
		mStageLabel.GetComponent<UILabel>().text = sData.mStageName;
		
		CustomTransform.SetDraggablePanelSize( mDragPanel );
		UIGrid = mDragPanel.transform.GetChild(0).gameObject;
		
		missionDataList = DataBase.GetMissionDBList ( stageId );
		
		int tmpMissionId;
		// Progress above Const.MAX_MISSION is clamped to that value and treated as fully cleared.
		if ( SystemData.Instance.p_PlayerMission > Const.MAX_MISSION )
		{
			tmpMissionId = Const.MAX_MISSION;
			isClear = true;
		}
		else
		{
			tmpMissionId = SystemData.Instance.p_PlayerMission;
		}
		
		for ( int i = 0; i < missionDataList.Count; i++ )
		{
			// Only missions whose id is at or below the clamped progress get a button.
			if ( missionDataList[i].mId <= tmpMissionId )
			{
				GameObject obj = Instantiate( buttonObj ) as GameObject;
				obj.name = missionDataList[i].mMissionName;
				
				Transform starGroup = obj.transform.Find("Stars");
				// Lights the first i+1 stars. For i = 2, stars 1, 2 and 3 get "Area_Star" and the
				// loop breaks; if the group has fewer children, all of them are lit.
				int starCount = 1;
				foreach ( Transform star in starGroup )
				{
					star.GetComponent<UISprite>().spriteName = "Area_Star";
					
					if ( i == starCount - 1 )
						break;
					
					starCount++;
				}
				
				//Attiribute指定
				MissionAttributeData missionAttributeData = DataBase.GetMissionAttributeData ( missionDataList[i].mId.ToString() );
				
				// Each attribute flag shows or hides one fixed child icon under "Attributes", so
				// an icon left on in the prefab is turned off when its flag is false.
				if ( missionAttributeData.isDragon )
					obj.transform.FindChild( "Attributes" ).FindChild( "attribute_0" ).gameObject.SetActive(true);
				else
					obj.transform.FindChild( "Attributes" ).FindChild( "attribute_0" ).gameObject.SetActive(false);
					
				if ( missionAttributeData.isKouki )
					obj.transform.FindChild( "Attributes" ).FindChild( "attribute_1" ).gameObject.SetActive(true);
				else
					obj.transform.FindChild( "Attributes" ).FindChild( "attribute_1" ).gameObject.SetActive(false);
					
				if ( missionAttributeData.isNature )
					obj.transform.FindChild( "Attributes" ).FindChild( "attribute_2" ).gameObject.SetActive(true);
				else
					obj.transform.FindChild( "Attributes" ).FindChild( "attribute_2" ).gameObject.SetActive(false);
				
				tmpBtns.Add ( obj );
				
				obj.GetComponent<UIButtonMessage>().target = gameObject;
				obj.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";
				
				//新しいステージはNewを表示
				if ( missionDataList[i].mId == tmpMissionId && !isClear )
					obj.transform.FindChild( "NewSprite" ).gameObject.SetActive(true);
				else
					obj.transform.FindChild( "NewSprite" ).gameObject.SetActive(false);
			}
		}
		
		int j = 0;
		// Buttons are added newest first. With three unlocked missions, tmpBtns[2] gets the "000"
		// prefix at Buttons index 0, and tmpBtns[0] ends up at index 2.
		for ( int i = tmpBtns.Count - 1; i >= 0; i-- )
		{
			tmpBtns[i].name = j.ToString("D3") + tmpBtns[i].name;
			
			Destroy(tmpBtns[i].GetComponent<UIPanel>());
			
			//アイコンを配置
			CustomTransform.setTranslateObject ( UIGrid, tmpBtns[i] );
			
			Buttons.Add ( tmpBtns[i] );
			j++;
		}

		BackButton.GetComponent<UIButtonMessage>().target = gameObject;
		BackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
		// The back button comes last, after all the missions.
		Buttons.Add( BackButton );
		
		//2行目から開始の問題を解決
		UIGrid.GetComponent<UIGrid>().Reposition();
		
		JogDialTest.sInputflag = false;
		
		// Restores the cursor saved by RecordBackIndex when this scene was last left.
		JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
		JogDialTest.sArrayLength = Buttons.Count;
		JogDialTest.sArrayBeforeIndex = JogDialTest.sArrayIndex - 1;
		
		buttonDesigner.GetComponent<UIButtonMessage>().target = gameObject;
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";

		CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
		
		state = MISSION_SELECT_STATE.SELECT;
	}
	
	//現在選んでいるミッションを返す
	public MissionData NowSelectMission ()
	{
		// Undoes the reversal: with three buttons, index 0 maps to missionDataList[2] and index 2
		// maps to missionDataList[0].
		return missionDataList[tmpBtns.Count - 1 - JogDialTest.sArrayIndex];
	}

	//Update
	void Update () {
	
		switch ( state )
		{
			//LOAD
			case MISSION_SELECT_STATE.LOAD:

				break;
				
			case MISSION_SELECT_STATE.SELECT:
			
				if ( JogDialTest.IsChangeIndex() )
				{
					// The back button scrolls the panel to a fixed offset; any mission scrolls so
					// that its row is measured from y 180, less the grid's own offset.
					if ( Buttons[JogDialTest.sArrayIndex].name == "BackButton" )
					{
						buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
						
						//スクロール処理
						mDragPanel.GetComponent<SpringPanel>().enabled = true;
						mDragPanel.GetComponent<SpringPanel>().target = new Vector3(0, -90, 1);
					}
					else
					{
						buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";
						
						//スクロール処理
						mDragPanel.GetComponent<SpringPanel>().enabled = true;
						// A button at y -120 in a grid at y 0 gives a target y of 180 + 120 = 300.
						mDragPanel.GetComponent<SpringPanel>().target = new Vector3(0, 180 - Buttons[JogDialTest.sArrayIndex].transform.localPosition.y - UIGrid.transform.localPosition.y , 1);
					}

					CustomTransform.SetScaleCursor( Buttons, JogDialTest.sArrayIndex );
				}
				
				break;
		}
	}

	//ミッションボタンが押されたときの挙動
	private void OnMissionButton (GameObject obj)
	{
		if ( !isClicked )
		{
	    	SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			// Presses from the confirm control keep the dial index; taps take the tapped button's
			// index.
			if ( obj.name != "DFButton" )
				JogDialTest.sArrayIndex = Buttons.IndexOf ( obj );

			StartCoroutine ( MoveMission() );
		}
	}
	
	//ミッションボタンが押されたときの挙動
	private IEnumerator MoveMission ()
	{
		yield return new WaitForSeconds ( 0.5f );
		
		// The list index, not the mission id, is recorded, which matches what Init restores.
		SystemData.Instance.RecordBackIndex ( JogDialTest.sArrayIndex );
		SceneManager.Instance.GoToScene ( "mission", "top", NowSelectMission().mId.ToString() );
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
		// Leaving for the stage list sets the back flag and records no index.
		SystemData.Instance.p_BackFlg = true;
		
		SceneManager.Instance.GoToScene ( "mission", "index", "" );
	}
	
}
