/*
 * Runs the startup logo sequence. Awake instantiates the logo prefabs under this object at zero
 * alpha, and Update steps a state machine that fades a logo in, waits, then starts the scene
 * change through GotoMain. Fading works by adding DeltaColor to CurrentScreenOverlayColor once per
 * frame and copying only its alpha onto the logo sprite, so every phase change resets Current,
 * Target and DeltaColor together. m_Count is the wait timer, and the logo button messages can cut
 * it short. GoMain picks the tutorial or main scene after a 1.5 second white fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//起動画面のクラス
public class InitViewController : MonoBehaviour {
	public enum eLOGO_STATE
	{
		eLOGO_STATE_1_FADE_IN = 0,
		eLOGO_STATE_1_WAIT,
		eLOGO_STATE_1_FADE_OUT,
		
		eLOGO_STATE_2_FADE_IN,
		eLOGO_STATE_2_WAIT,
		eLOGO_STATE_2_FADE_OUT,

		eLOGO_STATE_FINISH
	};
 
	/// <summary>
	/// Seconds a logo stays fully visible before the sequence moves on.
	/// </summary>
	private const float LOGO_WAIT_TIME = 4f;
	
	public CommonController Common;

	public GameObject[] p_Logos;
 
	public GameObject[] m_Logos;

	public eLOGO_STATE m_state;

	private float m_Count;
	
	private Color DeltaColor = Color.clear;
	private Color CurrentScreenOverlayColor = Color.clear;
	private Color TargetScreenOverlayColor = Color.clear;

	//初期化時 ロゴを表示
	void Awake()
	{
		m_Logos = new GameObject[p_Logos.Length];
		
		for ( int i = 0; i< p_Logos.Length; i++ )
		{
		    m_Logos[i] = Instantiate( p_Logos[i] ) as GameObject;
		    m_Logos[i].name = p_Logos[i].name;
		    
			// Position and scale are read before reparenting and reapplied as local values, so the
			// prefab's own values become offsets from this object.
			float tmpPosXm = m_Logos[i].transform.position.x;
			float tmpPosYm = m_Logos[i].transform.position.y;
			float tmpPosZm = m_Logos[i].transform.position.z;
			
			float tmpScaleXm = m_Logos[i].transform.localScale.x;
			float tmpScaleYm = m_Logos[i].transform.localScale.y;
			float tmpScaleZm = m_Logos[i].transform.localScale.z;
			
			m_Logos[i].transform.parent = gameObject.transform;
			m_Logos[i].transform.localPosition = new Vector3(tmpPosXm, tmpPosYm, tmpPosZm);
			m_Logos[i].transform.localScale =  new Vector3(tmpScaleXm, tmpScaleYm, tmpScaleZm);
		}
		
			// Both logos start invisible; this needs at least two entries in p_Logos.
			m_Logos[0].GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
			m_Logos[1].GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
	}

	void Start()
	{
		TargetScreenOverlayColor = Color.white;
		CurrentScreenOverlayColor = Color.clear;
		// (1,1,1,1)/20 gives an alpha step of 0.05 per frame, so a fade from 0 to 1 takes about 20
		// Update calls.
		DeltaColor = (TargetScreenOverlayColor - CurrentScreenOverlayColor) / 20;
		
	}
	
	/// <summary>
	/// Advances the fade by one step, clamps alpha to 0..1, writes it to the chosen logo, and
	/// returns the clamped alpha so Update can detect the end of a fade.
	/// </summary>
	private float FadeLogo( int _logoIndex)//_logoIndexに0か1か渡す
	{

			CurrentScreenOverlayColor += DeltaColor;

	
			if ( CurrentScreenOverlayColor.a >= 1f)
			{
		
				CurrentScreenOverlayColor.a = 1f;
			}
			else if (CurrentScreenOverlayColor.a <= 0f)
			{
			
				CurrentScreenOverlayColor.a = 0f;
			}

	 	
		switch(_logoIndex)		{

			case 0:
				m_Logos[0].GetComponent<UISprite>().color = new Color(1f,1f,1f,CurrentScreenOverlayColor.a);
				// Logo 0's TweenAlpha is also set to call GotoMain on this object when it
				// finishes.
				m_Logos[0].GetComponent<TweenAlpha>().eventReceiver = gameObject;
				m_Logos[0].GetComponent<TweenAlpha>().callWhenFinished = "GotoMain";
				break;
				
			case 1:
				m_Logos[1].GetComponent<UISprite>().color = new Color(1f,1f,1f,CurrentScreenOverlayColor.a);
				break;
				
		 }
		
		
		return CurrentScreenOverlayColor.a;
		
	}

	void Update()
	{
		switch (m_state)
		{
			case eLOGO_STATE.eLOGO_STATE_1_FADE_IN:
				if (FadeLogo(0) >= 1f)
				{
					m_state = eLOGO_STATE.eLOGO_STATE_1_WAIT;
				}
				break;
				
			case eLOGO_STATE.eLOGO_STATE_1_WAIT:

					// Adds real frame time each frame. Once the total passes 4 seconds, it sets up
					// a white-to-clear fade, starts the scene change and finishes the sequence.
					m_Count += Time.deltaTime;
				
					if (m_Count > LOGO_WAIT_TIME)
					{
						
						TargetScreenOverlayColor = Color.clear;
						CurrentScreenOverlayColor = Color.white;
						DeltaColor = (TargetScreenOverlayColor - CurrentScreenOverlayColor) / 20;
						
						GotoMain();
						m_state = eLOGO_STATE.eLOGO_STATE_FINISH;
					}

				break;

			case eLOGO_STATE.eLOGO_STATE_1_FADE_OUT:
				// Ends when alpha clamps to 0, then sets up a fresh fade-in for the second logo
				// and clears the timer.
				if (FadeLogo(0) <= 0)
				{
					TargetScreenOverlayColor = Color.white;
					CurrentScreenOverlayColor = Color.clear;
					DeltaColor = (TargetScreenOverlayColor - CurrentScreenOverlayColor) / 20;
					
					m_Count = 0;
					m_state = eLOGO_STATE.eLOGO_STATE_2_FADE_IN;
				}
				break;

			case eLOGO_STATE.eLOGO_STATE_2_FADE_IN:

				break;

			case eLOGO_STATE.eLOGO_STATE_2_WAIT:
					m_Count += Time.deltaTime;
				
					if (m_Count > LOGO_WAIT_TIME)
					{
						TargetScreenOverlayColor = Color.clear;
						CurrentScreenOverlayColor = Color.black;
						// Black to clear changes only alpha, so the step is -0.05 per frame.
						DeltaColor = (TargetScreenOverlayColor - CurrentScreenOverlayColor) / 20;
						
						m_state = eLOGO_STATE.eLOGO_STATE_2_FADE_OUT;
					}
				break;

			case eLOGO_STATE.eLOGO_STATE_2_FADE_OUT:
				if (FadeLogo(1) <= 0)
				{
					// Once the second logo has faded out, the camera background is set to black
					// and the sprite is disabled before the scene change.
					Camera.main.backgroundColor = Color.black;
					TargetScreenOverlayColor = Color.black;
					CurrentScreenOverlayColor = Color.clear;
					DeltaColor = (TargetScreenOverlayColor - CurrentScreenOverlayColor) / 20;
					m_Count = 0;

					m_Logos[1].GetComponent<UISprite>().enabled = false;

					m_state = eLOGO_STATE.eLOGO_STATE_FINISH;
					GotoMain();
				}
				break;
		}
	}
	
	//一つ目のロゴの待機時間を終わらせる
	private void Logo1ButtonMsg()
	{
		// Setting the timer to the limit means the next frame's added deltaTime pushes it past
		// LOGO_WAIT_TIME, which ends the wait early.
		m_Count = LOGO_WAIT_TIME;
	}

	//二つ目のロゴの待機時間を終わらせる
	private void Logo2ButtonMsg()
	{
		m_Count = LOGO_WAIT_TIME;
	}

	//一つ目のロゴが消えたときにSceneを送る

	void GotoMain()
	{
		// Runs GoMain as a coroutine so its timed waits do not block Update.
		StartCoroutine( GoMain() );
	}

	private IEnumerator GoMain ()
	{
		GameManager.Instance.FadeInWhite();
		yield return new WaitForSeconds(1.5f);

		// The tutorial flag decides which scene opens first.
		if (SystemData.Instance.p_TutorialFlg)
		{
			//チュートリアルシーンへ移行
			SceneManager.Instance.GoToScene ( "tutorial", "index", "" );
		}
		else
		{
			//メインシーンへ移行
			SceneManager.Instance.GoToScene ("main", "index", "" );
		}
	}
}
