/*
 * Shows the pre-battle screen for one mission. Init fills the stage name, background, stars,
 * attribute icons and deck icons, then wires three buttons. Update acts only in the DECK state: it
 * moves the highlight with the jog dial and points the designer button at the matching handler.
 * Each handler plays the enter sound and starts a coroutine that waits half a second before
 * changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionStartViewController : MonoBehaviour
{
	public enum MISSION_STATE
	{
		NONE,
		LOAD,
		STORY,
		DECK,
		BATTLE
	}

	public GameObject mDeckPrefab;

	public GameObject mDeckObj;

	public GameObject mStageLabel;

	public GameObject[] mMainDeckList;

	public GameObject mMainDeckObj;

	public Vector2 mMainDeckOffSet;

	public GameObject[] mSubDeckList;

	public GameObject mSubDeckObj;

	public Vector2 mSubDeckOffSet;

	public int mSubDeckLineCount;

	private MissionData mMission;

	private List<DigimonData> mDigimonMainHaveList = new List<DigimonData>();
	private List<DigimonData> mDigimonSubHaveList = new List<DigimonData>();
	
	public List<GameObject> Buttons = new List<GameObject>();
	public GameObject buttonDesigner;

	public GameObject mMissionBG;
	
	/// <summary>
	/// Set by the first handled press and never cleared here, so every later press on this screen
	/// is ignored while the scene change is pending.
	/// </summary>
	private bool isClicked = false;

	private MISSION_STATE state;
	/// <summary>
	/// Looks up main_0..main_2, sub_0..sub_7, BattleButton, DeckButton and BackButton with
	/// GameObject.Find, so they must exist in the scene when this runs.
	/// </summary>
	public void Init(string missionId)
	{
		state = MISSION_STATE.LOAD;

		mMission = DataBase.GetMissionData(missionId);

		StageData nStage = DataBase.GetStageData(mMission.mStageId);
		mStageLabel.GetComponent<UILabel>().text = nStage.mStageName;

		mMissionBG.GetComponent<UISprite>().spriteName = nStage.mBGSpriteName;
		
		// 難易度を表示
		GameObject parentObj = mStageLabel.transform.parent.gameObject;
		Transform StarsStages = parentObj.transform.FindChild("StarsStage");
		// Lights the first mRank children of StarsStage. With mRank 2, children 0 and 1 get
		// Zone_Star and the loop breaks at the third. A rank above the child count lights them
		// all.
		int starIndex = 0;
		foreach (Transform child in StarsStages)
		{
			if(starIndex==nStage.mRank)break;

			child.GetComponent<UISprite>().spriteName = "Zone_Star";
			starIndex++;
		}

		Transform StarsMissions = parentObj.transform.FindChild("StarsMission");
		int j = 0;
		foreach (Transform child in StarsMissions)
		{
			// The mission name must parse as an integer or int.Parse throws. Its value is the
			// Area_Star count, so "3" lights children 0 to 2.
			if(int.Parse(mMission.mMissionName)==j)break;

			child.GetComponent<UISprite>().spriteName = "Area_Star";
			j++;
		}
		
		// 属性アイコンを表示する
		MissionAttributeData missionAttributeData = DataBase.GetMissionAttributeData(missionId);
		if(missionAttributeData.isDragon) {
			parentObj.transform.FindChild("Attributes").FindChild("attribute_0").gameObject.SetActive(true);
		} else {
			parentObj.transform.FindChild("Attributes").FindChild("attribute_0").gameObject.SetActive(false);
		}
		if(missionAttributeData.isKouki) {
			parentObj.transform.FindChild("Attributes").FindChild("attribute_1").gameObject.SetActive(true);
		} else {
			parentObj.transform.FindChild("Attributes").FindChild("attribute_1").gameObject.SetActive(false);
		}
		if(missionAttributeData.isNature) {
			parentObj.transform.FindChild("Attributes").FindChild("attribute_2").gameObject.SetActive(true);
		} else {
			parentObj.transform.FindChild("Attributes").FindChild("attribute_2").gameObject.SetActive(false);
		}

		
		GameObject deckObj = Instantiate(this.mDeckPrefab) as GameObject;
		CustomTransform.setTranslateObject(mDeckObj, deckObj);

		mMainDeckList = new GameObject[3];
		// The list needs at least three entries. A null entry marks an empty slot and gets the
		// placeholder for that position.
		mDigimonMainHaveList = SystemData.Instance.p_DeckData.GetMainDeckData(); //所持情報取得
		for(int i = 0; i < mMainDeckList.Length; i++) {
			mMainDeckList[i] = GameObject.Find("main_"+i);

			if(mDigimonMainHaveList[i] != null) {
				GameManager.Instance.ChangeMainIconSprite(mMainDeckList[i], mDigimonMainHaveList[i].mId, mDigimonMainHaveList[i].mContribution); //IDとコントリビューション
			} else {
				if(i == 0) {
					mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Red_120";
				} else if(i == 1) {
					mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Blue_120";
				} else if(i == 2) {
					mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Green_120";
				}
			}
		}

		mSubDeckList = new GameObject[8];
		mDigimonSubHaveList = SystemData.Instance.p_DeckData.GetSubDeckData(); //所持情報取得
		// Only the first p_PlayerLevel sub slots are drawn. With level 3, slots 0 to 2 get a unit
		// icon or Icon_Null_76, and slots 3 to 7 keep the sprite the scene already has.
		for(int i = 0; i < mSubDeckList.Length; i++) {
			mSubDeckList[i] = GameObject.Find("sub_"+i);

			if(i < SystemData.Instance.p_PlayerLevel) {
				if(mDigimonSubHaveList[i] != null) {
					GameManager.Instance.ChangeSubIconSprite(mSubDeckList[i], mDigimonSubHaveList[i].mId, mDigimonSubHaveList[i].mContribution); //IDとコントリビューション
				} else {
					mSubDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_76";
				}
			} else {
				// できない
			}
		}

		// 確認ボタン
		GameObject battleButton = GameObject.Find("BattleButton");
		battleButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		battleButton.GetComponent<UIButtonMessage>().functionName = "OnBattleButton";
		Buttons.Add(battleButton);

		// デッキ設定
		GameObject deckButton = GameObject.Find("DeckButton");
		deckButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		deckButton.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
		Buttons.Add(deckButton);

		// 戻る
		GameObject backButton = GameObject.Find("BackButton");
		backButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		backButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
		Buttons.Add(backButton);
		
		// Buttons holds battle, deck and back at indices 0 to 2, so the designer button starts on
		// OnBattleButton to match the cursor at index 0.
		buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBattleButton";
		
		// The jog dial fields are static and are also set by the other view controllers, so they
		// are reset here for this screen's three buttons.
		JogDialTest.sInputflag = false;
		JogDialTest.sArrayIndex = 0;
		JogDialTest.sArrayLength = Buttons.Count;
		
		CustomTransform.SetScaleCursor(Buttons,JogDialTest.sArrayIndex);
		
		GameManager.Instance.FadeOut();

		state = MISSION_STATE.DECK;
	}

	// Update is called once per frame
	void Update ()
	{
		switch (state)
		{
		case MISSION_STATE.LOAD:
			break;
		case MISSION_STATE.DECK:
			// If the highlighted button has a name outside the three known ones, the designer
			// button keeps its previous function.
			if(JogDialTest.IsChangeIndex()){ 
				CustomTransform.SetScaleCursor(Buttons,JogDialTest.sArrayIndex);
				
				if(Buttons[JogDialTest.sArrayIndex].name=="BackButton"){
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
				}else if(Buttons[JogDialTest.sArrayIndex].name=="DeckButton"){
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
				}else if(Buttons[JogDialTest.sArrayIndex].name=="BattleButton"){
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBattleButton";
				}
			}
			break;

		case MISSION_STATE.BATTLE:
			break;
		}
	}
	
	private void OnDeckButton(GameObject obj)
	{
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			// A press from an object named DFButton keeps the jog dial index. A direct click moves
			// the index to the clicked button so the cursor follows it.
			if(obj.name!="DFButton"){
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
			}

			StartCoroutine(this.MoveDeck());
		}
	}

	private IEnumerator MoveDeck() {
		yield return new WaitForSeconds(0.5f);

		// ステージ名以下を非表示にする
		mStageLabel.transform.parent.parent.gameObject.SetActive(false);
		SceneManager.Instance.GoToScene("team", "index", string.Empty);
	}

	private void OnBattleButton(GameObject obj)
	{
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			if(obj.name!="DFButton"){
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
			}

			StartCoroutine(this.MoveBattle());
		}
	}

	/// <summary>
	/// Waits half a second, starts the black fade, waits another half second, then loads the battle
	/// scene with the mission id.
	/// </summary>
	private IEnumerator MoveBattle() {
		yield return new WaitForSeconds(0.5f);

		GameManager.Instance.FadeInBlack();
		yield return new WaitForSeconds(0.5f);

		SceneManager.Instance.GoToScene("battle", "index", mMission.mId.ToString());
	}

	private void OnBackButton(GameObject obj)
	{
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;

			if(obj.name!="DFButton"){
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
			}

			StartCoroutine(this.MoveBack());
		}
	}
	
	/// <summary>
	/// Sets p_BackFlg before requesting the mission select scene for this mission's stage id.
	/// </summary>
	private IEnumerator MoveBack() {
		yield return new WaitForSeconds(0.5f);

		// ステージ名以下を非表示にする
		mStageLabel.transform.parent.parent.gameObject.SetActive(false);
		SystemData.Instance.p_BackFlg = true;
		SceneManager.Instance.GoToScene("mission", "select", mMission.mStageId);
	}
}
