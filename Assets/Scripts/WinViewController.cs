using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Win view controller.
/// </summary>
public class WinViewController : MonoBehaviour
{
	/// <summary>
	/// The level.
	/// </summary>
	public int level = 1;

	/// <summary>
	/// The state.
	/// </summary>
	private STATE_WIN state;

	/// <summary>
	/// The is init.
	/// </summary>
	private bool isInit = false;
	
	/// <summary>
	/// The level up panel flag.
	/// </summary>
	public bool isLevelUpPanel = false;
	
	//////////画面\\\\\\\\\\
	/// <summary>
	/// The debug lost label.
	/// </summary>
	public GameObject debugLostLabel;

	/// <summary>
	/// The is win.
	/// </summary>
	public bool isWin = false;

	
	//////////Save\\\\\\\\\\
	/// <summary>
	/// The mission identifier.
	/// </summary>
	public string missionId = "";

	/// <summary>
	/// The now exp.
	/// </summary>
	public int nowExp;

	/// <summary>
	/// The next exp.
	/// </summary>
	public int nextExp;

	/// <summary>
	/// The get EXP.
	/// </summary>
	public int getExp;

	/// <summary>
	/// The get DG list.
	/// </summary>
	public List<string> getDGList = new List<string>();

	/// <summary>
	/// The lost DG list.
	/// </summary>
	public List<string> lostDGList = new List<string>();

	/// <summary>
	/// The level up flag.
	/// </summary>
	private bool isLevelUp = false;

	/// <summary>
	/// The is click.
	/// </summary>
	private bool isClick = false;


	//////////EXP\\\\\\\\\\
	/// <summary>
	/// The EXP bar.
	/// </summary>
	public GameObject EXPBar;

	/// <summary>
	/// The EXP bar scale x.
	/// </summary>
	public float EXPBarScaleX;

	/// <summary>
	/// The EXP label.
	/// </summary>
	public GameObject EXPLabel;

	/// <summary>
	/// The team L v_ label.
	/// </summary>
	public GameObject TeamLVLabel;

	/// <summary>
	/// The next EXP label.
	/// </summary>
	public GameObject NextEXPLabel;

	/// <summary>
	/// The get DG view.
	/// </summary>
	public GameObject GetDGView;

	/// <summary>
	/// The get DG none.
	/// </summary>
	public GameObject GetDGNone;

	/// <summary>
	/// The lost DG view.
	/// </summary>
	public GameObject LostDGView;

	/// <summary>
	/// The lost DG none.
	/// </summary>
	public GameObject LostDGNone;

	/// <summary>
	/// The lost DG view lose.
	/// </summary>
	public GameObject LostDGViewLose;

	/// <summary>
	/// The lost DG none lose.
	/// </summary>
	public GameObject LostDGNoneLose;
	
	//////////Resource\\\\\\\\\\
	/// <summary>
	/// The DGic on prefab.
	/// </summary>
	public GameObject DGiconPrefab;

	/// <summary>
	/// The level up panel.
	/// </summary>
	public GameObject LevelUpPanel;


	//////////WIN\\\\\\\\\\
	/// <summary>
	/// The win object.
	/// </summary>
	public GameObject winObj;

	/// <summary>
	/// The win B.
	/// </summary>
	public GameObject winBG;

	/// <summary>
	/// The win back button.
	/// </summary>
	public GameObject winBackButton;

	/// <summary>
	/// The lose object.
	/// </summary>
	public GameObject loseObj;

	/// <summary>
	/// The lose back button.
	/// </summary>
	public GameObject loseBackButton;

	/// <summary>
	/// The lose retry button.
	/// </summary>
	public GameObject loseRetryButton;

	/// <summary>
	/// The victory sprite.
	/// </summary>
	public GameObject victorySprite;

	/// <summary>
	/// The skip time scale.
	/// </summary>
	int skipTimeScale = 1;

	/// <summary>
	/// The level data list.
	/// </summary>
	List<LevelData> LevelDataList = new List<LevelData> ();

	/// <summary>
	/// State win.
	/// </summary>
	private enum STATE_WIN
	{
		LOAD,
		VIEW,
		VIEW_END}
	;

