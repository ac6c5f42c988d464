using UnityEngine;

public static class Const
{
	public static int MAX_LEVEL     = 8;				// 最大Lv
	public static int MAX_EXP       = 73938;			// 最大Exp
	public static int MAX_HAVE_NUM  = 3;				// デジモンを持てる最大数
	public static int MAX_STAGE     = 12;			// 集める場所の数
	public static int MAX_MISSION   = 68;			// ミッション数
	
	// 機種依存の画面サイズを調整
	public static int SCREEN_WIDTH  = isIpad() ? 768 : Screen.width;
	public static int SCREEN_HEIGHT = isIpad() ? 1024 : Screen.height;
	public static bool IS_RETINA = (isIpad() && Screen.width > 1000) ? true : false;
	public static bool IS_XXHDPI = false;												 
	public static bool IS_GALAXYNOTE2 = false;	// ギャラクシーノートかどうか
	public static float DEVICE_SCALE_WIDTH  = (float)SCREEN_WIDTH / 640;
	public static float DEVICE_SCALE_HEIGHT = (float)SCREEN_HEIGHT / 960;
	public static float REAL_SCALE_WIDTH    = (float)SCREEN_WIDTH / (float)Screen.width;
	public static float REAL_SCALE_HEIGHT   = (float)SCREEN_HEIGHT / (float)Screen.height;
	public static float SCREEN_DPI = Screen.dpi;					// 機種依存のピクセル密度
	
	// 回復ポイント
	public static float HEAL_POINT          = 0.1f;
	
	// アスペクト比
	public static float ASPECT              = (float)Screen.height / (float)Screen.width;
	
	// 言語
	public static int LANG_EN               = 0;
	public static int LANG_SP               = 1;

	public static bool isIpad()
	{
		return false;
	}

	public static void setAndroidScale() {
		Log.d("aspect " + ASPECT);
		// for : X3 iS12 s003
		if( ASPECT == (480f/320f) ) {
			SCREEN_WIDTH  = 640;
			SCREEN_HEIGHT = (int)(640 * ASPECT);
	    }
		// for : Nexus S
		else if( ASPECT < 1.65f ) {
			SCREEN_WIDTH  = 640;
			SCREEN_HEIGHT = (int)(640 * ASPECT);
		}
		// for : Galaxy S Defy LYB22 Aria a01 SE u8800 so-04b wxm-01 200so WX200 Prime8970
		else if( ASPECT < 1.7f ) {
			SCREEN_WIDTH  = 640;
			SCREEN_HEIGHT = (int)(640 * ASPECT);
		}
		// for : LGL21 f-06d >= 1.7f
		else if( ASPECT >= 1.7f ) {
			SCREEN_WIDTH  = 640;
			SCREEN_HEIGHT = 1136;
			// for : Nexus 5
			if(Screen.dpi > 400) {
				IS_XXHDPI = true;
			}
			// for : Galaxy Note 2
			if(Screen.width == 720 && Screen.dpi < 280.0f) {
				IS_GALAXYNOTE2 = true;
			}
		}

		// for : Galaxy Note 2
		if (IS_GALAXYNOTE2)
			SCREEN_DPI = 235.2749f;
		else
			SCREEN_DPI = 284.4f;
		
		// 画面サイズを整える
		DEVICE_SCALE_WIDTH  = (float)SCREEN_WIDTH / 640;
		DEVICE_SCALE_HEIGHT = (float)SCREEN_HEIGHT / 960;
    }
}
