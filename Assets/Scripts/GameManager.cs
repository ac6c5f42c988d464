/*
 * Screen-wide helpers kept for the whole run on the init scene's GameManager object: the fades
 * through the FadeScript beside it, the sprites of a creature by its id, the model animations,
 * the app language and the anchor camera of a new panel. FadeOut uncovers whatever colour the
 * last fade-in covered the screen with. A 2D stand-in creature ("2D_" + id) has no animation, so
 * it never stays playing.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	private static readonly string[] COLOR_NAMES = { "Red", "Blue", "Green" };

	private static GameManager instance;

	private FadeScript fade;
	private Color coverColor = Color.clear;

	public static GameManager Instance
	{
		get
		{
			if (instance == null) {
				instance = (GameManager)FindObjectOfType(typeof(GameManager));
				if (instance == null) instance = new GameObject("GameManager").AddComponent<GameManager>();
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
		fade = GetComponent<FadeScript>();
		if (fade == null) fade = gameObject.AddComponent<FadeScript>();
	}

	// フェード
	public void FadeInBlack()
	{
		coverColor = Color.black;
		fade.FadeOut();
	}

	public void FadeInWhite()
	{
		coverColor = Color.white;
		fade.WhiteOut();
	}

	public void FadeOut()
	{
		if (coverColor == Color.white) {
			fade.WhiteIn();
		} else if (coverColor == Color.black) {
			fade.FadeIn();
		}
		coverColor = Color.clear;
	}

	public void InLoaderFadeOut()
	{
		FadeOut();
	}

	// スプライト
	public void ChangeMainIconSprite(GameObject obj, string digimonId, int contribution)
	{
		obj.GetComponentInChildren<UISprite>().spriteName = "Icon_" + digimonId + "_" + COLOR_NAMES[contribution] + "_120";
	}

	public void ChangeSubIconSprite(GameObject obj, string digimonId, int contribution)
	{
		obj.GetComponentInChildren<UISprite>().spriteName = "Icon_" + digimonId + "_76";
	}

	public void ChangeDetailSprite(GameObject obj, string digimonId)
	{
		obj.GetComponentInChildren<UISprite>().spriteName = "Detail_" + digimonId;
	}

	public void ChangeBossIconSprite(GameObject obj, string digimonId)
	{
		obj.GetComponentInChildren<UISprite>().spriteName = "Icon_" + digimonId + "_Boss";
	}

	// アニメーション
	public void PlayAnimations(GameObject obj, string motion)
	{
		if (obj != null && obj.animation != null) obj.animation.CrossFade(motion);
	}

	public bool isPlayingAnimations(GameObject obj, string motion)
	{
		return obj != null && obj.animation != null && obj.animation.IsPlaying(motion);
	}

	public bool CheckEnemy2D(GameObject obj)
	{
		return obj.name.StartsWith("2D_");
	}

	public int getAppLang()
	{
		return Application.systemLanguage == SystemLanguage.Spanish ? Const.LANG_SP : Const.LANG_EN;
	}

	public void SetAnchorCamera(GameObject panel)
	{
		Camera uiCamera = null;
		for (Transform t = panel.transform; uiCamera == null && t != null; t = t.parent) {
			uiCamera = t.camera;
		}
		foreach (UIAnchor anchor in panel.GetComponentsInChildren<UIAnchor>(true)) {
			anchor.uiCamera = uiCamera;
		}
	}
}
