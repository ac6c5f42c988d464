/*
 * Runs a scripted, tap-driven tutorial through device screens and a sample battle. tapCount is the
 * only progress state. OnTapButton increments it and starts the matching step, and
 * ShowFingerAnimation and ShowEffectAnimation read it to choose what to show. isTap works
 * inverted: true blocks taps. Steps 1 to 12 each set it, hide tapButton, run their animation, and
 * call SetCanTap to reopen input half a second later. Init must run first to reset every visual,
 * schedule the first tap and, when p_TutorialFlg is set, grant the first Digimon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialViewController : MonoBehaviour {

	// 端末
	public GameObject DeviceObject;
	
	// メニュー
	public GameObject MenuScreen;
	public GameObject YellowMenu;
	public GameObject Hand;
	public GameObject HandYellow;
	public GameObject Card;

	// 指
	public List<GameObject> Fingers;

	// 成功ラベル
	public GameObject SuccessLabel;
	
	// 属性ラベル
	public GameObject BattleAttributePanel;

	// DFラベル
	public GameObject DFPanel;
	public GameObject FadeSprite;
	public GameObject DFDigimonSprite;

	// 勝利ラベル
	public GameObject VictorySprite;
	
	// バトル
	public GameObject BattleMenuScreen;
	public GameObject BattleYellowMenu;
	public List<GameObject> BattleFingers;
	public List<GameObject> BattleEffects;
	public GameObject BattleEnemyHPBar;
	
	// タップ可能かどうか
	private bool isTap;
	
	// タップボタン
	public GameObject tapButton;
	
	// タップした回数
	private int tapCount;
	
	// 取得デジモン
	private string getDigimonId;
	
	// 取得デジモンリスト
	private List<string> getDigimonList = new List<string>();
	
	void Start () {
	
	}
	
	// 初期化
	public void Init()
	{
		// フラグ
		if(SystemData.Instance.p_TutorialFlg)
		{
			// 取得データ
			FirstGetData firstGetData = DataBase.GetFirstGetData();
			// getDigimonId is kept for step 13. The ID is registered into deck, owned, obtained
			// and summon data, and then saved, with the deck slot taken from the Digimon's
			// mContribution.
			getDigimonId = firstGetData.GetFirstDigimon();
			
			// データベースに渡す
			DigimonData data = DataBase.GetDigimonData(getDigimonId);
			
			// 登録
			SystemData.Instance.p_DeckData.SetDeck(data.mContribution, getDigimonId);
			SystemData.Instance.p_HaveData.AddHaveDeck(getDigimonId);
			SystemData.Instance.p_GetData.AddHaveDeck(getDigimonId);
			SystemData.Instance.p_SummonData.Add(getDigimonId);
			
			GameData.Save();
		}
		
		// iPadの場合
		if(Const.isIpad())
		{
			DeviceObject.GetComponent<UISprite>().spriteName = "iPad";
			DeviceObject.GetComponent<UISprite>().MakePixelPerfect();
		}
		
		Hand.SetActive (false);
		HandYellow.SetActive (false);
		Card.SetActive(false);
		
		foreach( GameObject i in Fingers )
		{
			i.SetActive(false);
		}
		
		SuccessLabel.SetActive(false);
		
		BattleEnemyHPBar.SetActive(false);
		BattleAttributePanel.SetActive (false);
		
		DFDigimonSprite.SetActive(false);
		
		DFPanel.SetActive(false);
		VictorySprite.SetActive(false);
		
		// 戦闘場面の指
		foreach( GameObject i in BattleFingers )
		{
			i.SetActive(false);
		}
		
		foreach( GameObject i in BattleEffects )
		{
			i.SetActive(false);
		}
		
		// The battle layer starts hidden, and OnBattleMenuScreen swaps it in for the menu layer at
		// step 5.
		BattleMenuScreen.transform.parent.gameObject.SetActive(false);
		
		// タップボタントランスミッター
		tapButton.GetComponent<UIButtonMessage>().target = gameObject;
		tapButton.GetComponent<UIButtonMessage>().functionName = "OnTapButton";
		
		// タップボタンはおせないように
		isTap = true;
		// Taps stay blocked until SetFirstCanTap shows the button 1.5 seconds after Init.
		tapButton.SetActive(false);
		
		// ロードスタートだったら消す
		GameManager.Instance.FadeOut();
		StartCoroutine(SetFirstCanTap());
	}
	
	// 更新処理
	void Update () {
	
	}
	
	// 次の画面へ行くタップ
	private void OnTapButton()
	{
		Log.d ("OnTap");

		// タップ可能だったら
		if(!isTap)
		{
			SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
			
			// Steps 7, 8 and 9 run the same coroutine, which varies by tapCount. Step 13 changes
			// scene without blocking taps, so any later tap only plays the sound.
			tapCount++;
			
			if( tapCount == 1)
			{
				StartCoroutine(OutMainScreen());
			}
			else if( tapCount == 2)
			{
				StartCoroutine(InScanCardScreen());
			}
			else if( tapCount == 3)
			{
				StartCoroutine(OnFingerScreen());
			}
			else if( tapCount == 4)
			{
				StartCoroutine(OnSuccessScreen());
			}
			else if( tapCount == 5)
			{
				StartCoroutine(OnBattleMenuScreen());
			}
			else if( tapCount == 6)
			{
				StartCoroutine(OnBattleScreen());
			}
			else if( tapCount == 7 || tapCount == 8 || tapCount == 9)
			{
				StartCoroutine(OnEffectAttackScreen());
			}
			else if( tapCount == 10)
			{
				StartCoroutine(OnDFAttackScreen());
			}
			else if( tapCount == 11 )
			{
				StartCoroutine(OnDFShowScreen());
			}
			else if( tapCount == 12)
			{
				StartCoroutine(OnDFVictoryScreen());
			}
			else if( tapCount == 13 )
			{
				// 取得画面へ
				if(SystemData.Instance.p_TutorialFlg)
				{
					// After the tutorial grant, the summon screen shows the granted ID. Otherwise
					// p_BackFlg is raised and the help index loads.
					SceneManager.Instance.GoToScene( "summon", "show", getDigimonId ); 
				}
				// ヘルプ画面へ
				else
				{
					SystemData.Instance.p_BackFlg = true;
					SceneManager.Instance.GoToScene( "help", "index", string.Empty ); 
				}
			}
		}
	}
	
	// メインメニュー（スクラッチ画面）を表示
	private IEnumerator OutMainScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		YellowMenu.SetActive(false);
		
		// Waits each frame until the tween has turned the sprite black. It then swaps in the
		// reload screen and restores white so the new sprite shows untinted.
		MenuScreen.GetComponent<TweenColor>().Play(true);
		
		while(MenuScreen.GetComponent<UISprite>().color != Color.black)
		{
			
			yield return new WaitForSeconds(0);
		}
		
		// iPadの場合
		if(Const.isIpad())
			MenuScreen.GetComponent<UISprite>().spriteName = "Screen_Reload_iPad";
		else
			MenuScreen.GetComponent<UISprite>().spriteName = "Screen_Reload";
		
		MenuScreen.GetComponent<UISprite>().color = Color.white;
		
		Hand.SetActive (true);
		
		// iPad
		if(Const.isIpad())
		{
			CustomTransform.setPosition(Hand, -282, -306, 0);
		}
		
		StartCoroutine(SetCanTap());

		yield return new WaitForSeconds(0);
	}
	
	// カメラ起動的な
	private IEnumerator InScanCardScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// カードを見えるように
		Card.SetActive (true);
		
		// iPad
		if(Const.isIpad())
		{
			// On iPad the card's parent is scaled to 0.55 and shifted down by 12.
			Card.transform.parent.localScale = new Vector3(0.55f, 0.55f, 1);
			CustomTransform.addPositionY(Card.transform.parent.gameObject, -12, true);
		}
		
		// Waits until the card's rotation tween disables itself, which marks it finished.
		while(Card.GetComponent<TweenRotation>().enabled)
		{
			yield return new WaitForSeconds(0);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		Card.GetComponent<UISprite>().color = Color.gray;
		
		HandYellow.SetActive (true);
		
		// iPad
		if(Const.isIpad())
		{
			CustomTransform.setPosition(HandYellow, -178, -265, 0);
		}

		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// 指をタップ
	private IEnumerator OnFingerScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// iPad
		if(Const.isIpad())
		{
			Fingers[0].transform.parent.localScale = new Vector3(0.55f, 0.55f, 1);
			CustomTransform.addPositionY(Fingers[0].transform.parent.gameObject, -12, true);
		}
		
		// Started without waiting. It loops while tapCount is 3, so the next tap ends it. Taps
		// reopen after 2 seconds plus SetCanTap's 0.5.
		StartCoroutine(ShowFingerAnimation());
		
		yield return new WaitForSeconds(2f);
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}

	// 結果画面
	private IEnumerator OnSuccessScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// 準備
		foreach( GameObject i in Fingers )
		{
			i.SetActive(false);
		}
		Card.GetComponent<UISprite>().color = Color.white;
		
		
		HandYellow.SetActive(false);
		
		MenuScreen.GetComponent<UISprite>().spriteName = "Screen_3D";
		
		SuccessLabel.SetActive(true);
		
		// 右回転
		TweenRotation tween = Card.GetComponent<TweenRotation>();
		
		// Reset and new values reuse the card's rotation tween for a one-second quarter turn from
		// 0 to -90 degrees on z.
		tween.Reset();
		tween.duration = 1;
		tween.from = Vector3.zero;
		tween.to = new Vector3(0, 0 , -90);
		tween.Play(true);
		
		while(tween.enabled)
		{
			// While the turn plays, the card moves 20 right and 20 down each frame, so its travel
			// depends on frame rate.
			CustomTransform.addPositionX( Card, 20, true );
			CustomTransform.addPositionY( Card, -20, true );
			
			yield return new WaitForSeconds(0);
		}	
		Card.SetActive(false);
		Hand.SetActive(false);

		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// バトルメニューへ戦闘回数制限から
	private IEnumerator OnBattleMenuScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		TweenColor tween = MenuScreen.GetComponent<TweenColor>();
		
		tween.Reset();
		tween.Play(true);
		
		while(MenuScreen.GetComponent<UISprite>().color != Color.black)
		{
			yield return new WaitForSeconds(0);
		}
		
		// The menu layer is swapped for the battle layer only after the menu has faded to black.
		MenuScreen.transform.parent.gameObject.SetActive(false);
		BattleMenuScreen.transform.parent.gameObject.SetActive(true);
		
		BattleMenuScreen.GetComponent<UISprite>().spriteName = "Screen_Menu";
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// バトルメニューから戦闘場面
	private IEnumerator OnBattleScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		BattleYellowMenu.SetActive (false);
		
		TweenColor tween = BattleMenuScreen.GetComponent<TweenColor>();
		
		tween.Reset();
		tween.Play(true);
		
		while(BattleMenuScreen.GetComponent<UISprite>().color != Color.black)
		{
			yield return new WaitForSeconds(0);
		}
		
		// The same sprite becomes the battle screen, and ShowFingerAnimation at tapCount 6 then
		// shows the first battle finger.
		BattleMenuScreen.GetComponent<UISprite>().spriteName = "Screen_Battle";
		BattleMenuScreen.GetComponent<UISprite>().color = Color.white;
		
		BattleEnemyHPBar.SetActive (true);
		
		StartCoroutine(ShowFingerAnimation());
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// エフェクト攻撃
	private IEnumerator OnEffectAttackScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// 準備
		foreach( GameObject i in BattleFingers )
		{
			i.SetActive(false);
		}
		
		StartCoroutine(ShowEffectAnimation());
		
		yield return new WaitForSeconds(0.5f);
		
		// Effects are hidden after half a second and the HP bar's x scale drops by 50, so the
		// three hits remove 150 in total.
		foreach( GameObject i in BattleEffects )
		{
			i.SetActive(false);
		}
		
		// HPバー
		BattleEnemyHPBar.transform.localScale = new Vector3 (BattleEnemyHPBar.transform.localScale.x - 50f, BattleEnemyHPBar.transform.localScale.y, BattleEnemyHPBar.transform.localScale.z);
		
		// 3回目だけ属性を
		if(tapCount == 9)
		{
			// On the third hit (tapCount 9) the attribute panel appears in place of a finger. At
			// tapCount 7 and 8 the next finger is BattleFingers[1] or [2].
			BattleAttributePanel.SetActive(true);
		}
		else
		{
			StartCoroutine(ShowFingerAnimation());
		}
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// DF攻撃時
	private IEnumerator OnDFAttackScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// Step 10 hides the attribute panel and points at BattleFingers[3].
		BattleAttributePanel.SetActive(false);
		
		StartCoroutine(ShowFingerAnimation());
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// DF演出
	private IEnumerator OnDFShowScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// Shows BattleEffects[3] for one second and clears fingers and effects. It then holds the
		// DF panel for 1.5 seconds before taps reopen.
		StartCoroutine(ShowEffectAnimation());
		
		yield return new WaitForSeconds(1f);

		// 準備
		foreach( GameObject i in BattleFingers )
		{
			i.SetActive(false);
		}
		
		foreach( GameObject i in BattleEffects )
		{
			i.SetActive(false);
		}
		
		DFPanel.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// DF勝利時
	private IEnumerator OnDFVictoryScreen()
	{
		isTap = true;
		tapButton.SetActive(false);
		
		// 準備
		foreach( Transform i in DFPanel.transform)
		{
			// Every child of DFPanel is hidden except the one named like FadeSprite, which is
			// turned black instead.
			if( i.name == FadeSprite.name )
			{
				FadeSprite.GetComponent<UISprite>().color = Color.black;
			}
			else
			{
				i.gameObject.SetActive(false);
			}
		}
		
		DFDigimonSprite.SetActive(true);
		
		// After one second the battle screen sprite changes, the enemy HP bar goes, and the
		// victory sprite replaces the Digimon sprite.
		yield return new WaitForSeconds(1f);
		
		// で敵のHP消す
		BattleMenuScreen.GetComponent<UISprite>().spriteName = "Screen_Battle_DigiFusion8";
		BattleEnemyHPBar.SetActive(false);
		
		VictorySprite.SetActive (true);
		
		// デジモンを消す
		DFDigimonSprite.SetActive (false);
		
		StartCoroutine(SetCanTap());
		yield return new WaitForSeconds(0);
	}
	
	// 最初に押せるように
	private IEnumerator SetFirstCanTap()
	{
		// The first delay is 1.5 seconds, longer than the 0.5 seconds SetCanTap gives later steps.
		yield return new WaitForSeconds(1.5f);
		isTap = false;
		tapButton.SetActive(true);
	}
	
	// 押せるように
	private IEnumerator SetCanTap()
	{
		yield return new WaitForSeconds(0.5f);
		isTap = false;
		tapButton.SetActive(true);
	}
	
	// 指を移動
	private IEnumerator ShowFingerAnimation()
	{
		int index = 0;	

		// リロードの時はまた別
		if(tapCount == 3)
		{
			// Runs only while tapCount stays 3, showing one finger at a time every 0.5 seconds.
			// After the last finger it waits 0.6, hides it, waits 0.5 and restarts from index 0.
			// With three fingers, for example, one cycle takes 0.5 + 0.5 + 0.6 + 0.5 + 0.5 = 2.6
			// seconds.
			while(tapCount == 3)
			{
				for( int i = 0; i < Fingers.Count; i++)
				{
					if( i == index )
					{
						Fingers[i].SetActive(true);
					}
					else
					{
						Fingers[i].SetActive(false);
					}
				}
				
				index++;
				
				// ループ
				if( index >= Fingers.Count )
				{
					yield return new WaitForSeconds(0.6f);
					
					Fingers[Fingers.Count-1].SetActive(false);
					
					yield return new WaitForSeconds(0.5f);
					
					index = 0;
				}
				
				yield return new WaitForSeconds(0.5f);
			}
		}
		// バトル開始で指を出す
		else if(tapCount == 6)
		{
			// Each other step shows exactly one battle finger and hides the rest. tapCount 6, 7, 8
			// and 10 map to indexes 0, 1, 2 and 3, so the list needs at least four entries.
			for( int i = 0; i < BattleFingers.Count; i++)
			{
				if( i == 0 )
				{
					BattleFingers[i].SetActive(true);
				}
				else
				{
					BattleFingers[i].SetActive(false);
				}
			}
		}
		// 攻撃
		else if(tapCount == 7)
		{
			for( int i = 0; i < BattleFingers.Count; i++)
			{
				if( i == 1 )
				{
					BattleFingers[i].SetActive(true);
				}
				else
				{
					BattleFingers[i].SetActive(false);
				}
			}
		}
		// 属性説明
		else if(tapCount == 8)
		{
			for( int i = 0; i < BattleFingers.Count; i++)
			{
				if( i == 2 )
				{
					BattleFingers[i].SetActive(true);
				}
				else
				{
					BattleFingers[i].SetActive(false);
				}
			}
		}
		// DF攻撃
		else if(tapCount == 10)
		{
			for( int i = 0; i < BattleFingers.Count; i++)
			{
				if( i == 3 )
				{
					BattleFingers[i].SetActive(true);
				}
				else
				{
					BattleFingers[i].SetActive(false);
				}
			}
		}
	}
	
	// 攻撃エフェクト
	private IEnumerator ShowEffectAnimation()
	{
		// Effects follow the same pattern: tapCount 7, 8, 9 and 11 show BattleEffects 0, 1, 2 and
		// 3, and any other count changes nothing.
		if(tapCount == 7)
		{
			for( int i = 0; i < BattleEffects.Count; i++)
			{
				if( i == 0 )
				{
					BattleEffects[i].SetActive(true);
				}
				else
				{
					BattleEffects[i].SetActive(false);
				}
			}
		}
		else if(tapCount == 8)
		{
			for( int i = 0; i < BattleEffects.Count; i++)
			{
				if( i == 1 )
				{
					BattleEffects[i].SetActive(true);
				}
				else
				{
					BattleEffects[i].SetActive(false);
				}
			}
		}
		else if(tapCount == 9)
		{
			for( int i = 0; i < BattleEffects.Count; i++)
			{
				if( i == 2 )
				{
					BattleEffects[i].SetActive(true);
				}
				else
				{
					BattleEffects[i].SetActive(false);
				}
			}
		}
		else if(tapCount == 11)
		{
			for( int i = 0; i < BattleEffects.Count; i++)
			{
				if( i == 3 )
				{
					BattleEffects[i].SetActive(true);
				}
				else
				{
					BattleEffects[i].SetActive(false);
				}
			}
		}

		yield return new WaitForSeconds(0);
	}
}