	//////////Public\\\\\\\\\\
	/// <summary>
	/// Init the specified _getEXP and _missionId.
	/// </summary>
	/// <param name="_getEXP">_get E x p.</param>
	/// <param name="_missionId">_mission identifier.</param>
	public void Init (int _getEXP, string _missionId)
	{
		if (isInit == false) {
			missionId = _missionId;
			if (missionId == Const.MAX_MISSION.ToString ()) {
				SoundManager.Instance.PlayBGM (SoundData.BGM_CLEAR);
				victorySprite.GetComponent<UISprite> ().spriteName = "GameClear";
			} else {
				SoundManager.Instance.PlayBGM (SoundData.BGM_WIN);
			}

			if (!SystemData.Instance.m_bDebugFlag) {
				debugLostLabel.SetActive (false);
			}
			isWin = true;
			winObj.SetActive (true);
			winBG.SetActive (true);
			winBackButton.GetComponentInChildren<UIButtonMessage> ().target = this.gameObject;
			winBackButton.GetComponentInChildren<UIButtonMessage> ().functionName = "OnBackButton";
			winBackButton.SetActive (false);
			
			LevelDataList = DataBase.GetLevelDataDBList ();
			level = SystemData.Instance.p_PlayerLevel;
			TeamLVLabel.GetComponent<UILabel> ().text = "TEAM LV " + DataBase.GetEmblemData (level).emblemName;
			nowExp = SystemData.Instance.p_PlayerEXP;
			getExp = _getEXP;
			EXPBarScaleX = EXPBar.transform.localScale.x;
			
			state = STATE_WIN.VIEW;
			StartCoroutine (StartProgressEXPBar ());
			isInit = true;
		}
	}

	/// <summary>
	/// Lose this instance.
	/// </summary>
	public void Lose ()
	{
		if (!SystemData.Instance.m_bDebugFlag) {
			debugLostLabel.SetActive (false);
		}
		loseObj.SetActive (true);
		loseBackButton.GetComponent<UIButtonMessage> ().target = this.gameObject;
		loseBackButton.GetComponent<UIButtonMessage> ().functionName = "OnBackButton";
		loseRetryButton.GetComponent<UIButtonMessage> ().target = this.gameObject;
		loseRetryButton.GetComponent<UIButtonMessage> ().functionName = "OnRetryButton";
		loseBackButton.SetActive (false);
		loseRetryButton.SetActive (false);

		StartCoroutine (LoseAction ());
	}

	/// <summary>
	/// Pause the specified obj.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void Pause (GameObject obj)
	{
		loseObj.SetActive (true);
		loseBackButton.GetComponent<UIButtonMessage> ().target = obj;
		loseBackButton.GetComponent<UIButtonMessage> ().functionName = "OffPauseBattle";
		loseRetryButton.GetComponent<UIButtonMessage> ().target = this.gameObject;
		loseRetryButton.GetComponent<UIButtonMessage> ().functionName = "OnRetryButton";
	}

