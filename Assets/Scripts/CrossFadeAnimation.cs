using System.Collections;


using UnityEngine;
public class CrossFadeAnimation : MonoBehaviour
{
	TweenColor tweenColor;

	// Use this for initialization
	private void Start ()
	{
		tweenColor = this.GetComponent<TweenColor> ();
	}

	// Update is called once per frame
	private void Update ()
	{

	}
	
	//////////アニメーション\\\\\\\\\\///

	/// <summary>
	/// Fills the black animation.
	/// </summary>
	private void FillBlackAnimation ()
	{
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = new Vector3 (Const.SCREEN_WIDTH + 10, Const.SCREEN_HEIGHT + 10, 1);
		TweenColor.Begin (this.gameObject, 0.3f, Color.black);
	}

	/// <summary>
	/// Fills the white animation.
	/// </summary>
	private void FillWhiteAnimation ()
	{
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = new Vector3 (Const.SCREEN_WIDTH + 10, Const.SCREEN_HEIGHT + 10, 1);
		TweenColor.Begin (this.gameObject, 0.3f, Color.white);
	}

	/// <summary>
	/// Fills the alpha animation.
	/// </summary>
	private void FillAlphaAnimation ()
	{
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = new Vector3 (Const.SCREEN_WIDTH + 10, Const.SCREEN_HEIGHT + 10, 1);
		TweenColor.Begin (this.gameObject, 0.5f, Color.clear);
	}

	/// <summary>
	/// Fills the black zoom animation.
	/// </summary>
	private void FillBlackZoomAnimation ()
	{
		this.GetComponent<UISprite> ().color = Color.black;
		Hashtable hashtable = new Hashtable ();
		
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = new Vector3 (0, 0, 1);
		
		hashtable.Add ("x", Const.SCREEN_WIDTH);
		hashtable.Add ("y", Const.SCREEN_HEIGHT);
		hashtable.Add ("easetype", iTween.EaseType.spring);
		hashtable.Add ("time", 0.3f);
		iTween.ScaleTo (this.gameObject, hashtable);
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	private void Reset ()
	{
		this.GetComponent<UISprite> ().color = Color.clear;
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = new Vector3 (0, 0, 1);
	}
}
