/*
 * On start, takes the FadeScript on the same GameObject and plays its WhiteIn fade.
 */
using UnityEngine;

//Main画面の統括クラス
public class MainSceneManager : MonoBehaviour {

	private FadeScript mFade;
	
	void Start () 
	{
		mFade = gameObject.GetComponent<FadeScript>();
		mFade.WhiteIn();
	}

	void Update () 
	{
	}
	
	void SceneChange ()
	{
	}
	
}