	/// <summary>
	/// Starts the progress EXP bar.
	/// </summary>
	/// <returns>The progress EXP bar.</returns>
	private IEnumerator StartProgressEXPBar ()
	{
		int sumExp = 0;
		
		if (level < Const.MAX_LEVEL) {
			Log.d ("LevelDataList[level-1].needEXP " + LevelDataList [level - 1].needEXP);
			ScaleExpBar (nowExp, LevelDataList [level - 1].needEXP);
			EXPLabel.GetComponent<UILabel> ().text = nowExp.ToString ();
			NextEXPLabel.GetComponent<UILabel> ().text = (LevelDataList [level - 1].needEXP - nowExp).ToString ();
			sumExp = nowExp + getExp;
			int splitExp = Mathf.Max (1, getExp / 50);
			bool isFinishedExpLabel = false;
			int tmpExp = 0;
			while (!isFinishedExpLabel) {
				tmpExp += splitExp;
				if (tmpExp >= getExp) {
					tmpExp = getExp;
					isFinishedExpLabel = true;
				}
				EXPLabel.GetComponent<UILabel> ().text = tmpExp.ToString ();
				if (skipTimeScale > 0) {
					SoundManager.Instance.PlaySE (SoundData.SE_JOG);
					yield return new WaitForSeconds (0.0f * skipTimeScale);
				} else {
					tmpExp = getExp;
					isFinishedExpLabel = true;
					EXPLabel.GetComponent<UILabel> ().text = tmpExp.ToString ();
				}
			}
			
			int levelUpCount = 0;
			
			bool isFinishedExpBar = false;
			tmpExp = nowExp;
			int tmpLevel = level;
			int decExp = 0;
			
			while (!isFinishedExpBar) {
				tmpExp += splitExp;
				if (tmpExp >= sumExp) {
					tmpExp = sumExp;
					isFinishedExpBar = true;
				}
				
				while (level < Const.MAX_LEVEL && tmpExp >= LevelDataList [tmpLevel - 1].needEXP) {
					decExp = LevelDataList [tmpLevel - 1].needEXP;
					tmpLevel++;
					isLevelUp = true;
					levelUpCount++;
					level++;
					if (levelUpCount > 0) {
						NextEXPLabel.GetComponent<UILabel> ().text = "" + 0;
						isLevelUpPanel = true;
						GameObject levelUpPanel = (GameObject)Instantiate (LevelUpPanel);
						CustomTransform.setTranslateObject (this.transform.parent.transform.parent.gameObject, levelUpPanel);
						levelUpPanel.GetComponentInChildren<LevelUpViewController> ().Init (this, level, level);
						
						SoundManager.Instance.PlaySE (SoundData.SE_SUCCESS);
						
						TeamLVLabel.GetComponent<UILabel> ().text = "TEAM LV " + DataBase.GetEmblemData (level).emblemName;
					}
					while (isLevelUpPanel) {
						yield return new WaitForSeconds (0.0f);
					}
				}
				if (level < Const.MAX_LEVEL) {
					ScaleExpBar (tmpExp - decExp, LevelDataList [tmpLevel - 1].needEXP - decExp);
					
					int tmpNextExp = LevelDataList [tmpLevel - 1].needEXP - tmpExp;
					if (tmpNextExp <= 0) {
						tmpNextExp = 0;
					}
					NextEXPLabel.GetComponent<UILabel> ().text = tmpNextExp.ToString ();
				} else {
					NextEXPLabel.GetComponent<UILabel> ().text = "--";
					isFinishedExpBar = true;
				}
				if (skipTimeScale > 0) {
					SoundManager.Instance.PlaySE (SoundData.SE_JOG);
					yield return new WaitForSeconds (0.05f * skipTimeScale);
				}
			}
		} else {
			EXPLabel.GetComponent<UILabel> ().text = nowExp.ToString ();
			NextEXPLabel.GetComponent<UILabel> ().text = "--";
			sumExp = nowExp + getExp;
			int splitExp = Mathf.Max (1, getExp / 50);
			bool isFinishedExpLabel = false;
			int tmpExp = 0;
			while (!isFinishedExpLabel) {
				tmpExp += splitExp;
				if (tmpExp >= getExp) {
					tmpExp = getExp;
					isFinishedExpLabel = true;
				}
				EXPLabel.GetComponent<UILabel> ().text = tmpExp.ToString ();
				if (skipTimeScale > 0) {
					SoundManager.Instance.PlaySE (SoundData.SE_JOG);
					yield return new WaitForSeconds (0.0f * skipTimeScale);
				} else {
					tmpExp = getExp;
					isFinishedExpLabel = true;
					EXPLabel.GetComponent<UILabel> ().text = tmpExp.ToString ();
				}
			}
		}

		nowExp = sumExp;
		SystemData.Instance.p_PlayerLevel = level;
		SystemData.Instance.p_PlayerEXP = nowExp;
		
		DropData drop = DataBase.GetDropData (missionId);
		getDGList = drop.GetDropDigimonList ();

		if (getDGList.Count > 0) {
			Dictionary<string, int> haveDic = SystemData.Instance.p_HaveData.GetmHaveCountDictionary ();
			int overCount = 0;
			for (int i=0; i<getDGList.Count; i++) {
				Log.d (getDGList [i]);
				if (!haveDic.ContainsKey (getDGList [i]) || haveDic [getDGList [i]] < Const.MAX_HAVE_NUM) {
					GetDGNone.SetActive (false);

					SystemData.Instance.p_HaveData.AddHaveDeck (getDGList [i]);
					SystemData.Instance.p_GetData.AddHaveDeck (getDGList [i]);

					DigimonData digimon = DataBase.GetDigimonData (getDGList [i]);
					GameObject dg = (GameObject)Instantiate (DGiconPrefab);
					CustomTransform.setTranslateObject (GetDGView, dg);
					CustomTransform.addPositionX (dg, dg.transform.localScale.x * (i - overCount), true);
					GameManager.Instance.ChangeSubIconSprite (dg, digimon.mId, digimon.mContribution);

					yield return new WaitForSeconds (skipTimeScale * 0.2f);
				} else {
					overCount++;
				}
			}
		}

		string lostId = SystemData.Instance.DigimonUseCountDown ();

		if (SystemData.Instance.m_bDebugFlag) {
			debugLostLabel.GetComponent<UILabel> ().text = "CountDown: " + SystemData.Instance.p_CountDownDigimonId;
		}

		if (lostId.Length > 0) {
			LostDGNone.SetActive (false);
			lostDGList.Add (lostId);
			SystemData.Instance.RemoveDigimon (lostId);

			for (int i=0; i<lostDGList.Count; i++) {
				DigimonData digimon = DataBase.GetDigimonData (lostDGList [i]);
				GameObject dg = (GameObject)Instantiate (DGiconPrefab);
				CustomTransform.setTranslateObject (LostDGView, dg);
				CustomTransform.addPositionX (dg, dg.transform.localScale.x * i, true);
				GameManager.Instance.ChangeSubIconSprite (dg, digimon.mId, digimon.mContribution);
				
				yield return new WaitForSeconds (skipTimeScale * 0.2f);
			}
		}

		GameData.Save ();
		
		winBackButton.SetActive (true);
		Log.d ("NowLevel " + level);
		state = STATE_WIN.VIEW_END;
	}

