/*
 * Shows the mission briefing with the stage name, background and the mission's boss sprite, and
 * offers Go and Back. Go, or a click on the boss sprite, starts the story step after half a
 * second. Without isHazard it loads the mission start scene at once. With isHazard a story panel
 * is shown, and Update flashes its hazard sprite for storyTime seconds before loading the same
 * scene. Back returns to mission select for this stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionTopViewController : MonoBehaviour
{

	public enum MISSION_STATE
	{
		NONE,
		LOAD,
		DETAIL,
		STORY,
		STORY_FADE_OUT,
		START
	}

	public bool isHazard;

	private List<GameObject> Buttons = new List<GameObject>();
	public GameObject buttonDesigner;

	private GameObject GoButton;
	
	public GameObject MissionDetailPanel;

	public GameObject mStageLabel;
	public GameObject mMissionLabel;

	public GameObject mMissionBG;

	public GameObject mBossSprite;
	public GameObject mBossSpriteBack;	
	
	private MissionData missionData;
	private StageData stData;

	private bool isClicked = false;
	
	public GameObject MissionStoryPanel;

	public string missionId;

	public MISSION_STATE state;

	private GameObject hazardSprite;

	/// <summary>
	/// Seconds the hazard panel stays in the STORY state. It is counted down each frame and never
	/// reset here, so the countdown runs once per instance.
	/// </summary>
	private float storyTime = 3.0f;

	public void Init(string param)
	{
		this.missionId = param;

		state = MISSION_STATE.LOAD;
		// ミッションデータ取得
		// MissionData取得
		missionData = DataBase.GetMissionData(param);

		stData = DataBase.GetStageData(missionData.mStageId);

		mStageLabel.GetComponent<UILabel>().text = stData.mStageName;

		mMissionBG.GetComponent<UISprite>().spriteName = stData.mBGSpriteName;

		// ボス取得
		DigimonData dData = SystemData.Instance.GetBossId(missionId);
		GameManager.Instance.ChangeDetailSprite(mBossSprite, dData.mId);
		GameManager.Instance.ChangeDetailSprite(mBossSpriteBack, dData.mId);
		
		// ボタン
		GoButton = GameObject.Find("GoButton");
		GoButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		GoButton.GetComponent<UIButtonMessage>().functionName = "OnGoButton";
		mBossSprite.GetComponent<UIButtonMessage>().target = this.gameObject;
		mBossSprite.GetComponent<UIButtonMessage>().functionName = "OnBossSprite";
		// Buttons holds Go at index 0 and Back at 1. The boss sprite is clickable but is not a jog
		// dial entry.
		Buttons.Add(GoButton);

		// 戻る
		GameObject backButton = GameObject.Find("BackButton");
		backButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		backButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
		Buttons.Add(backButton);
		
		buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnGoButton";
		
		JogDialTest.sInputflag = false;
		JogDialTest.sArrayIndex = 0;
		JogDialTest.sArrayLength = Buttons.Count;
		
		CustomTransform.SetScaleCursor(Buttons,JogDialTest.sArrayIndex);

		GameManager.Instance.InLoaderFadeOut();

		state = MISSION_STATE.DETAIL;
	}

	// Update is called once per frame
	void Update ()
	{
		switch (state)
		{
		case MISSION_STATE.LOAD:
			
			break;

		case MISSION_STATE.DETAIL:
			
			if(JogDialTest.IsChangeIndex()){
				CustomTransform.SetScaleCursor(Buttons,JogDialTest.sArrayIndex);
				
				if(Buttons[JogDialTest.sArrayIndex].name=="BackButton"){
					buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
				}else{
					buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
					buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnGoButton";
				}
			}
			
			break;
		case MISSION_STATE.STORY:
			ChangeColorLoop();

			storyTime -= Time.deltaTime;

			if(this.storyTime < 0) {
				this.FadeOutStory();
				// FadeOutStory sets START through MoveStart, then this line replaces it with
				// STORY_FADE_OUT. Update takes no action in either state, so the scene change is
				// requested only once.
				state = MISSION_STATE.STORY_FADE_OUT;
			}

			break;

		case MISSION_STATE.STORY_FADE_OUT:
			break;

		case MISSION_STATE.START:
			break;
		}
	}

	private void FadeOutStory() {
		this.MoveStart();
	}

	/// <summary>
	/// Called every frame while in STORY. Whenever the hazard sprite's alpha has dropped to 0.5 or
	/// less, the tween is reset and replayed from full alpha to 0.3. The colour alternates: a
	/// yellow sprite (green channel 1) restarts as red, and anything else restarts as yellow.
	/// </summary>
	void ChangeColorLoop(){
		Vector4 color = hazardSprite.GetComponent<UISprite>().color;
		
		if(color.w <= 0.5){
			//ループさせる
			TweenColor tc = hazardSprite.GetComponent<TweenColor>();
			tc.Reset();
			if(color.y==1.0f){
				tc.from = new Color(1.0f,0.0f,0.0f, 1.0f);
				tc.to = new Color(1.0f,0.0f,0.0f, 0.3f);
			}else{
				tc.from = new Color(1.0f,1.0f,0.0f, 1.0f);
				tc.to = new Color(1.0f,1.0f,0.0f, 0.3f);
			}
			tc.Play(true);
		}
	}

	private void MoveStart() {
		state = MISSION_STATE.START;

		SceneManager.Instance.GoToScene("mission", "start", missionData.mId.ToString());
	}

	private void OnBossSprite(){
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			// The boss sprite sends no object, so the cursor is moved to the Go button before the
			// same story step runs.
			JogDialTest.sArrayIndex = Buttons.IndexOf(GoButton);
			
			StartCoroutine(this.MoveStory());
		}
	}

	private void OnGoButton(GameObject obj)
	{
		if(!isClicked) {
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			isClicked = true;
			
			if(obj.name!="DFButton"){
				JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
			}

			StartCoroutine(this.MoveStory());
		}
	}

	private IEnumerator MoveStory() {
		yield return new WaitForSeconds(0.5f);

		SoundManager.Instance.PlayBGM(SoundData.BGM_STORY);

		// The field is replaced by the instantiated copy, which is placed under this object's
		// parent at z -2 and activated. hazardSprite is looked up before entering STORY because
		// ChangeColorLoop reads it on the next Update.
		if(isHazard){
			MissionStoryPanel = Instantiate(this.MissionStoryPanel) as GameObject;
			CustomTransform.setTranslateObject(transform.parent.gameObject, MissionStoryPanel);
			CustomTransform.setPosition(MissionStoryPanel, 0.0f, 0.0f, -2.0f);
			
			MissionStoryPanel.SetActive(true);
			
			hazardSprite = GameObject.Find("Hazard");

			state = MISSION_STATE.STORY;
		}else{
			// ステージ名以下を非表示にする

			mBossSprite.transform.parent.parent.gameObject.SetActive(false);

			SceneManager.Instance.GoToScene("mission", "start", missionData.mId.ToString());
		}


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
	
	private IEnumerator MoveBack() {
		// Before the delay, the designer button is pointed at its own SendButtonEvent, so a
		// confirm during the wait no longer reaches this controller's handlers unless Update
		// reassigns the target on a jog dial move.
		buttonDesigner.GetComponent<UIButtonMessage>().target = buttonDesigner;
		buttonDesigner.GetComponent<UIButtonMessage>().functionName = "SendButtonEvent";
		
		yield return new WaitForSeconds(0.5f);
		
		// ステージ名以下を非表示にする
		mBossSprite.transform.parent.parent.gameObject.SetActive(false);

		SystemData.Instance.p_BackFlg = true;
		// Runs after the boss area is hidden: sets p_BackFlg, then returns to mission select for
		// this stage's id.
		SceneManager.Instance.GoToScene("mission", "select", stData.mId.ToString());
	}
}
