/*
 * Base class for the scene controllers: it finds the 2D or 3D view root, picks that root's main
 * and common panels by name, and offers helpers to create, find and destroy panels. Awake resolves
 * the panels from SceneManager's current dimension, so subclasses can use MainPanel and
 * CommonPanel from init onward. chengeDimension and switchDimension change which root is active
 * and resolve both panels again. Subclasses' Update switches on the statement field each frame.
 */
using UnityEngine;

[System.Serializable]
public class CommonController : MonoBehaviour {

    public GameObject MainPanel;    //共通のメインパネル
    public GameObject CommonPanel;  //共通のパネル

    public string mainPanelName = "ViewPanel";      //メインパネルにしたいゲームオブジェクト
    public string commonPanelName = "LoaderPanel";  //共通パネルにしたいゲームオブジェクト

    /// <summary>
    /// Both roots are looked up once in Awake, and GameObject.Find only finds active objects, so
    /// both roots must be active at that point.
    /// </summary>
    private GameObject View3D;
    private GameObject View2D;

    /// <summary>
    /// ステートの列挙体
    /// </summary>
    public enum STATEMENT
    {
        WAIT,//ウエイト(処理がない状態)
        NORMAL,//フレーム毎の通常処理
        ERROR,//エラー
        LOADING,//JSONの読み込み中
    }


    /// <summary>
    /// ステート変数;現在のステート状態を格納する。
    /// </summary>
    public STATEMENT statement;

    private void Awake()
    {
        LoadScripts();
    }

    private void LoadScripts()
    {
        View3D = GameObject.Find("View3DRoot");
        View2D = GameObject.Find("View2DRoot/Camera/Anchor");

        GameObject view;

        // Any dimension other than 2D or 3D falls back to the 2D root.
        switch(SceneManager.Instance.dimensionType){
            case SceneManager.SCENE_DIMENSION._2D:
            view = View2D;
            break;

            case SceneManager.SCENE_DIMENSION._3D:
            view = View3D;
            break;

            default:
            view = View2D;
            break;
        }

        MainPanel = GetChild(view, mainPanelName);
        CommonPanel = GetChild(view, commonPanelName);
    }
    
    /// <summary>
    /// Toggles the dimension: 2D becomes 3D, and 3D or any other value becomes 2D or 3D as each
    /// case shows, with the panels re-resolved under the newly shown root.
    /// </summary>
    public void chengeDimension()
    {
        GameObject vis;
        GameObject notvis;

        switch(SceneManager.Instance.dimensionType){
            case SceneManager.SCENE_DIMENSION._2D:
            SceneManager.Instance.dimensionType = SceneManager.SCENE_DIMENSION._3D;
            vis = View3D;
            notvis = View2D;
            break;

            case SceneManager.SCENE_DIMENSION._3D:
            SceneManager.Instance.dimensionType = SceneManager.SCENE_DIMENSION._2D;
            vis = View2D;
            notvis = View3D;
            break;

            default:
            SceneManager.Instance.dimensionType = SceneManager.SCENE_DIMENSION._3D;
            vis = View3D;
            notvis = View2D;
            break;
        }

        vis.SetActive(true);
        notvis.SetActive(false);

        MainPanel = GetChild(vis, mainPanelName);
        CommonPanel = GetChild(vis, commonPanelName);
    }

    public void switchDimension(int dimension)
    {
        GameObject vis;
        GameObject notvis;

        // An argument of 3 selects the 3D root and 2 selects the 2D root, and SceneManager is
        // updated to match.
        if(dimension == 3){
            SceneManager.Instance.dimensionType = SceneManager.SCENE_DIMENSION._3D;
            vis = View3D;
            notvis = View2D;
        }else if(dimension == 2){
            SceneManager.Instance.dimensionType = SceneManager.SCENE_DIMENSION._2D;
            vis = View2D;
            notvis = View3D;
        }else{
            SceneManager.Instance.dimensionType = SceneManager.SCENE_DIMENSION._3D;
            vis = View3D;
            notvis = View2D;
        }

        vis.SetActive(true);
        notvis.SetActive(false);

        MainPanel = GetChild(vis, mainPanelName);
        CommonPanel = GetChild(vis, commonPanelName);
    }


    /// <summary>
    /// Returns any existing object with the same name instead of making another one; the name is
    /// matched across the whole active scene, not only under ParentObj.
    /// </summary>
    public GameObject createObject(string name, string path, GameObject ParentObj){
        
        GameObject TargetTemp = GameObject.Find(name);
        if(TargetTemp!=null){
            return TargetTemp;
        }

        //プレハブを元にゲームオブジェクトを生成する
        GameObject PrefabObj = Instantiate(Resources.Load("Prefabs/" + path)) as GameObject;
		
        //Transformを獲得
        Transform t = PrefabObj.transform;
		
        // Local position and scale are saved before parenting and written back after, because
        // assigning a parent keeps the world transform and would change the local values.
        // TransformのPosition情報を取得する。
        float x = t.localPosition.x;
        float y = t.localPosition.y;
        float z = t.localPosition.z;
        float sx = t.localScale.x;
        float sy = t.localScale.y;
        float sz = t.localScale.z;

        //ParentObjの子要素にする
        PrefabObj.transform.parent = ParentObj.transform;
		
        //位置を座標と同じ場所にする
		PrefabObj.transform.localPosition = new Vector3(x,y,z);
	
		PrefabObj.transform.localScale = new Vector3(sx,sy,sz);
        //名前を変更する
        PrefabObj.name = name;

        //表示する
        PrefabObj.SetActive(true);
        return PrefabObj;
    }

    public void clear(string name){
        GameObject TargetTemp = GameObject.Find(name);

        if(TargetTemp!=null){
            // Deactivating first hides the object at once, since Destroy only takes effect at the
            // end of the frame; assets that nothing references are then unloaded.
            TargetTemp.SetActive(false);
            Destroy(TargetTemp);
        }
        
        Resources.UnloadUnusedAssets();
    }

    public void allClear(){
        // Every child of the main panel is gathered and then destroyed; because Destroy is
        // deferred to the end of the frame, createObject in the same frame would still find an old
        // panel by name.
        GameObject Target = MainPanel;
        int cnt = Target.transform.childCount; //子要素の数を取得
        GameObject[] gameObjects = new GameObject[cnt]; //子要素の数の要素を確保
        for (int i = 0; i < cnt; i++)
        {
            gameObjects[i] = Target.transform.GetChild(i).gameObject; //子要素の取得
        }
        foreach (var obj in gameObjects)
        {
            Destroy(obj); //子を削除
        }
        Resources.UnloadUnusedAssets();
    }

    public void SetActiveCommon(bool flg){
       CommonPanel.SetActive(flg);
    }

    public string ConvertFirstToUpper(string str)
    {
        // Uppercases only the first character, so index becomes Index, and an empty string is
        // returned unchanged.
        if(str == string.Empty)
        {
            return string.Empty;
        }

        string s = str.Substring(0, 1).ToUpper();
        s += str.Substring(1);
        return s;
    }

    public string[] getSplitString(string base_string, string parse_string)
    {
        // Splits only on the first character of parse_string, so a,b;c with ,; gives a and b;c.
        return base_string.Split(parse_string[0]);
    }

    public GameObject GetChild(GameObject obj, string child_name)
    {
        // Searches below obj by name or slash path, and a missing child throws when gameObject is
        // read.
        return obj.transform.Find(child_name).gameObject;
    }
}