	/// <summary>
	/// Losees the action.
	/// </summary>
	/// <returns>The action.</returns>
	private IEnumerator LoseAction ()
	{
		string lostId = SystemData.Instance.DigimonUseCountDown ();
		if (SystemData.Instance.m_bDebugFlag) {
			debugLostLabel.GetComponent<UILabel> ().text = "CountDown: " + SystemData.Instance.p_CountDownDigimonId;
		}
		if (lostId.Length > 0) {
			LostDGNoneLose.SetActive (false);
			lostDGList.Add (lostId);
			SystemData.Instance.RemoveDigimon (lostId);
			for (int i=0; i<lostDGList.Count; i++) {
				DigimonData digimon = DataBase.GetDigimonData (lostDGList [i]);
				GameObject dg = (GameObject)Instantiate (DGiconPrefab);
				CustomTransform.setTranslateObject (LostDGViewLose, dg);
				CustomTransform.addPositionX (dg, dg.transform.localScale.x * i, true);
				GameManager.Instance.ChangeSubIconSprite (dg, digimon.mId, digimon.mContribution);
				
				yield return new WaitForSeconds (skipTimeScale * 0.2f);
			}
		}

		GameData.Save ();

		loseBackButton.SetActive (true);
		loseRetryButton.SetActive (true);
	}

	/// <summary>
	/// Scales the EXP bar.
	/// </summary>
	/// <param name="nowExp">Now EXP.</param>
	/// <param name="needEXP">Need EXP.</param>
	private void ScaleExpBar (int nowExp, int needEXP)
	{
		float per = (float)nowExp / (float)needEXP;
		
		if (per < 0) {
			per = 0;
		} else if (per >= 1) {
			per = 1;
		}

		EXPBar.transform.localScale = new Vector3 (EXPBarScaleX * per, EXPBar.transform.localScale.y, EXPBar.transform.localScale.z);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{

	}

	/// <summary>
	/// Raises the retry button event.
	/// </summary>
	public void OnRetryButton ()
	{
		if (!isClick) {
			isClick = true;
			SoundManager.Instance.PlaySE (SoundData.SE_ENTER);
			StartCoroutine (Retry ());
		}
	}

	/// <summary>
	/// Retry this instance.
	/// </summary>
	/// <returns>The retry.</returns>
	private IEnumerator Retry ()
	{
		yield return new WaitForSeconds (0.5f);
		GameManager.Instance.FadeInBlack ();
		yield return new WaitForSeconds (0.5f);
		
		SceneManager.Instance.GoToScene ("battle", "index", SystemData.Instance.p_MissionID);
	}

	/// <summary>
	/// Raises the back button event.
	/// </summary>
	public void OnBackButton ()
	{
		if (!isClick) {
			isClick = true;
			SoundManager.Instance.PlaySE (SoundData.SE_ENTER);
			StartCoroutine (BackMission ());
		}
	}

	/// <summary>
	/// Backs the mission.
	/// </summary>
	/// <returns>The mission.</returns>
	private IEnumerator BackMission ()
	{
		yield return new WaitForSeconds (0.5f);
		GameManager.Instance.FadeInBlack ();
		yield return new WaitForSeconds (0.5f);
		if (isWin) {
			SystemData.Instance.RemoveBackIndex (1);
			SystemData.Instance.p_BackFlg = true;
			SceneManager.Instance.GoToScene ("mission", "index", "");
		} else {
			SceneManager.Instance.GoToScene ("mission", "start", SystemData.Instance.p_MissionID);
		}
	}
	
	//////////except\\\\\\\\\\

	/// <summary>
	/// Raises the skip win event.
	/// </summary>
	private void SkipWin ()
	{
		if (state == STATE_WIN.VIEW) {
			skipTimeScale = 0;
		}
	}
}
