/*
 * Keeps scene, parts and parameter strings set on the component. SendButtonEvent plays the enter
 * sound and hands those strings to SceneManager.GoToScene.
 */
using UnityEngine;using System;using System.Collections;using System.Collections.Generic;using System.Linq;
public class ButtonDesigner : MonoBehaviour {
	public string ButtonText;
	public string MoveScene;
	public string MoveParts;
	public string MoveParam;	

	private void Awake()
	{
	}

	// Use this for initialization
	private void Start(){
	}

	/// <summary>
	/// An empty string returns empty. Otherwise the first character is uppercased, so "mission"
	/// becomes "Mission".
	/// </summary>
	private string ConvertFirstToUpper(string str){
		if(str.Length == 0){
			return string.Empty;
		}
		
		string _ret = str.Substring(0,1).ToUpper(); 
		_ret += str.Substring(1); 
		
		return _ret;
	}

	private void SendButtonEvent(){
		SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
		Log.d (MoveScene);
		SceneManager.Instance.GoToScene(MoveScene,MoveParts,MoveParam);
	}
}
