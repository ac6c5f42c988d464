/*
 * Moves between scenes. GoToScene remembers the scene, parts and param it leaves as the previous
 * ones and loads the new scene; once it is loaded, the scene's controller gets init, so that its
 * next Update calls the method named by the parts, with the param when there is one. It sits on
 * the init scene's SceneManager object and is kept across loads; a copy in a reloaded init scene
 * removes itself.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	public enum SCENE_DIMENSION { _2D, _3D }

	public SCENE_DIMENSION dimensionType = SCENE_DIMENSION._2D;

	private static SceneManager instance;

	private string nowScene = "";
	private string nowParts = "index";
	private string nowParam = "";
	private string prevScene = "";
	private string prevParts = "";
	private string prevParam = "";

	public static SceneManager Instance
	{
		get
		{
			if (instance == null) {
				instance = (SceneManager)FindObjectOfType(typeof(SceneManager));
				if (instance == null) instance = new GameObject("SceneManager").AddComponent<SceneManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		nowScene = Application.loadedLevelName;
	}

	public void GoToScene(string scene, string parts, string param = "")
	{
		prevScene = nowScene;
		prevParts = nowParts;
		prevParam = nowParam;
		nowScene = scene;
		nowParts = parts;
		nowParam = param;
		Application.LoadLevel(scene);
	}

	void OnLevelWasLoaded(int level)
	{
		if (instance != this) return;
		CommonController controller = (CommonController)FindObjectOfType(typeof(CommonController));
		if (controller != null) controller.SendMessage("init");
	}

	public string getNowParts() { return nowParts; }
	public string getNowParam() { return nowParam; }
	public string getPrevScene() { return prevScene; }
	public string getPrevParts() { return prevParts; }
	public string getPrevParam() { return prevParam; }
}
