using UnityEngine;

/// <summary>
/// Summon.
/// </summary>
public class Summon : MonoBehaviour
{
	
	/// <summary>
	/// The m input code.
	/// </summary>
	public string mInputCode;

	/// <summary>
	/// The m summon flg.
	/// </summary>
	public bool mSummonFlg;

	public GameObject BGSprite;

	/// <summary>
	/// The touch no sprite.
	/// </summary>
	public GameObject TouchNoSprite;

	/// <summary>
	/// The push sprite.
	/// </summary>
	public GameObject PushSprite;

	/// <summary>
	/// The card sprite.
	/// </summary>
	public GameObject CardSprite;

	/// <summary>
	/// The result label.
	/// </summary>
	public GameObject ResultLabel;

	/// <summary>
	/// The back button.
	/// </summary>
	public GameObject BackButton;

	/// <summary>
	/// The is card.
	/// </summary>
	public bool isCard = true;

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init ()
	{

	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update ()
	{
	}
	
	//////////Public\\\\\\\\\\

	/// <summary>
	/// Sets the without card.
	/// </summary>
	public void SetWithoutCard ()
	{
		isCard = false;
		CardSprite.GetComponent<UISprite> ().spriteName = "DF_CARD_425-669_001";
		CardSprite.GetComponent<UISprite> ().color = new Vector4 (1, 1, 1, 0);

		TweenAlpha tweenAlpha = CardSprite.GetComponent<TweenAlpha> ();
		tweenAlpha.Reset ();
		tweenAlpha.from = 0;
		tweenAlpha.to = 1;
		tweenAlpha.style = UITweener.Style.Once;
		tweenAlpha.Play (true);
	}
	
	/// <summary>
	/// Changes the BGC olor.
	/// </summary>
	public void ChangeBGColor ()
	{
		BGSprite.GetComponent<UISprite> ().color = Color.blue;
	}

	/// <summary>
	/// Changes the touch no.
	/// </summary>
	/// <param name="no">No.</param>
	public void ChangeTouchNo (int no)
	{
		TouchNoSprite.GetComponent<UISprite> ().spriteName = "" + no;
	}

	/// <summary>
	/// Sets the card texture position.
	/// </summary>
	/// <param name="y">The y coordinate.</param>
	public void SetCardTexturePos (float y)
	{
		if (Const.IS_RETINA) {
			CustomTransform.addPositionY (CardSprite, y * (1.0f - Const.REAL_SCALE_WIDTH) / 10.0f, true);
		} else if (Const.IS_XXHDPI) {
			CustomTransform.addPositionY (CardSprite, y * (Const.SCREEN_DPI / Screen.dpi) / 10.0f, true);
		} else if (Const.IS_GALAXYNOTE2) {
			Log.d ("IS_GALAXYNOTE2" + y / 11.0f);
			CustomTransform.addPositionY (CardSprite, y / 11.0f, true);
		} else {
			CustomTransform.addPositionY (CardSprite, y / 10.0f, true);
		}
	}

	/// <summary>
	/// Sets the card texture scale.
	/// </summary>
	/// <param name="scale">Scale.</param>
	public void SetCardTextureScale (Vector3 scale)
	{
		CustomTransform.setScale (CardSprite, scale.x, scale.z, 1.0f);
	}

	/// <summary>
	/// Shows the summon U.
	/// </summary>
	public void ShowSummonUI ()
	{
		TouchNoSprite.SetActive (true);
		CardSprite.SetActive (true);
		PushSprite.SetActive (true);
	}

	/// <summary>
	/// Hydes the summon U.
	/// </summary>
	public void HydeSummonUI ()
	{
		TouchNoSprite.SetActive (false);
		CardSprite.SetActive (false);
		PushSprite.SetActive (false);
		ResultLabel.SetActive (false);
	}

	/// <summary>
	/// Shows the result label.
	/// </summary>
	/// <param name="isSuccess">If set to <c>true</c> is success.</param>
	public void ShowResultLabel (bool isSuccess)
	{
		string result;
		if (isSuccess) {
			result = "SUCCESS";
		} else {
			result = "FAILED";
		}
		TouchNoSprite.SetActive (false);
		PushSprite.SetActive (false);
		ResultLabel.SetActive (true);
		ResultLabel.GetComponent<UILabel> ().text = result;
		BackButton.SetActive (false);
		if (isCard) {
			CardSprite.GetComponent<TweenAlpha> ().enabled = false;
			CardSprite.GetComponent<UISprite> ().color = Color.white;
		}
	}

	/// <summary>
	/// Hydes the result label.
	/// </summary>
	public void HydeResultLabel ()
	{
		ResultLabel.SetActive (false);
		BackButton.SetActive (true);
		if (isCard) {
			CardSprite.GetComponent<TweenAlpha> ().enabled = true;
			CardSprite.GetComponent<UISprite> ().color = Color.white;
		}
	}

	/// <summary>
	/// Sets the input code.
	/// </summary>
	/// <param name="str">String.</param>
	public void SetInputCode (string str)
	{
		mInputCode = str;
	}

	public void OnSummonFlg ()
	{
		mSummonFlg = true;
	}


	/// <summary>
	/// When completed tap.
	/// </summary>
	public void OnTapSE ()
	{
		SoundManager.Instance.PlaySE (SoundData.SE_ENTER);
	}

	/// <summary>
	/// When completed success.
	/// </summary>
	public void OnSuccessSE ()
	{
		SoundManager.Instance.PlaySE (SoundData.SE_SUCCESS);
	}

	/// <summary>
	/// When completed failed.
	/// </summary>
	public void OnFailedSE ()
	{
		SoundManager.Instance.PlaySE (SoundData.SE_PENALTY);
	}
}
