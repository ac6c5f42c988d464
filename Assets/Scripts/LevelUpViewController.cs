using UnityEngine;

/// <summary>
/// Level up view controller.
/// </summary>
public class LevelUpViewController : MonoBehaviour
{
	/// <summary>
	/// The win view controller.
	/// </summary>
	public WinViewController winViewController;

	/// <summary>
	/// The rank label.
	/// </summary>
	public GameObject rankLabel;

	/// <summary>
	/// The deck count label.
	/// </summary>
	public GameObject deckCountLabel;

	/// <summary>
	/// The OK button.
	/// </summary>
	public GameObject OKButton;
	
	//////////Public\\\\\\\\\\
	/// <summary>
	/// The cont.
	/// </summary>
	/// <param name="cont">Cont.</param>
	/// <param name="nowLevel">Now level.</param>
	/// <param name="nowDeckCount">Now deck count.</param>
	public void Init(WinViewController cont, int nowLevel, int nowDeckCount)
	{
		winViewController = cont;

		rankLabel.GetComponent<UILabel>().text = "[000000]" + (nowLevel - 1) + " →[-] " + nowLevel;
		deckCountLabel.GetComponent<UILabel>().text = "[000000]" + (nowDeckCount - 1) + " →[-] " + nowDeckCount;

		OKButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		OKButton.GetComponent<UIButtonMessage>().functionName = "OnClickOKButton";
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// Raises the click O K button event.
	/// </summary>
	public void OnClickOKButton()
	{
		Log.d("OnClickOKBurron");

		SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
		
		winViewController.isLevelUpPanel = false;

		GameObject.Destroy(this.transform.parent.gameObject);
	}
}
