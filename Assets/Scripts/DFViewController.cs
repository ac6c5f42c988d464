/*
 * Runs a fusion or special-attack sequence for one id. Init builds a scrollable list of fusion
 * candidates, or a single special-attack button when there are none, and creates hidden effect
 * objects. A button press reaches GoDF, which queues cut-in objects and starts the ShowDFEffect
 * coroutine. That coroutine slides the material cut-ins in one by one and, for a fusion only,
 * waits for a left and a right swipe, detected by OnCrossGesture and OffCrossGesture. It then
 * shows the result cut-in. Other code can poll isDF and isCancel: isDF drops to false when the
 * sequence ends or Cancel runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DFViewController : MonoBehaviour {
	/// <summary>
	/// Set true by Init and cleared only at the end of ShowDFEffect or by Cancel.
	/// </summary>
	public bool isDF;
	/// <summary>
	/// Set by Init when no fusion candidates exist; it selects the special-attack branch in both
	/// GoDF and ShowDFEffect.
	/// </summary>
	public bool isSP;
	/// <summary>
	/// Becomes true only after both the left and the right swipe flags are set; ShowDFEffect polls
	/// it every frame before finishing a fusion.
	/// </summary>
	public bool isGesture;
	public bool isLeftGesture;
	public bool isRightGesture;
	public bool isCancel;

	/// <summary>
	/// Pointer position recorded by OnCrossGesture and compared against the release position in
	/// OffCrossGesture.
	/// </summary>
	float tapX;
	float tapY;

	public List<DigiFusionData> mCanDFList = new List<DigiFusionData> ();
	/// <summary>
	/// Cut-in objects in play order; ShowDFEffect treats the last entry as the result and every
	/// earlier one as a material.
	/// </summary>
	public List<GameObject> mDFDigimonList = new List<GameObject>();

	public GameObject mFadeObj;
	public GameObject mDFCrossImg;
	public GameObject mDFLeftImg;
	public GameObject mDFRightImg;
	public GameObject mUIObj;
	public GameObject mCutInsObj;
	public GameObject mCutInsPrefab;
	public GameObject mDFDragPanelPrefab;
	public GameObject mDFDragPanel;
	public GameObject mDFGrid;
	public GameObject mDFButtonsPrefab;
	public GameObject mDFEffectPrefab;
	public GameObject mDFEffect;
	public GameObject mDFBeforeEffectPrefab;
	public GameObject mDFBeforeEffect;
	public GameObject mDFNabiObj;
	public GameObject mDFBG;
	public GameObject mDFCrossFadeObj;
	/// <summary>
	/// Optional extra effect instantiated from a resource named after the chosen id plus "_X";
	/// stays null when no such resource exists.
	/// </summary>
	GameObject DFXObject;

	string finalDigimonId;

	DigiFusionData dfData;
	SpecialData spData;

	public GameObject BackButton;
	public GameObject iconPrefab;

	public void Init(string digimonId){
		isDF = true;
		isSP = false;
		isCancel = false;
		mDFBG.GetComponent<DFBGAnimation> ().init ();
		mDFBG.SetActive (false);
		mUIObj.SetActive (true);
		mUIObj.transform.FindChild ("BG").GetComponent<UISprite> ().spriteName = "Popup_DF";

		//デジクロス候補リスト初期化
		Destroy (mDFDragPanel);
		Destroy (mDFEffect);
		Destroy (mDFBeforeEffect);
		foreach (GameObject cutIn in mDFDigimonList) {
			Destroy (cutIn);
		}
		mDFDigimonList.Clear();

		//デジフュージョンリスト初期化
		mDFDragPanel = Instantiate (mDFDragPanelPrefab)as GameObject;
		CustomTransform.setTranslateObject (mUIObj, mDFDragPanel);
		// The panel's first child is the grid; any children already in it are removed so it holds
		// only the buttons added below.
		mDFGrid = mDFDragPanel.transform.GetChild (0).gameObject;
		foreach (Transform obj in mDFGrid.transform) {
			Destroy (obj.gameObject);
		}
		mCanDFList = SystemData.Instance.SearchDigiFusionList (digimonId);

		//デジフュージョンリスト追加
		if(mCanDFList.Count > 0){
			foreach (DigiFusionData data in mCanDFList) {

				//デジフュージョン選択ボタン追加
				GameObject obj = Instantiate (mDFButtonsPrefab) as GameObject;
				CustomTransform.setTranslateObject (mDFGrid, obj);
				DigimonData digi = DataBase.GetDigimonData (data.mId);
				obj.name = data.mId;
				// Literal backslash-n pairs become real line breaks for the label; this writes
				// back into the object returned by DataBase.
				digi.mDigimonName = digi.mDigimonName.Replace ("\\n", "\n");
				obj.GetComponentInChildren<UILabel> ().text = digi.mDigimonName;
				obj.transform.FindChild ("AtkLabel").GetComponent<UILabel> ().text = data.atk.ToString ();

				//デジフュージョン素材追加
				GameObject DigimonMat = obj.transform.FindChild ("DFmat").gameObject;
				// The first icon is the base id itself; each material icon is shifted right by
				// (i+1) times the icon's x scale, so with a scale of 100 the second material sits
				// at +200.
				GameObject DigimonObj = Instantiate (iconPrefab) as GameObject;
				CustomTransform.setTranslateObject (DigimonMat, DigimonObj);
				DigimonData DigimonDataObj = DataBase.GetDigimonData (digimonId);
				GameManager.Instance.ChangeSubIconSprite (DigimonObj, DigimonDataObj.mId, DigimonDataObj.mContribution);
				for (int i = 0; i < data.mMaterialList.Count; i++) {
					GameObject MatObj = Instantiate (iconPrefab) as GameObject;
					CustomTransform.setTranslateObject (DigimonMat, MatObj);
					CustomTransform.addPositionX (MatObj, (i+1)*MatObj.transform.localScale.x, true);
					DigimonData MatObjData = DataBase.GetDigimonData (data.mMaterialList [i]);
					GameManager.Instance.ChangeSubIconSprite (MatObj, MatObjData.mId, MatObjData.mContribution);
				}

				//ゴースト追加
				if (SystemData.Instance.isDigiFuseForDeck (data)) {
					obj.GetComponent<UIButtonMessage> ().target = this.gameObject;
				} else {
					obj.GetComponent<UIButtonMessage> ().target = null;
					obj.GetComponent<UIButtonMessage> ().functionName = string.Empty;
					foreach (UISprite sprite in obj.GetComponentsInChildren<UISprite> ()) {
						sprite.color = Color.gray;
					}
					foreach (UILabel label in obj.GetComponentsInChildren<UILabel> ()) {
						label.effectColor = Color.black;
						label.color = Color.gray;
					}
				}
			}
			// The list popup is 800 tall, while the special-attack popup below is 500 tall.
			CustomTransform.setScale (mUIObj.transform.FindChild ("BG").gameObject, mUIObj.transform.FindChild ("BG").localScale.x, 800, mUIObj.transform.FindChild ("BG").localScale.z);
		} else {
			isSP = true;
			mUIObj.transform.FindChild ("BG").GetComponent<UISprite> ().spriteName = "Popup_SpecialAttack";
			CustomTransform.setScale (mUIObj.transform.FindChild ("BG").gameObject, mUIObj.transform.FindChild ("BG").localScale.x, 500, mUIObj.transform.FindChild ("BG").localScale.z);
			// Dragging is switched off because only one button is shown.
			mDFDragPanel.GetComponent<UIDraggablePanel> ().enabled = false;
			GameObject obj = Instantiate (mDFButtonsPrefab) as GameObject;
			CustomTransform.setTranslateObject (mDFGrid, obj);
			spData = DataBase.GetSpecialData (digimonId);
			obj.transform.FindChild ("AtkLabel").GetComponent<UILabel> ().text = spData.atk.ToString ();
			obj.name = spData.digimonId;
			obj.GetComponentInChildren<UILabel> ().text = spData.spName;
			obj.GetComponent<UIButtonMessage> ().target = this.gameObject;
		}

		//バックボタン
		BackButton.GetComponent<UIButtonMessage> ().target = this.gameObject;
		BackButton.GetComponent<UIButtonMessage> ().functionName = "Cancel";

		// Lays out the grid after all buttons have been added.
		mDFGrid.GetComponent<UIGrid> ().Reposition ();

		//演出表示オブジェクト生成
		mDFEffect = Instantiate (mDFEffectPrefab) as GameObject;
		// Both effect objects are parented to this object's parent and stay hidden until
		// ShowDFEffect turns them on.
		CustomTransform.setTranslateObject (this.gameObject.transform.parent.gameObject, mDFEffect);
		mDFEffect.SetActive (false);
		mDFBeforeEffect = Instantiate (mDFBeforeEffectPrefab) as GameObject;
		CustomTransform.setTranslateObject (this.gameObject.transform.parent.gameObject, mDFBeforeEffect);
		mDFBeforeEffect.SetActive (false);
		mDFNabiObj.SetActive (false);
		mDFCrossFadeObj.SendMessage ("Reset");

	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Resets the three gesture flags, hides the selection UI and adds the chosen id to the
	/// player's deck. It then loads the optional "_X" effect and branches to the fusion or special
	/// sequence.
	/// </summary>
	public void GoDF(GameObject obj){


		Log.d ("Digi Fusion!!");
		isGesture = false;
		isLeftGesture = false;
		isRightGesture = false;
		mUIObj.SetActive (false);

		SoundManager.Instance.PlaySE (SoundData.SE_ENTER);

		SystemData.Instance.p_GetData.AddHaveDeck (obj.name);

		DFXObject = Resources.Load ("Prefabs/Battle/DFX/" + obj.name + "_X") as GameObject;

		if (DFXObject != null) {
			DFXObject = Instantiate (DFXObject) as GameObject;
			CustomTransform.setTranslateObject (mCutInsObj, DFXObject);
			// This one id gets a lower offset of -228 instead of -100.
			if(obj.name == "DF-073"){
				DFXObject.transform.localPosition = new Vector3(0,-228,-1);
			}else{
				DFXObject.transform.localPosition = new Vector3(0,-100,-1);
			}
			DFXObject.SetActive(false);
		}

		Log.d (DFXObject);

		// Kept so ShowDFEffect can look up the result's voice once the sequence reaches the end.
		finalDigimonId = obj.name;

		if(!isSP){
			dfData = DataBase.GetDigiFusionData (obj.name);
			StartDFCross ();
		}else{
			StartDFSpecial ();
		}
	}

	/// <summary>
	/// Clears both swipe fills, shows the guide and the cross image, and restarts its alpha tweens;
	/// the zero-length wait only makes this a coroutine.
	/// </summary>
	IEnumerator ShowDFCross(){
		ResetFillAmount (mDFLeftImg);
		ResetFillAmount (mDFRightImg);
		mDFNabiObj.SetActive (true);
		mDFCrossImg.SetActive (true);
		mDFCrossImg.transform.localPosition = Vector3.zero;
		foreach(TweenAlpha tween in mDFCrossImg.GetComponentsInChildren<TweenAlpha>()){
			tween.Reset();
			tween.Play(true);
		}
		SoundManager.Instance.PlaySE (SoundData.SE_DFCROSS);
		yield return new WaitForSeconds(0.0f);
	}

	public void OnCrossGesture(){
		tapX = Input.mousePosition.x;
		tapY = Input.mousePosition.y;
	}

	/// <summary>
	/// distanceX is start minus end, so a positive value means the pointer moved left. Both sides
	/// also need distanceY &gt; 0, meaning it moved down. For example, a press at (500,400)
	/// released at (400,350) gives 100 and 50, which counts as a left swipe. Each side triggers at
	/// most once per sequence.
	/// </summary>
	public void OffCrossGesture(){
		float distanceX = tapX - Input.mousePosition.x;
		float distanceY = tapY - Input.mousePosition.y;
		Log.d ("distanse " + distanceX);
		if (!isLeftGesture && distanceX > 80 && distanceY > 0) {
			isLeftGesture = true;
			StartCoroutine (ShowDFGesture (mDFLeftImg));
		} else if (!isRightGesture && distanceX < -80 && distanceY > 0) {
			isRightGesture = true;
			StartCoroutine (ShowDFGesture (mDFRightImg));
		}
	}

	void ResetFillAmount(GameObject obj){
		obj.GetComponent<UISprite> ().fillAmount = 0;
	}

	/// <summary>
	/// Raises the sprite fill by 0.1 per step with a 0.01 s wait between steps, then shakes the
	/// cross image. Whichever fill completes while both flags are set sets isGesture.
	/// </summary>
	IEnumerator ShowDFGesture(GameObject obj){
		Log.d ("obj.GetComponent<UISprite>().fillAmount " + obj.GetComponent<UISprite>().fillAmount);
		SoundManager.Instance.PlaySE (SoundData.SE_E_DAMAGE);
		while(obj.GetComponent<UISprite>().fillAmount < 1){
			obj.GetComponent<UISprite>().fillAmount += 0.1f;
			yield return new WaitForSeconds(0.01f);
		}
		mDFCrossImg.transform.localPosition = Vector3.zero;
		iTweenEvent.GetEvent(mDFCrossImg,"Shake").Play();
		if (isLeftGesture && isRightGesture) {
			isGesture = true;
		}
	}

	/// <summary>
	/// Creates one cut-in for the special attack and publishes its attack value through SystemData
	/// before the effect starts.
	/// </summary>
	public void StartDFSpecial(){
		GameObject cutIn = Instantiate (mCutInsPrefab)as GameObject;
		GameManager.Instance.ChangeDetailSprite (cutIn, spData.digimonId);
		CustomTransform.setTranslateObject (mCutInsObj, cutIn);
		mDFDigimonList.Add (cutIn);

		SystemData.Instance.p_DfAtk = spData.atk;
		StartCoroutine (ShowDFEffect ());
	}

	/// <summary>
	/// Material cut-ins are added first and the result last; ShowDFEffect relies on this order.
	/// </summary>
	public void StartDFCross(){
		GameObject cutIn;
		foreach (string matId in dfData.mMaterialList) {
			cutIn = Instantiate (mCutInsPrefab)as GameObject;
			GameManager.Instance.ChangeDetailSprite (cutIn, matId);
			CustomTransform.setTranslateObject (mCutInsObj, cutIn);
			mDFDigimonList.Add (cutIn);
		}
		cutIn = Instantiate (mCutInsPrefab)as GameObject;
		GameManager.Instance.ChangeDetailSprite (cutIn, dfData.mId);
		CustomTransform.setTranslateObject (mCutInsObj, cutIn);
		mDFDigimonList.Add (cutIn);

		// Publishes the fusion's attack value for use outside this class.
		SystemData.Instance.p_DfAtk = dfData.atk;
		StartCoroutine (ShowDFEffect ());
	}

	/// <summary>
	/// Fades to black, then shows the background: animated for a fusion, plain black for a special
	/// attack. After that it plays the cut-ins in list order.
	/// </summary>
	IEnumerator ShowDFEffect(){
		mDFCrossFadeObj.SendMessage ("FillBlackAnimation");
		yield return new WaitForSeconds(0.5f);
		if (!isSP) {
			mDFBG.SetActive (true);
			StartCoroutine (mDFBG.GetComponent<DFBGAnimation> ().ChangeTexture ());
			SoundManager.Instance.PlaySE (SoundData.SE_DEFEAT);
		} else {
			mDFBG.SetActive (true); 
			mDFBG.GetComponent<DFBGAnimation> ().SetBGBlack ();
		}
		yield return new WaitForSeconds(1f);

		for (int i = 0; i < mDFDigimonList.Count ; i++) {
			// Every entry except the last slides in over 0.1 s: even indexes start one screen
			// width to the left, odd indexes one screen width to the right.
			if (i != mDFDigimonList.Count - 1) {
				mDFDigimonList[i].SetActive (true);
				// The tween is added at runtime with its target set to the current position, then
				// removed after 0.55 s so the next run can add a fresh one.
				mDFDigimonList[i].AddComponent<TweenPosition> ();
				TweenPosition tween = mDFDigimonList[i].GetComponent<TweenPosition> ();
				tween.duration = 0.1f;
				tween.to = mDFDigimonList[i].transform.localPosition;
				if (i % 2 == 0) {
					tween.from = new Vector3 (tween.to.x - Const.SCREEN_WIDTH, tween.to.y, tween.to.z);
				} else {
					tween.from = new Vector3 (tween.to.x + Const.SCREEN_WIDTH, tween.to.y, tween.to.z);
				}
				SoundManager.Instance.PlaySE (SoundData.SE_DFCUTIN);
				yield return new WaitForSeconds (0.55f);
				Destroy (tween);
			} else {
				if (!isSP) {
					mDFBeforeEffect.SetActive (true);
					yield return new WaitForSeconds (0.1f);
					StartCoroutine (ShowDFCross ());
					// For a fusion, waits frame by frame until both swipes have set isGesture.
					while (!isGesture) {
						yield return null;
					}
					mDFNabiObj.SetActive (false);
					SoundManager.Instance.PlayVoice (SoundData.VOICE_DIGIFUSION);
					yield return new WaitForSeconds (1.5f);
				}
				mDFCrossImg.SetActive (false);
				mDFBeforeEffect.SetActive (false);
				mDFBG.GetComponent<DFBGAnimation> ().SetBGBlack ();
				mDFEffect.SetActive (true);
				SoundManager.Instance.PlaySE (SoundData.SE_DFKIME);
				yield return new WaitForSeconds (1.5f);
				// The result cut-in bounces to 1.5 times its x and y scale over 0.2 s; its
				// original scale is restored before it is hidden.
				mDFDigimonList[i].SetActive (true);
				mDFDigimonList [i].AddComponent<TweenScale> ();
				TweenScale tween = mDFDigimonList [i].GetComponent<TweenScale> ();
				tween.duration = 0.2f;
				tween.method = UITweener.Method.BounceOut;
				Vector3 scale = mDFDigimonList [i].transform.localScale;
				tween.from = scale;
				tween.to = new Vector3(tween.from.x * 1.5f, tween.from.y * 1.5f, tween.from.z);
				SoundManager.Instance.PlaySE (SoundData.SE_SUCCESS);
				yield return new WaitForSeconds (0.5f);
				// A voice plays only when the dictionary has an entry for the result id.
				if (SoundData.VOICE_DICTIONARY.ContainsKey (finalDigimonId)) {
					SoundManager.Instance.PlayVoice (SoundData.VOICE_DICTIONARY [finalDigimonId]);
				}
				if (DFXObject != null) {
					DFXObject.SetActive (true);
					// Whether or not the extra effect exists, the result stays on screen for 2
					// more seconds.
					yield return new WaitForSeconds (2);
					Destroy (DFXObject);
				} else {
					yield return new WaitForSeconds(2);
				}
				mDFDigimonList [i].transform.localScale = scale;
				Destroy (tween);
			}
			// Each cut-in is hidden once its turn ends, so only one is visible at a time.
			mDFDigimonList [i].SetActive (false);
		}
		mDFBeforeEffect.SetActive (false);
		mDFEffect.SetActive (false);
		mDFBG.SetActive (false);
		Log.d ("STARTDF");
		// Clearing isDF is the only signal that the sequence has finished.
		isDF = false;
	}

	/// <summary>
	/// Called by name from the back button set up in Init; it ends the mode without running any
	/// sequence.
	/// </summary>
	void Cancel(){
		SoundManager.Instance.PlaySE (SoundData.SE_ENTER);
		Log.d ("CancelDF");
		isDF = false;
		isCancel = true;
	}
}
