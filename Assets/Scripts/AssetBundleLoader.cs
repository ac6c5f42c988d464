/*
 * Loads an asset bundle from url through Unity's download cache and instantiates its main asset.
 * Update starts the load while state is NONE. Load switches state to LOADING so later frames skip
 * it. The coroutine ends in FINISH or ERROR and disposes www in both cases.
 */
using UnityEngine;
using System.Collections;

public class AssetBundleLoader : MonoBehaviour {
	
	public string url;
	private GameObject loadObj;
	
	private enum AB_STATE
	{
		NONE,	// 待機
		LOADING,	// ロード中
		FINISH,	// 終わった
		ERROR,	// 失敗
	}
	
	private AB_STATE state;
	private WWW www;
	
	void Start () {
		Debug.Log (url);
	}
	
	void Update () {
	
		switch(state)
		{
		case AB_STATE.NONE:
			Load("DF-024");
			break;
		case AB_STATE.LOADING:
			break;
		case AB_STATE.FINISH:
			break;
		case AB_STATE.ERROR:
			break;
		}
		
	}
	
	private void Load( string digimonID )
	{
		state = AB_STATE.LOADING;
		www = WWW.LoadFromCacheOrDownload(url, 1);
		
		StartCoroutine(LoadCoroutine());
	}
	
	private IEnumerator LoadCoroutine()
	{
		Debug.Log ("Loading " + url);

		yield return www;
		
		if (www.error != null) {
			state = AB_STATE.ERROR;
			www.Dispose();
			yield break;
		}
		
		Debug.Log ("Loaded " + url);
		
		AssetBundle assetBundle = www.assetBundle;
		GameObject obj = (GameObject)Instantiate(assetBundle.mainAsset);
		
		Debug.Log (obj);
		
		// Unload(false) frees the bundle but keeps the instantiated copy.
		assetBundle.Unload(false);
		www.Dispose();
		state = AB_STATE.FINISH;
	}

}
