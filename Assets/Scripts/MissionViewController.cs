/*
 * Builds the stage list: one button per stage up to the player's current stage, placed in a grid
 * with the highest stage first and a Back button last. The jog dial cursor is restored from the
 * saved index. Update moves the highlight, scrolls the panel to the selected button and retargets
 * the designer button. Choosing a stage saves the cursor index and opens mission select for that
 * stage; Back returns to the main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionViewController : MonoBehaviour {

	List<GameObject> Buttons = new List<GameObject>();
	public GameObject buttonObj;
	public GameObject mDragPanel;
	public GameObject UIGrid;

	public GameObject BackButton;
	
	private bool isClicked = false;
	
	public GameObject buttonDesigner;

	List<StageData> stageDataList = new List<StageData>();

	List<GameObject> tmpBtns = new List<GameObject>();
	
	public GameObject Header;

	bool isClear = false;
	
	public void Init()
	{
		int missionId, stageId;
		// Once p_PlayerMission passes MAX_MISSION, every stage up to MAX_STAGE is listed and
		// isClear suppresses the NewSprite badge. Otherwise the cutoff is the stage of the
		// player's current mission.
		if(SystemData.Instance.p_PlayerMission > Const.MAX_MISSION){

			missionId = Const.MAX_MISSION;
			stageId = Const.MAX_STAGE;

			isClear = true;
		}else{
			missionId = SystemData.Instance.p_PlayerMission;
			MissionData missionData = DataBase.GetMissionData(missionId.ToString());
			stageId = int.Parse(missionData.mStageId);
		}

		CustomTransform.SetDraggablePanelSize(mDragPanel);

		this.UIGrid = mDragPanel.transform.GetChild(0).gameObject;

		stageDataList = DataBase.GetStageDBList();
		
		// Stops at the first stage whose id exceeds the cutoff, so only the ids before that point
		// are listed. stageDataList index i therefore matches tmpBtns index i.
		for(int i = 0; i < stageDataList.Count; i++) {
			if(stageDataList[i].mId <= stageId) {
				GameObject button = Instantiate(this.buttonObj) as GameObject;
				button.name = stageDataList[i].mStageName;
				button.GetComponentInChildren<UILabel>().text = stageDataList[i].mStageName;

				Transform Stars = button.transform.FindChild("Stars");
                int j = 0;
                foreach (Transform child in Stars)
                {
                    if (j == stageDataList[i].mRank) break;

                    child.GetComponent<UISprite>().spriteName = "Zone_Star";
                    j++;
                }
                
				tmpBtns.Add(button);
				button.GetComponent<UIButtonMessage>().target = this.gameObject;
				button.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";
				
				if(stageDataList[i].mId == stageId && !isClear) {
					button.transform.FindChild("NewSprite").gameObject.SetActive(true);
				} else {
					button.transform.FindChild("NewSprite").gameObject.SetActive(false);
				}
			} else {
				break;
			}
		}
		
		// ソートされてしまうので番号をふって昇順に格納する
		int order = 0;
		// Walks the buttons backwards and prefixes a three-digit counter so the grid's name order
		// puts the highest stage first. With stages A, B and C, C becomes 000C, B becomes 001B and
		// A becomes 002A, and Buttons ends up as C, B, A, then Back.
		for (int i = tmpBtns.Count-1; i >=0; i--)
		{
			tmpBtns[i].name = order.ToString("D3") + tmpBtns[i].name;

			Destroy(tmpBtns[i].GetComponent<UIPanel>());
			CustomTransform.setTranslateObject(this.UIGrid, tmpBtns[i]);
			Buttons.Add(tmpBtns[i]);

			order++;
		}

		//バックボタン
		BackButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		BackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
		
		Buttons.Add(BackButton);

		this.UIGrid.GetComponent<UIGrid>().Reposition();

		JogDialTest.sInputflag = false;
		JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
		Log.d("last "+JogDialTest.sArrayIndex);
		JogDialTest.sArrayLength = Buttons.Count;
		// The before-index is set one below the restored index so the two differ.
		JogDialTest.sArrayBeforeIndex = JogDialTest.sArrayIndex -1;
		
		buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";		

		CustomTransform.SetScaleCursor(Buttons,JogDialTest.sArrayIndex);

		GameManager.Instance.FadeOut();
	}

	// Update is called once per frame
	void Update () {
		if(JogDialTest.IsChangeIndex()){
			CustomTransform.SetScaleCursor(Buttons,JogDialTest.sArrayIndex);
			
			if(Buttons[JogDialTest.sArrayIndex].name=="BackButton"){
				buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
				this.mDragPanel.GetComponent<SpringPanel>().enabled = true;
				// The scroll target is 200 minus the button's and the grid's local y. For example,
				// a button at y -300 in a grid at 0 gives a target of 500. Back scrolls to
				// Buttons[0], the highest stage.
				this.mDragPanel.GetComponent<SpringPanel>().target = new Vector3(0,  200 - Buttons[0].transform.localPosition.y - this.UIGrid.transform.localPosition.y, 0);
			}else{
				buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnMissionButton";
				this.mDragPanel.GetComponent<SpringPanel>().enabled = true;
				this.mDragPanel.GetComponent<SpringPanel>().target = new Vector3(0,  200 - Buttons[JogDialTest.sArrayIndex].transform.localPosition.y - this.UIGrid.transform.localPosition.y, 0);
			}
		}
	}
	
	/// <summary>
	/// Maps a jog dial index back to stageDataList by undoing the reversal: with three stages,
	/// index 0 gives stageDataList[2]. Valid only while the index points at a stage button, not at
	/// Back.
	/// </summary>
	public StageData NowSelectStage(){
		return stageDataList[tmpBtns.Count-1-JogDialTest.sArrayIndex];
	}

	private void OnMissionButton(GameObject obj)
	{
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			if(obj.name!="DFButton"){
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
			}

			StartCoroutine(this.MoveMission());
		}
	}
	
	private IEnumerator MoveMission(){
		yield return new WaitForSeconds(0.5f);

		// Records the cursor index before the scene change. Init reads the index back through
		// GetLastIndex.
		SystemData.Instance.RecordBackIndex(JogDialTest.sArrayIndex);
		SceneManager.Instance.GoToScene("mission", "select", NowSelectStage().mId.ToString());
	}
	
	private void OnBackButton(GameObject obj)
	{
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			if(obj.name!="DFButton"){
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
			}
			
			Log.d(Buttons[JogDialTest.sArrayIndex].name);
			
			StartCoroutine(this.MoveMain());
		}
	}
	
	private IEnumerator MoveMain() {
		yield return new WaitForSeconds(0.5f);

		SystemData.Instance.p_BackFlg = true;
		SceneManager.Instance.GoToScene("main", "index", string.Empty);
	}
}
