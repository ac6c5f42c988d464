/*
 * Runs one turn-based battle scene for a mission, from building the enemies and the deck UI to
 * showing the win or lose panel. Init loads the mission, enemy and hexagon-difficulty data, builds
 * one enemy object per status entry and the effect and panel instances, then either plays the
 * summon intro or goes straight to StartBattle. From there, Update works as a state machine on
 * battleState: in BATTLE it spawns tappable hexagons, turns tapped ones into damage, healing, DF
 * points or a penalty, and counts down to the enemy attack. Coroutines play each animation and
 * move the state on to ENEMY_ATTACK, DF, PAUSE, ENEMY_CHANGE, WIN or LOSE. They share
 * nowEnemyIndex, which picks the entry used in mEnemyList, enemyStatusList, HexDiffList and
 * mEnemyDecks, so those lists must stay index-aligned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleViewController : MonoBehaviour {

    public enum BATTLE_STATE { READY, SUMMON, START, PAUSE, BATTLE, DF, ENEMY_ATTACK, ENEMY_CHANGE, WIN, LOSE };
    public bool isSummon;
    public bool isButtleLog;

    /// <summary>
    /// Multiplier for most coroutine waits. In debug mode skipEffectForDebug sets it to 0, so waits
    /// written as skipRate * x finish at once, and sets it back to 1 in BATTLE or DF. Waits written
    /// without it keep their full length.
    /// </summary>
    private int skipRate = 1;

    public Player mPlayer;
    private MakeHexagonData makeHexagonData;

    public GameObject mUIObj;
    public GameObject mDeckPanel;
    public GameObject mBGObj;

    public GameObject mDeckObj;
    public GameObject[] mMainDeckList;
    public GameObject mMainDeckObj;
    public Vector2 mMainDeckOffSet = new Vector2(0f, 0f);
    public GameObject[] mSubDeckList;
    public GameObject mSubDeckObj;
    public Vector2 mSubDeckOffSet = new Vector2(0f, 0f);
    public int mSubDeckLineCount = 4;
    /// <summary>
    /// Filled from the player's deck data in Init. Main slots are indexed 0..2 and sub slots 0..7,
    /// and a null entry marks an empty slot.
    /// </summary>
    private List<DigimonData> mDigimonMainHaveList = new List<DigimonData>();
    private List<DigimonData> mDigimonSubHaveList = new List<DigimonData>();

    public GameObject mDFBarPrefab;
    /// <summary>
    /// One DF gauge per filled main slot, each named prefab name + "_" + slot index. SetDFBar reads
    /// the slot back from the last character of that name.
    /// </summary>
    public List<GameObject> mDFBarList = new List<GameObject>();

    private MissionData mMission;
    public GameObject mBossSummonEffect;
    public GameObject mDefeatEffect;
    public GameObject mDamageEffect;
    public GameObject mDFDamageEffect;
    public GameObject mDamageLabel;
    public GameObject mDamageNumSprite;
    public GameObject mBattlePanel;
    public GameObject mDFPanel;
    public GameObject mPausePanel;
    public GameObject mahoujin;
    public GameObject[] AttackEffects;
    public GameObject mHealEffect;
    public GameObject[] mDFChargeEffects;
    /// <summary>
    /// Per main slot, set when the DF gauge first reaches full so the voice plays only once per
    /// fill. It is cleared again after a DF attack is used.
    /// </summary>
    public bool[] mDFChargeFlags;
    /// <summary>
    /// True only during the DF attack sequence in OnDFPanel. CreateDamageLabel reads it to show the
    /// DF-style number.
    /// </summary>
    private bool isDfAttack = false;

    /// <summary>
    /// Each BATTLE frame this is reloaded from the current enemy's difficulty. It caps how many
    /// hexagons may be on screen.
    /// </summary>
    public int maxHexagonNum = 0;
    /// <summary>
    /// Recounted from the "Hexagon" tag every BATTLE frame, then raised by one when a new hexagon
    /// is spawned.
    /// </summary>
    public int nowHexagonNum = 0;
    public HexagonManager mHexManager;
    public GameObject HexagonBtnObj;

    public GameObject mEnemyHPBar;
    private float mEnemyHPBarScaleX;
    public GameObject mPlayerHPBar;
    private float mPlayerHPBarScaleX;

    public GameObject mEnemyAttacTimeLabel;
    public GameObject mEnemyAttacTimeSprite;

    public GameObject mEnemyDeckobj;
    public GameObject mEnemyNowPrefab;
    public GameObject mEnemyStockPrefab;

    /// <summary>
    /// One difficulty entry per enemy, added in the same order as enemyStatusList. It is read
    /// through nowEnemyIndex.
    /// </summary>
    public List<HexagonDifficultyData> HexDiffList = new List<HexagonDifficultyData>();

    /// <summary>
    /// Every hexagon created by CreateHexagon, kept after Destroy. A destroyed Unity object
    /// compares equal to null, which the null checks in ClearHexagon and CheckHexagonEvent rely on.
    /// </summary>
    private List<GameObject> mHexagonBtns = new List<GameObject>();

    /// <summary>
    /// Stock icons on the enemy strip, sorted by name and trimmed in Init with Boss_base appended
    /// last. Its index matches nowEnemyIndex, so ChangeEnemyStockSprite treats the last index as
    /// the boss.
    /// </summary>
    public List<GameObject> mEnemyDecks = new List<GameObject>();
    
    public int maxEnemyNum = 4;
    public int nowEnemyIndex = 0;

    public List<EnemyStatusData> enemyStatusList = new List<EnemyStatusData>();
    public List<GameObject> mEnemyList = new List<GameObject>();

    public GameObject mWinPanel;
    public GameObject PauseButton;
    public GameObject battleStartPanel;

    public BATTLE_STATE battleState = BATTLE_STATE.READY;

    private BattleLog mBattleLog = new BattleLog();

    public GameObject debugPlayerHPLabel;
    public GameObject debugEnemyHPLabel;
    public GameObject debugGradeLabel;

    /// <summary>
    /// Both counters go up each time a bar animation starts. A running animation stops at its next
    /// step once the counter no longer matches the value it took, so only the newest animation
    /// drives its bar.
    /// </summary>
    private int damageAnimationId;
    private int playerDamageAnimationId;


    WWW www;
    string url;

    /// <summary>
    /// データ取得と初期化
    /// </summary>
    public void Init(string missionId) {
        
        // Init must run once before the first Update, because Update reads
        // mEnemyList[nowEnemyIndex] and mPlayer, which are only filled here.
        mMission = DataBase.GetMissionData(missionId);

        enemyStatusList = DataBase.GetEnemyStatusDataList(missionId);

        makeHexagonData = DataBase.GetMakeHexagonData(missionId);
        mahoujin.SetActive(false);

        maxEnemyNum = enemyStatusList.Count;

        foreach (Transform child in mEnemyDeckobj.transform) {
            // Only children whose name contains "E_" become stock icons. Other children, such as
            // Boss and Boss_base, are handled separately below.
            if (child.name.IndexOf("E_") >= 0) {
                mEnemyDecks.Add(child.gameObject);
            }
        }

        // Sorting by name puts the icons in left-to-right order, so list index i matches enemy i.
        mEnemyDecks.Sort(
            delegate(GameObject digi1, GameObject digi2) {
                return string.Compare(digi1.name, digi2.name);
            }
        );

        // Removes Count - maxEnemyNum + 1 icons from the front. For example, with 5 "E_" icons and
        // 4 enemies, i runs 5 then 4, so two icons go and three stay. Appending Boss_base then
        // brings the list to maxEnemyNum, which is one icon per enemy with the boss last. If there
        // are fewer icons than maxEnemyNum - 1, nothing is removed.
        for (int i = mEnemyDecks.Count; i >= maxEnemyNum; i--) {
            mEnemyDecks.RemoveAt(0);
        }

        mEnemyDecks.Add(mEnemyDeckobj.transform.FindChild("Boss_base").gameObject);

        // The boss icon uses the last status entry, so the last enemy in enemyStatusList is
        // treated as the boss throughout.
        GameManager.Instance.ChangeBossIconSprite(mEnemyDeckobj.transform.FindChild("Boss").gameObject, enemyStatusList[enemyStatusList.Count - 1].enemyId);

        for (int i = 0; i < maxEnemyNum; i++) {
            DigimonData dat = DataBase.GetDigimonData(enemyStatusList[i].enemyId);
            // Only the starting enemy's icon gets the "now" sprite, and every other icon starts as
            // "before".
            if (nowEnemyIndex == i) {
                ChangeEnemyStockSprite(i, 1); 
            } else {
                ChangeEnemyStockSprite(i, 0);
            }

            GameObject obj;

            // If the model cannot be loaded or instantiated, the exception leaves obj null and the
            // 2D sprite branch below builds the enemy instead.
            try {
                obj = Instantiate(Resources.Load("Models/" + dat.mId)) as GameObject;
            } catch (System.Exception e) {
                obj = null;
            }
            // A 3D model keeps its prefab x/y, is pushed back to z = 500 under this object, and
            // keeps its prefab x/y scale with z scale set to 1 before being moved and enlarged.
            if (obj != null) {
                float f_posX = obj.transform.localPosition.x;
                float f_posY = obj.transform.localPosition.y;
                float f_posZ = 500f;
                float f_scaleX = obj.transform.localScale.x;
                float f_scaleY = obj.transform.localScale.y;
                float f_scaleZ = 1f;
                obj.transform.parent = gameObject.transform;
                obj.transform.localPosition = new Vector3(f_posX, f_posY, f_posZ);
                obj.transform.localScale = new Vector3(f_scaleX, f_scaleY, f_scaleZ);
                float f_offsetY;
                // This one id is shifted down 300 units, twice the 150 used for every other model.
                if (dat.mId == "DF-025") {
                    f_offsetY=-300;
                }else{
                    f_offsetY=-150;
                }
                obj.addPositionY(f_offsetY);
                obj.setScaleBy(1.3f);
            } else {
                // 例外：Modelsフォルダにない場合は2D画像としてgameObjectに挿し込む
                obj = new GameObject();
                obj.AddComponent<UISprite>();
                obj.name = "2D_" + dat.mId;
                gameObject.setTranslateObject(obj);
                obj.setScale(640, 640, 1);
                GameManager.Instance.ChangeDetailSprite(obj, dat.mId);
            }

            // The EnemyController has to be added before the two SendMessage calls, because they
            // are delivered to components on this object. The status entry and the attribute value
            // arrive through SetEnemyData and SetEnemyAttribute.
            obj.AddComponent("EnemyController");
            obj.SendMessage("SetEnemyData", enemyStatusList[i]);
            obj.SendMessage("SetEnemyAttribute", dat.mContribution);

            // Weak mode sets every enemy to 1 current and 1 max HP, so any hit that lands defeats
            // it.
            if (SystemData.Instance.m_WeakModeFlag == true) {
                obj.GetComponent<EnemyController>().mEnemy.mNowHp = 1;
                obj.GetComponent<EnemyController>().mEnemy.mMaxHp = 1;
            }
            
            // All enemies start hidden. StartBattle shows enemy 0, SummonEnemy briefly shows the
            // last one, and SummonNextEnemy shows each later one.
            obj.SetActive(false);

            mEnemyList.Add(obj);

            // Each enemy's difficulty string picks the hexagon rules used while that enemy is
            // current.
            string difficulty = enemyStatusList[i].difficulty;
            HexagonDifficultyData HexDiff = DataBase.GetHexagonDifficultyData(difficulty);
            HexDiffList.Add(HexDiff);
        }

        // Each effect field starts as a prefab and is replaced here by a hidden scene instance.
        // Later code only switches these instances on and off.
        mBossSummonEffect = Instantiate(mBossSummonEffect) as GameObject;
        gameObject.setTranslateObject(mBossSummonEffect);
        mBossSummonEffect.SetActive(false);
        mDefeatEffect = Instantiate(mDefeatEffect) as GameObject;
        gameObject.setTranslateObject(mDefeatEffect);
        mDefeatEffect.SetActive(false);

        mDamageEffect = Instantiate(mDamageEffect) as GameObject;
        gameObject.setTranslateObject(mDamageEffect);
        mDamageEffect.SetActive(false);

        mDFDamageEffect = Instantiate(mDFDamageEffect) as GameObject;
        gameObject.setTranslateObject(mDFDamageEffect);
        mDFDamageEffect.SetActive(false);

        // The three main slots are found by the scene names main_0, main_1 and main_2.
        // mDigimonMainHaveList must therefore have at least three entries.
        mMainDeckList = new GameObject[3];
        mDigimonMainHaveList = SystemData.Instance.p_DeckData.GetMainDeckData();
        mDeckObj = Instantiate(mDeckObj) as GameObject;
        mDeckPanel.setTranslateObject(mDeckObj);

        for (int i = 0; i < mMainDeckList.Length; i++) {
            mMainDeckList[i] = GameObject.Find("main_" + i);
            if (mDigimonMainHaveList[i] != null) {
                GameManager.Instance.ChangeMainIconSprite(mMainDeckList[i], mDigimonMainHaveList[i].mId, mDigimonMainHaveList[i].mContribution);
                // A filled slot gets a DF gauge placed at the icon's position, lowered by a third
                // of the icon's y scale and moved 1 unit forward in z.
                GameObject dfbar = Instantiate(mDFBarPrefab) as GameObject;
                dfbar.name = mDFBarPrefab.name + "_" + i;
                mMainDeckList[i].transform.parent.gameObject.setTranslateObject(dfbar);
                Vector3 mainDeckPos = mMainDeckList[i].transform.localPosition;
                dfbar.setPosition(mainDeckPos.x, mainDeckPos.y, mainDeckPos.z);
                dfbar.addPositionY(-mMainDeckList[i].transform.localScale.y / 3f);
                dfbar.addPositionZ(-1f);
                mDFBarList.Add(dfbar);
            } else {
                // DigimonがセットされていないDeckに対して「未設定」画像を設定
                if (i == 0) {
                    mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Red_120";
                } else if (i == 1) {
                    mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Blue_120";
                } else if (i == 2) {
                    mMainDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_Green_120";
                }

            }
        }

        // Eight sub slots are looked up by name, but only the first p_PlayerLevel get an icon or
        // the empty-slot sprite. Slots at or beyond that level are left unchanged.
        mSubDeckList = new GameObject[8];
        mDigimonSubHaveList = SystemData.Instance.p_DeckData.GetSubDeckData();
        for (int i = 0; i < mSubDeckList.Length; i++) {
            mSubDeckList[i] = GameObject.Find("sub_" + i);
            if (i < SystemData.Instance.p_PlayerLevel) {
                if (mDigimonSubHaveList[i] != null) {
                    GameManager.Instance.ChangeSubIconSprite(mSubDeckList[i], mDigimonSubHaveList[i].mId, mDigimonSubHaveList[i].mContribution);
                } else {
                    mSubDeckList[i].GetComponentInChildren<UISprite>().spriteName = "Icon_Null_76";
                }
            }
        }

        // 背景のデフォルトを赤にする
        // 背景の色を変えてUIを見やすくする
        foreach (UISprite sprite in mBGObj.GetComponentsInChildren<UISprite>()) {
            // The red background lasts only until StartBattle, which tints the same sprites gray.
            sprite.color = Color.red;
        }

        // バトル用にopenedゲームオブジェクトを偽装
        mUIObj.SetActive(false);
        // The battle panel is instantiated under this object's grandparent at world origin with
        // unit scale. Its HexagonManager is handed to every hexagon.
        mBattlePanel = Instantiate(mBattlePanel) as GameObject;
        mBattlePanel.transform.parent = gameObject.transform.parent.transform.parent.transform;
        mBattlePanel.transform.position = Vector3.zero;
        mBattlePanel.transform.localScale = Vector3.one;

        mWinPanel = Instantiate(mWinPanel) as GameObject;
        gameObject.transform.parent.transform.parent.gameObject.setTranslateObject(mWinPanel);
        mWinPanel.SetActive(false);

        mHexManager = mBattlePanel.GetComponent<HexagonManager>();

        // These are the full-health widths of the HP bars. Each bar is later scaled to this width
        // times the HP ratio.
        mEnemyHPBarScaleX = mEnemyHPBar.transform.localScale.x;
        mPlayerHPBarScaleX = mPlayerHPBar.transform.localScale.x;
        // A fresh Player is created before SetDFBar, so the gauges start from the new player's DF
        // points.
        mPlayer = new Player();
        SetDFBar();

		mDeckPanel.SetActive (false);

        // ディジフュージョンポイント
        mDFPanel = Instantiate(mDFPanel) as GameObject;
        gameObject.transform.parent.transform.parent.gameObject.setTranslateObject(mDFPanel);
        mDFPanel.SetActive(false);

        // ポーズポイント
        mPausePanel = Instantiate(mPausePanel) as GameObject;
        gameObject.transform.parent.transform.parent.gameObject.setTranslateObject(mPausePanel);
        // Pause-panel buttons are wired to this object by method name. CheckRetireForPause later
        // rewires the same buttons to turn the panel into a confirmation dialog.
        mPausePanel.transform.FindChild("BackButton").GetComponent<UIButtonMessage>().target = gameObject;
        mPausePanel.transform.FindChild("BackButton").GetComponent<UIButtonMessage>().functionName = "OffPauseBattle";
        mPausePanel.transform.FindChild("RetireButton").GetComponent<UIButtonMessage>().target = gameObject;
        mPausePanel.transform.FindChild("RetireButton").GetComponent<UIButtonMessage>().functionName = "OnRetireButton";
        mPausePanel.transform.FindChild("RetryButton").GetComponent<UIButtonMessage>().target = gameObject;
        mPausePanel.transform.FindChild("RetryButton").GetComponent<UIButtonMessage>().functionName = "OnRetryButton";
        mPausePanel.SetActive(false);
        PauseButton.GetComponent<UIButtonMessage>().target = gameObject;
        PauseButton.GetComponent<UIButtonMessage>().functionName = "OnPauseBattle";

        // With isSummon the intro plays first and calls StartBattle itself at the end. Otherwise
        // the battle UI starts right away.
        if (isSummon == true) {
            battleState = BATTLE_STATE.SUMMON;
            StartCoroutine(SummonEnemy());
        } else {
            StartBattle();
        }
    }
	
	// Update is called once per frame
	void Update () 
	{
        // Debug helpers run every frame before the state switch, so a skip request takes effect in
        // the same frame.
        showHPForDebug();
        skipEffectForDebug();

        switch (battleState) {
            case BATTLE_STATE.READY:
                break;
            case BATTLE_STATE.SUMMON:
                break;
            case BATTLE_STATE.START:
                break;
            case BATTLE_STATE.PAUSE:
                break;
            case BATTLE_STATE.BATTLE:
                // 敵のHPがなくなったら
                if (mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp <= 0) {
                    DefeatEnemy();
                    return;
                } else if (mPlayer.mNowHp <= 0) {
                    OnLose();
                    return;
                } else {
                    // ALL CLICK

                    // hexagon count
                    maxHexagonNum = HexDiffList[nowEnemyIndex].mMaxApparance;
                    CountHexagon();

                    // Tapped hexagons are resolved before new ones spawn and before the enemy
                    // timer ticks.
                    CheckHexagonEvent();

                    // random hexagon generator
                    if (nowHexagonNum <= maxHexagonNum) {
                        nowHexagonNum++;

                        MakeRandomHexagon();
                    }

                    // enemy attack timer
                    CountDownEnemyTurn();
                
                }

                break;
            case BATTLE_STATE.DF:
                break;
            case BATTLE_STATE.ENEMY_ATTACK:
                // Damage animations started in BATTLE can finish while the enemy is attacking, so
                // defeat is checked here too. DefeatEnemy moves the state away, so this fires only
                // once.
                if (mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp <= 0) {
                    DefeatEnemy();
                }
                break;
            case BATTLE_STATE.ENEMY_CHANGE:
                break;
            case BATTLE_STATE.WIN:
                break;
            case BATTLE_STATE.LOSE:
                break;
        }
        // The pause button is enabled only in BATTLE, which is also the only state OnPauseBattle
        // accepts.
        if (battleState != BATTLE_STATE.BATTLE) {
            this.setActivePauseButton(false);
        } else {
            this.setActivePauseButton(true);
        }
	}

    private void CountDownEnemyTurn() {
        Enemy enemyData = mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().GetEnemyData();
        // Counts down in real frame time, so the attack interval does not depend on frame rate.
        enemyData.mNowAttackTime -= Time.deltaTime;

        // perTime is the fraction of the interval left and tints the icon and label from white
        // toward red. For example, with mAttackTime 10 and 2.5 left, perTime = 0.25, so the color
        // is (1, 0.25, 0.25) and the pulse tween is on because 0.25 < 0.3.
        float perTime = enemyData.mNowAttackTime / enemyData.mAttackTime;
        if (perTime <= 0) {
            perTime = 0;
            mEnemyAttacTimeSprite.GetComponent<TweenScale>().enabled = false;
        } else if ( perTime < 0.3 ) {
            mEnemyAttacTimeSprite.GetComponent<TweenScale>().enabled = true;
        } else {
            mEnemyAttacTimeSprite.GetComponent<TweenScale>().enabled = false;
        }
        mEnemyAttacTimeSprite.GetComponent<UISprite>().color = new Color(1, perTime, perTime, 1);
        mEnemyAttacTimeLabel.GetComponent<UILabel>().color = new Color(1, perTime, perTime, 1);

        // When the timer passes zero, the state becomes ENEMY_ATTACK so Update stops spawning and
        // counting. The timer is then reloaded to the full interval for the next round.
        if (enemyData.mNowAttackTime < 0) {
            Log.d ("EnemyAttack");
            enemyData.mNowAttackTime = 0f;
            mEnemyAttacTimeLabel.GetComponent<UILabel>().text = "!!!!!";
            battleState = BATTLE_STATE.ENEMY_ATTACK;
            StartCoroutine(EnemyAttack());
            enemyData.mNowAttackTime = enemyData.mAttackTime;
        } else {
            // Shows two integer digits and two decimals, so 7.5 seconds reads "07.50".
            mEnemyAttacTimeLabel.GetComponent<UILabel>().text = string.Format("{0:00.00}", enemyData.mNowAttackTime);
        }
    }

    private IEnumerator EnemyAttack() {
        // HEXAGONを削除する
        ClearHexagon();

        // All hexagons are cleared before the pause, so the player cannot tap during the enemy's
        // turn.
        GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "idle");
        yield return new WaitForSeconds(skipRate * 1.5f);
        // If the enemy died during the wait, the attack is skipped and the state stays
        // ENEMY_ATTACK. The ENEMY_ATTACK case in Update then runs DefeatEnemy.
        if (mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp > 0) {
            // モーション
            SoundManager.Instance.PlaySE(SoundData.SE_E_ATTACK);
            GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "attack");
            // Waits frame by frame until the attack animation ends before the shake and damage.
            while (GameManager.Instance.isPlayingAnimations(mEnemyList[nowEnemyIndex], "attack")) {
                yield return 0;
            }

            // 画面を揺らす
            gameObject.transform.parent.transform.localPosition = Vector3.zero;
            iTweenEvent.GetEvent(gameObject.transform.parent.gameObject, "Shake").Play();

            // ダメージ計算
            SoundManager.Instance.PlaySE(SoundData.SE_P_DAMAGE);
            // Enemy ATK is set against the player's mDefs[3], and at least 1 damage is always
            // dealt. The bar animation and the damage number run as separate coroutines at the
            // same time.
            int damage = getDamage(mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mATK, mPlayer.mDefs[3]);
            if (damage <= 0) {
                damage = 1;
            }
            StartCoroutine(CalcPlayerDamage(damage));
            StartCoroutine(CreatePlayerDamageLabel(damage, false));

            yield return new WaitForSeconds(0.5f);

            GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "idle");
            // The state returns to BATTLE only on the path where the enemy was still alive.
            battleState = BATTLE_STATE.BATTLE;
        }
    }

    /// <summary>
    /// Penalty for a successful tap on a shape-4 hexagon. It shakes the screen and takes 4% of max
    /// HP without changing the battle state. For example, 500 max HP loses 20.
    /// </summary>
    private IEnumerator NGAttack() {
        if (mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp > 0) {
            // モーション
            SoundManager.Instance.PlaySE(SoundData.SE_PENALTY);

            // 画面を揺らす
            gameObject.transform.parent.transform.localPosition = Vector3.zero;
            iTweenEvent.GetEvent(gameObject.transform.parent.gameObject, "Shake").Play();

            yield return new WaitForSeconds(skipRate * 0.3f);

            // ダメージ計算
            SoundManager.Instance.PlaySE(SoundData.SE_P_DAMAGE);
            int damage = getPenaltyDamage();
            if (damage <= 0) {
                damage = 1;
            }
            StartCoroutine(CalcPlayerDamage(damage));
            StartCoroutine(CreatePlayerDamageLabel(damage, false));

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// プレイヤーの敗北
    /// </summary>
    private void OnLose() {
        // とりあえずHEXAGONを消して動きを止める
        ClearHexagon();

        // Changing the state first stops Update from spawning hexagons or running the enemy timer
        // while the lose animation plays.
        battleState = BATTLE_STATE.LOSE;

        StartCoroutine(OnLoseAnim());
    }

    private IEnumerator CalcPlayerDamage(int damage) {
        playerDamageAnimationId++;
        // Stores this animation's id. A later call raises playerDamageAnimationId, and the loop
        // below then exits at its next step.
        int nowAnimId = playerDamageAnimationId;
        
        StopCoroutine("CalcPlayerDamage");

        // The bar first snaps to the current HP so that it starts from the right place even if an
        // earlier animation was cut short.
        float defaulperHp = (float)mPlayer.mNowHp / (float)mPlayer.mMaxHp;
        mPlayerHPBar.transform.localScale = new Vector3(mPlayerHPBarScaleX * defaulperHp, mPlayerHPBar.transform.localScale.y, mPlayerHPBar.transform.localScale.z);
        int defaultHP = mPlayer.mNowHp;
        // HP changes at once, while the bar catches up over ten steps. A negative damage value
        // heals, and the cap below keeps healing from going past max HP.
        mPlayer.mNowHp -= damage;
        if (mPlayer.mNowHp > mPlayer.mMaxHp) {
            mPlayer.mNowHp = mPlayer.mMaxHp;
        }

        for (int i = 1; i <= 10; i++) {
            if (nowAnimId != playerDamageAnimationId) {
                // もし開始後に新しくオブジェクトが作られていた場合は処理を止める
                yield break;
            }

            // Moves the bar a tenth of the change per step, 0.05 s apart. For example, with 100
            // max HP, 80 HP and 20 damage, the ratio goes 0.78, 0.76 … 0.60. A heal that would go
            // past max is held at 1.
            float perHp = (defaultHP - damage * 0.1f * i) / mPlayer.mMaxHp;
            if (perHp < 0) {
                perHp = 0;
            } else if (perHp > 1) {
                perHp = 1;
            }
            mPlayerHPBar.transform.localScale = new Vector3(mPlayerHPBarScaleX * perHp, mPlayerHPBar.transform.localScale.y, mPlayerHPBar.transform.localScale.z);

            yield return new WaitForSeconds (0.05f);
        }
    }

    /*
     * ダメージを表示する
     */
    private IEnumerator CreatePlayerDamageLabel(int damage, bool isHeal) {
        // Shows the number on the player's HP bar at z -450, at half scale, and removes it after
        // 0.5 s. Heal numbers appear 0.5 s later and in cyan, while damage numbers are light red.
        Vector3 pos = mPlayerHPBar.transform.parent.transform.localPosition;
        GameObject damageSprite = Instantiate(mDamageNumSprite) as GameObject;
        mPlayerHPBar.transform.parent.gameObject.setTranslateObject(damageSprite);

        damageSprite.transform.localPosition = new Vector3(0, 0, -400 - 50);
        damageSprite.GetComponent<DamageNum>().SetDamage(damage);
        Color damageColor;
        if (isHeal) {
            damageSprite.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            damageSprite.SetActive(true);
            damageColor = new Vector4(0, 1f, 1f, 1);
        }
        else {
            damageColor = new Vector4(1, 0.8f, 0.8f, 1);
        }
        foreach(UISprite sprite in damageSprite.GetComponentsInChildren<UISprite>()) {
            sprite.color = damageColor;
        }

        damageSprite.setScaleBy(0.5f);
        yield return new WaitForSeconds(0.5f);
        Destroy(damageSprite);
    }

    /// <summary>
    /// 出現中のへっくス数のカウント
    /// </summary>
    private void CountHexagon()
	{
        // Counts tagged objects in the scene instead of mHexagonBtns, so objects destroyed
        // elsewhere are no longer counted.
        GameObject[] list = GameObject.FindGameObjectsWithTag("Hexagon");
        nowHexagonNum = list.Length;
	}

    /// <summary>
    /// 現在表示しているHEXAGONを全て消す
    /// </summary>
    private void ClearHexagon() {
        // Destroys every live hexagon, but the list entries stay and become null-equal. While a
        // battle log is open and unsent, hexagons destroyed without a pending event are taken back
        // out of apparance_count.
        for (int i = 0; i < mHexagonBtns.Count; i++) {
            if (mHexagonBtns[i] != null) {
                if (isButtleLog && mBattleLog.isSended == false) {
                    if (mHexagonBtns[i].GetComponent<HexagonBtnController>().mIsEvent == false) {
                        mBattleLog.apparance_count--;
                    }
                }
                Destroy(mHexagonBtns[i]);
            }
        }
    }

    /* ALL CLICK */
    /// <summary>
    /// 抽選からはずすポジション配列の取得
    /// </summary>
	/// <returns>The position list.</returns>
	private List<int> GetBlankPositionList()	{
		// Starts from the current difficulty's inclusive position range and removes every position
		// 0..11 already taken by a tagged hexagon. For example, range 2..5 with a hexagon at 3
		// gives {2, 4, 5}.
		List<int> retPosList = new List<int>();
		
        // MISSIONから取得したDifficultyを元に取得できるポジションの一覧を取得する
        for (int i = HexDiffList[nowEnemyIndex].mPosMin; i < HexDiffList[nowEnemyIndex].mPosMax + 1; i++) {
            retPosList.Add(i);
        }

        // へっくすリストからポジション一覧を取得して、そのポジションから消していく
        GameObject[] hexagonObjArray = GameObject.FindGameObjectsWithTag("Hexagon");
        for (int i = 0; i < 12; i++) {
            for (int j = 0; j < hexagonObjArray.Length; j++) {
                HexagonBtnController hbc = hexagonObjArray[j].GetComponent<HexagonBtnController>();

                if (i == hbc.mHexagon.mPosition) {
                    retPosList.Remove(i);
                }
            }
        }

		return retPosList;
	}

    /// <summary>
    /// Builds the settings that HexagonBtnController.Init reads: shape and color from
    /// makeHexagonData, plus position, movement and lost time from the current enemy's difficulty.
    /// </summary>
    private Hashtable GetHexagonSetting() {
        Hashtable table = new Hashtable();

        // Hexagonの形と属性を決める
        makeHexagonData.SetHexShapeAndColor(table);

        // Hexagonの出現位置を決める
        List<int> blankPositionList = GetBlankPositionList();
        // The spawn position is chosen at random from the free positions only, so two hexagons
        // never share a position.
        table["position"] = blankPositionList[Random.Range(0, blankPositionList.Count)];

        // Hexagonが移動するかどうか
        if (HexDiffList[nowEnemyIndex].mMoveFlg) {
            table["moveflg"] = true;
            // The +1 is needed because integer Random.Range leaves out its upper bound, so
            // mMovePosMax can also be chosen.
            table["moveposition"] = Random.Range(HexDiffList[nowEnemyIndex].mMovePosMin, HexDiffList[nowEnemyIndex].mMovePosMax + 1);
            table["movetime"] = HexDiffList[nowEnemyIndex].mMoveSpeed;
        } else {
            // Still-standing hexagons get zeroed movement values, so the same keys are always
            // present in the table.
            table["moveflg"] = false;
            table["moveposition"] = 0;
            table["movetime"] = 0f;
        }

        // 変化時間
        table["losttime"] = HexDiffList[nowEnemyIndex].mLostTime;

        // 色の設定値を決めたTableを返す
        return table;
    }

    /// <summary>
    /// ランダムな設定でHexagonを生成する
    /// </summary>
    private void MakeRandomHexagon() {
        // The cap is checked again after Update has already raised nowHexagonNum, which is what
        // stops spawning once the screen is full.
        if (nowHexagonNum <= maxHexagonNum) {
            Hashtable table = GetHexagonSetting();
			CreateHexagon (table);
		
		}
        else {
            // 最大数を超えている場合は何もしない
        }
    }

    private void CreateHexagon(Hashtable table) {
        GameObject hexagonObj = Instantiate(HexagonBtnObj) as GameObject;
        // Hexagons are placed under this object's grandparent, the same parent as the battle
        // panel. Each one is given the shared HexagonManager.
        gameObject.transform.parent.transform.parent.gameObject.setTranslateObject(hexagonObj);
        hexagonObj.GetComponent<HexagonBtnController>().Init(table, mHexManager);
        mHexagonBtns.Add(hexagonObj);

        // apparance
        if (isButtleLog) {
            mBattleLog.apparance_count++;
        }
    }
    /* ALL CLICK END */

    /*
     * ダメージ計算後にバーを伸ばす
     */
    private IEnumerator CalcDamage(int damage){
        // Works like CalcPlayerDamage but on the current enemy, with no upper cap, so enemy HP can
        // go below 0. Calling it with 0 just resets the bar to the current enemy's HP ratio, which
        // SummonNextEnemy uses.
        damageAnimationId++;
        int nowAnimId = damageAnimationId;

        // 最初のバーの長さ
        float defaulperHp = (float)mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp / mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mMaxHp;
        mEnemyHPBar.transform.localScale = new Vector3 ( mEnemyHPBarScaleX * defaulperHp, mEnemyHPBar.transform.localScale.y, mEnemyHPBar.transform.localScale.z);
        // ダメージ計算
        int defaultHP = mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp;
        mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp -= damage;
        for (int i = 1; i <= 10; i++) {
            if (nowAnimId != damageAnimationId) {
                // もし開始後に新しくオブジェクトが作られていた場合は処理を止める
                yield break;
            }

            float perHp = (defaultHP - damage * 0.1f * i) / mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mMaxHp;
            if (perHp < 0) {
                perHp = 0;
            }
            mEnemyHPBar.transform.localScale = new Vector3(mEnemyHPBarScaleX * perHp, mEnemyHPBar.transform.localScale.y, mEnemyHPBar.transform.localScale.z);
            yield return new WaitForSeconds (0.05f);
        }
    }

    /*
     * ダメージを表示する
     */
    private IEnumerator CreateDamageLabel(int damage, AttackTimingGrade grade) {
        // The number sprite sits at z -2 under the grandparent. A hit hides the "Miss" label and
        // shows the number, and a zero coefficient hides the number and shows "Miss...".
        GameObject label = Instantiate(mDamageLabel) as GameObject;
        Vector3 pos = label.transform.position;
        Vector3 scale = label.transform.localScale;
        label.transform.parent = gameObject.transform.parent.transform.parent;
        label.transform.localPosition = pos;

        GameObject damageSprite = Instantiate(mDamageNumSprite) as GameObject;
        gameObject.transform.parent.transform.parent.gameObject.setTranslateObject(damageSprite);

        damageSprite.transform.localPosition = new Vector3(0, 0, -2f);
        if (grade.mAttackCoefficient > 0) {
            label.SetActive(false);
            // During a DF attack, the number gets DF styling and a fixed 1.25 scale. A normal hit
            // is moved by up to 50 units at random and scaled by its timing coefficient.
            if (isDfAttack == true) {
                damageSprite.GetComponent<DamageNum>().SetDamage(damage , isDfAttack);
                damageSprite.setScaleBy(1.25f);
            }
            else {
                damageSprite.transform.localPosition = new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), -2f);
                damageSprite.GetComponent<DamageNum>().SetDamage(damage);
                damageSprite.setScaleBy(grade.mAttackCoefficient);
            }
            yield return new WaitForSeconds(0.2f);
        }
        else {
            damageSprite.SetActive(false);
            label.transform.localScale = scale;
            label.GetComponent<UILabel>().text = "Miss...";
        }

        // Hits stay on screen for 0.5 s in total and misses for 0.3 s before both objects are
        // destroyed.
        yield return new WaitForSeconds(0.3f);

        Destroy(damageSprite);
        Destroy(label);
    }

    /// <summary>
    /// Playerが取得した現在のHexagonで取得したEventを計算する
    /// </summary>
	private void CheckHexagonEvent()
	{
        // Resolves each hexagon whose controller set mIsEvent on tap. The flag is cleared here, so
        // each tap is counted and resolved only once.
        for (int i = 0; i < mHexagonBtns.Count; i++) {
            if (mHexagonBtns[i] != null) {
                HexagonBtnController hbc = mHexagonBtns[i].GetComponent<HexagonBtnController>();

                if (hbc.mIsEvent == true) {
                    Hexagon hexagon = hbc.mHexagon;
                    bool needReturn = false;

                    //addLog
                    if (isButtleLog) {
                        // The grade string picks which log counter goes up, and grades other than
                        // the four listed only raise tap_count.
                        mBattleLog.tap_count++;
                        if (hbc.grade.mGrade == "EXCELENT") {
                            mBattleLog.excelent_count++;
                        } else if (hbc.grade.mGrade == "GOOD") {
                            mBattleLog.good_count++;
                        } else if (hbc.grade.mGrade == "BAD") {
                            mBattleLog.bad_count++;
                        } else if (hbc.grade.mGrade == "MISS") {
                            mBattleLog.miss_count++;
                        }
                    }

                    StartCoroutine(showGradeForDebug(hbc.grade.mGrade));

                    hbc.mIsEvent = false;

                    // ダメージ計算式修正なし
                    int damage = (int)(getDamage(mPlayer.mAtks[hexagon.mAttributeType], enemyStatusList[nowEnemyIndex].DEF) * hbc.grade.mAttackCoefficient);
                    // 属性補正あり
                    damage = (int)(damage * GetAttributeEffect(hexagon.mAttributeType, mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mAttributre));
                    if (hexagon.mAttributeType != 3) {
                        damage *= 3;
                    }

                    // A miss also comes out at 1 here, but OnDamageEnemyAnim only applies damage
                    // when the coefficient is above 0, so a miss deals nothing.
                    if (damage <= 0) {
                        damage = 1;
                    }

                    // Shape 1 is a ×1.5 hit. Shapes 2 and 3 still damage the enemy as well as
                    // charging DF or healing. Only shape 4 with a successful tap skips the enemy
                    // damage.
                    if (hexagon.mShapeType == 1) {
                        damage = (int)(damage * 1.5f);

                    } else if (hexagon.mShapeType == 2) {
                        //DF増加
                        if ( hbc.grade.mAttackCoefficient > 0 ) {
                            int addpoint = 10;
                            // Attribute 0..2 adds 10 points to the main slot with the same index,
                            // while attribute 3 adds 10 to every slot. Full is 100 points in
                            // SetDFBar, so ten charges fill a gauge.
                            if (hexagon.mAttributeType == 0) {
                                mPlayer.mDFpoints[0] += addpoint;
                            } else if (hexagon.mAttributeType == 1) {
                                mPlayer.mDFpoints[1] += addpoint;
                            } else if (hexagon.mAttributeType == 2) {
                                mPlayer.mDFpoints[2] += addpoint;
                            } else if (hexagon.mAttributeType == 3) {
                                for (int j = 0; j < mPlayer.mDFpoints.Length; j++) {
                                    mPlayer.mDFpoints[j] += addpoint;
                                }
                            }
                            // One charge effect flies to the matching main slot, or one effect per
                            // slot for attribute 3. SetDFBar then redraws the gauges at once.
                            if (hexagon.mAttributeType < 3) {
                                GameObject dfCharge = Instantiate(mDFChargeEffects[hexagon.mAttributeType]) as GameObject;
                                mHexagonBtns[i].transform.parent.gameObject.setTranslateObject(dfCharge);
                                dfCharge.transform.localPosition = mHexagonBtns[i].transform.localPosition;
                                StartCoroutine(MoveDFChargeEffect(dfCharge, hexagon.mAttributeType));
                            } else {
                                for (int j = 0; j < 3; j++) {
                                    GameObject dfCharge = Instantiate(mDFChargeEffects[j]) as GameObject;
                                    mHexagonBtns[i].transform.parent.gameObject.setTranslateObject(dfCharge);
                                    dfCharge.transform.localPosition = mHexagonBtns[i].transform.localPosition;
                                    StartCoroutine(MoveDFChargeEffect(dfCharge, j));
                                }
                            }
                            SetDFBar();
                        }
                    } else if (hexagon.mShapeType == 3) {
                        // 最大HPの一定割合を回復する
                        if (hbc.grade.mAttackCoefficient > 0) {
                            // Heals a fixed fraction, Const.HEAL_POINT, of max HP through
                            // CalcPlayerDamage with a negative value. The cap there keeps HP at or
                            // below max.
                            int recover = (int)(mPlayer.mMaxHp * Const.HEAL_POINT);
                            GameObject healObj = Instantiate(mHealEffect) as GameObject;
                            mHexagonBtns[i].transform.parent.gameObject.setTranslateObject(healObj);
                            healObj.transform.localPosition = mHexagonBtns[i].transform.localPosition;
                            StartCoroutine(MoveHealEffect(healObj));
                            StartCoroutine(CalcPlayerDamage(-recover));
                            StartCoroutine(CreatePlayerDamageLabel(recover, true));
                        }
                    } else if (hexagon.mShapeType == 4 && hbc.grade.mAttackCoefficient > 0) {
                        needReturn = true;
                        StartCoroutine(NGAttack());
                    }

                    // Enemy damage is only started while still in BATTLE, so taps resolved after
                    // the state has changed do no damage.
                    if (!needReturn && battleState == BATTLE_STATE.BATTLE) {
                        StartCoroutine(OnDamageEnemyAnim(hbc.mHexagon.mAttributeType, hbc.grade, damage));
                    }

                }
            }
        }
    }

    private IEnumerator MoveHealEffect(GameObject obj) {
        // The heal effect flies in 0.3 s to 200 units above the UI footer, at z -20. It is
        // destroyed after 0.5 s times skipRate.
        Vector3 movePos = this.transform.parent.FindChild("UI").FindChild("Footer").localPosition;
        Hashtable moveTab = new Hashtable();
        moveTab.Add("islocal", true);
        moveTab.Add("easetype", iTween.EaseType.linear);
        moveTab.Add("position", new Vector3(movePos.x, movePos.y + 200, -20));
        moveTab.Add("time", 0.3f);
        iTween.MoveTo(obj, moveTab);
        SoundManager.Instance.PlaySE(SoundData.SE_HEALATTACK);
        yield return new WaitForSeconds(skipRate * 0.5f);
        Destroy(obj);
    }


    /*
     * DFチャージエフェクト
     */
    private IEnumerator MoveDFChargeEffect(GameObject obj, int attribute) {
        // Flies the effect in world space to the main slot for the attribute, so attribute 0..2
        // must match main slot 0..2. It is destroyed after 0.5 s times skipRate.
        Vector3 movePos = mMainDeckList[attribute].transform.position;
        Hashtable moveTab = new Hashtable();
        moveTab.Add("islocal", false);
        moveTab.Add("easetype", iTween.EaseType.linear);
        moveTab.Add("position", movePos);
        moveTab.Add("time", 0.3f);
        iTween.MoveTo(obj, moveTab);
        SoundManager.Instance.PlaySE(SoundData.SE_DFCHARGE);
        yield return new WaitForSeconds(skipRate * 0.5f);
        Destroy(obj);
    }
    
    /*
     * ダメージアニメーション
     */
    private IEnumerator OnDamageEnemyAnim(int attribute, AttackTimingGrade grade, int damage){
        // The state is checked only at the start, so a hit already in progress still lands if the
        // state changes during its waits.
        if(battleState == BATTLE_STATE.BATTLE || battleState == BATTLE_STATE.DF){
            if (grade.mAttackCoefficient > 0) {
                // 属性ごとのSE・攻撃エフェクト表示
                GameObject ATEffect = Instantiate(AttackEffects[attribute]) as GameObject;
                gameObject.setTranslateObject(ATEffect);
                ATEffect.setPosition(Random.Range(-50, 50), Random.Range(50, 150), -15);
                if (attribute == 0) {
                    SoundManager.Instance.PlaySE(SoundData.SE_TUMEATTACK);
                } else if (attribute == 1) {
                    SoundManager.Instance.PlaySE(SoundData.SE_KENATTACK);
                } else if (attribute == 2) {
                    SoundManager.Instance.PlaySE(SoundData.SE_KAZEATTACK);
                } else {
                    SoundManager.Instance.PlaySE(SoundData.SE_P_ATTACK);
                }
                yield return new WaitForSeconds(skipRate * 0.5f);
            }

            // createDamageLabel
            StartCoroutine(CreateDamageLabel(damage, grade));
            if (grade.mAttackCoefficient > 0) {

                // モーションタイプをアニメーションマネージャーにセットしてアニメーションさせる
                GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "damage");

                // damage se
                SoundManager.Instance.PlaySE(SoundData.SE_E_DAMAGE);

                // The enemy's HP drops here, after the effect delay. Update sees HP at or below 0
                // on a later frame and calls DefeatEnemy.
                StartCoroutine(CalcDamage(damage));


                yield return new WaitForSeconds(skipRate * 0.7f);
                GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "idle");
            }
        }
    }

    /// <summary>
    /// 敵を倒した時に走る処理
    /// </summary>
    private void DefeatEnemy() {
        StopCoroutine("EnemyAttack");
        // The defeated enemy's id is added to the player's collection before the hexagons are
        // cleared and the log is sent.
        SystemData.Instance.p_GetData.AddHaveDeck(mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mId);
        ClearHexagon();

        // battleLog
        if (isButtleLog && mBattleLog.isSended == false) {
            // The battle log is sent once per enemy, as long as isSended is still false.
            // SummonNextEnemy and StartBattle clear it for the next enemy.
            Log.d ("mBattleLog.Send");
            BattleLogSender.SendBattleLog(mBattleLog.EncodeJson());
        }

        // WIN when the current enemy is the last in mEnemyList, otherwise ENEMY_CHANGE. Either
        // state stops Update from acting, so DefeatEnemy runs only once per enemy.
        if (nowEnemyIndex == mEnemyList.Count - 1) {
            battleState = BATTLE_STATE.WIN;
        } else {
            battleState = BATTLE_STATE.ENEMY_CHANGE;
        }
        StartCoroutine(OnDefeatEnemyAnim());
    }

    /// <summary>
    /// Plays the full-screen DF effect for 0.8 s and pauses 0.2 s, then runs the same number,
    /// animation and HP steps as a normal hit, without the random offset.
    /// </summary>
    private IEnumerator OnDFDamageEnemyAnim(AttackTimingGrade grade, int damage) {
        if (battleState == BATTLE_STATE.BATTLE  || battleState == BATTLE_STATE.DF) {
            mDFDamageEffect.SetActive(true);
            SoundManager.Instance.PlaySE(SoundData.SE_DFATTACK);

            yield return new WaitForSeconds(0.8f);
            mDFDamageEffect.SetActive(false);
            yield return new WaitForSeconds(0.2f);

            StartCoroutine(CreateDamageLabel(damage, grade));

            // モーションタイプをアニメーションマネージャーにセットしてアニメーションさせる
            GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "damage");

            // damage se
            SoundManager.Instance.PlaySE(SoundData.SE_E_DAMAGE);

            StartCoroutine(CalcDamage(damage));


            yield return new WaitForSeconds(0.7f);
            GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "idle");

        }
    }

    private IEnumerator OnDefeatEnemyAnim() {
        yield return new WaitForSeconds(skipRate * 1.5f);

        // Switching the effect off and on again restarts it from the beginning.
        mDefeatEffect.SetActive(false);
        mDefeatEffect.SetActive(true);
        mDefeatEffect.particleSystem.enableEmission = true;
        GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "down");
        SoundManager.Instance.PlaySE(SoundData.SE_DEFEAT);

        yield return new WaitForSeconds(skipRate * 2.5f);

        // 敵を非表示
        mEnemyList[nowEnemyIndex].SetActive(false);
        
        mDefeatEffect.particleSystem.enableEmission = false;

        yield return new WaitForSeconds(skipRate * 1.2f);

        mDefeatEffect.SetActive(false);

        // On WIN the result panel opens with the mission's EXP. Mission progress goes up by one
        // only if this is the player's current mission and its id is at most Const.MAX_MISSION, so
        // replaying older missions changes nothing.
        if (battleState == BATTLE_STATE.WIN) {
            mWinPanel.SetActive(true);
            mWinPanel.GetComponentInChildren<WinViewController>().Init(mMission.mGetEXP, mMission.mId.ToString());
            if (SystemData.Instance.p_PlayerMission == mMission.mId && mMission.mId <= Const.MAX_MISSION) {
                SystemData.Instance.p_PlayerMission++;
            }
        } else if (mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp <= 0) {
            // 現在のストックを倒した時はストックの枠を先に消す
            ChangeEnemyStockSprite(nowEnemyIndex, 2); 
            
            // 次のストックを出現させる
            nowEnemyIndex++;
            ChangeEnemyStockSprite(nowEnemyIndex, 1); 
            StartCoroutine(SummonNextEnemy());
        }
    }

    /// <summary>
    /// Reuses the win panel, switches it to its lose mode and sets the scene object named WinLabel
    /// to "LOSE".
    /// </summary>
    private IEnumerator OnLoseAnim() {
        yield return new WaitForSeconds (skipRate * 1.5f);

        mDefeatEffect.SetActive(false);

        SoundManager.Instance.PlayBGM(SoundData.BGM_LOSE);
        mWinPanel.SetActive(true);
        mWinPanel.GetComponentInChildren<WinViewController>().Lose();
        GameObject.Find("WinLabel").GetComponent<UILabel>().text = "LOSE";
    }

    public void ShowEnemy(int index) {
        mEnemyList[index].SetActive(true);
    }

    public void HideEnemy(int index) {
        mEnemyList[index].SetActive(false);
    }

    /// <summary>
    /// Leaves the battle for the "main" scene's "index" entry with an empty parameter.
    /// </summary>
    public void MoveMain() {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

        SceneManager.Instance.GoToScene("main", "index", string.Empty);

    }

    private IEnumerator SummonNextEnemy() {
        // 最後の敵になったら背景を偽装
        if (nowEnemyIndex == mEnemyList.Count - 1) {
            foreach (UISprite sprite in mBGObj.GetComponentsInChildren<UISprite>()) {
                sprite.spriteName = "Background_Boss";
            }
            SoundManager.Instance.PlayBGM(SoundData.BGM_BOSSBATTLE);
        }

        yield return new WaitForSeconds(skipRate * 1.5f);

        mBossSummonEffect.SetActive(false);
        mBossSummonEffect.SetActive(true);
        mBossSummonEffect.particleSystem.enableEmission = true;
        // With skipRate 0 the sounds are skipped as well as the waits.
        if (skipRate > 0) {
            SoundManager.Instance.PlaySE(SoundData.SE_E_SUMMON);
        }
        yield return new WaitForSeconds(skipRate * 2.5f);

        mBossSummonEffect.particleSystem.enableEmission = false;
        mEnemyList[nowEnemyIndex].SetActive(true);

        GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "idle");

        if (skipRate > 0) {
            SoundManager.Instance.PlaySE(SoundData.SE_P_DAMAGE);
            if (nowEnemyIndex == mEnemyList.Count - 1 && !GameManager.Instance.CheckEnemy2D(mEnemyList[mEnemyList.Count - 1])) {
                yield return new WaitForSeconds(skipRate * 1.5f);

                GameManager.Instance.PlayAnimations(mEnemyList[mEnemyList.Count - 1], "reload");
                SoundManager.Instance.PlaySE(SoundData.SE_E_ATTACK);
                while (GameManager.Instance.isPlayingAnimations(mEnemyList[mEnemyList.Count - 1], "reload")) {
                    yield return 0;
                }

                GameManager.Instance.PlayAnimations(mEnemyList[nowEnemyIndex], "idle");
            } else {
                yield return new WaitForSeconds(skipRate * 1.5f);
            }
        }
        
        mBossSummonEffect.SetActive(false);

        // Damage 0 resizes the enemy HP bar to the new enemy's HP, which is normally full.
        StartCoroutine(CalcDamage(0));

        // battle log
        if (isButtleLog) {
            mBattleLog.Clear();
            mBattleLog.difficulty = HexDiffList[nowEnemyIndex].mLevel;
        }

        // BATTLE is set only after the summon finishes, so the timer and hexagons stay stopped
        // until the new enemy is visible.
        battleState = BATTLE_STATE.BATTLE;
    }

    /// <summary>
    /// The intro shows the last (boss) enemy with the summon effect and reload animation, then
    /// hides it again. StartBattle then begins with enemy 0.
    /// </summary>
    private IEnumerator SummonEnemy() {
        mahoujin.SetActive(true);
        SoundManager.Instance.PlayBGM(SoundData.BGM_STORY);

        yield return new WaitForSeconds(skipRate * 1.5f);

        mBossSummonEffect.SetActive(false);
        mBossSummonEffect.SetActive(true);
        SoundManager.Instance.PlaySE(SoundData.SE_DEFEAT);

        yield return new WaitForSeconds(skipRate * 2.5f);

        mBossSummonEffect.particleSystem.enableEmission = false;
        mEnemyList[mEnemyList.Count - 1].SetActive(true);
        GameManager.Instance.PlayAnimations(mEnemyList[mEnemyList.Count - 1], "idle");
        SoundManager.Instance.PlaySE(SoundData.SE_P_DAMAGE);

        yield return new WaitForSeconds(skipRate * 1.5f);

        GameManager.Instance.PlayAnimations(mEnemyList[mEnemyList.Count - 1], "reload");
        SoundManager.Instance.PlaySE(SoundData.SE_E_ATTACK);
        while (GameManager.Instance.isPlayingAnimations(mEnemyList[mEnemyList.Count - 1], "reload")) {
            yield return 0;
        }


        yield return new WaitForSeconds(skipRate * 0.8f);

        mEnemyList[mEnemyList.Count - 1].SetActive(false);

        mBossSummonEffect.SetActive(false);

        mahoujin.SetActive(false);
        StartBattle();
    }

    /// <summary>
    /// Turns the background gray, shows the UI and enemy 0, and opens the first enemy's battle log.
    /// The state is set to START, and ShowBattleStart changes it to BATTLE when its animation ends.
    /// </summary>
    private void StartBattle() {
        SoundManager.Instance.PlayBGM(SoundData.BGM_BATTLE);
        foreach (UISprite sprite in mBGObj.GetComponentsInChildren<UISprite>()) {
            sprite.color = Color.gray;
        }

        // UIを見えるようにする
        mUIObj.SetActive(true);
        mDeckPanel.SetActive(true);
        // 敵を見えるようにする
        mEnemyList[0].SetActive(true);
        GameManager.Instance.PlayAnimations(mEnemyList[0], "idle");

        // battle log
        if (isButtleLog) {
            mBattleLog.Clear();
            mBattleLog.difficulty = HexDiffList[0].mLevel;
        }

        GameManager.Instance.FadeOut();
        battleState = BATTLE_STATE.START;
        StartCoroutine(ShowBattleStart());
    }

    /// <summary>
    /// Redraws every gauge from mPlayer.mDFpoints. For example, 50 points gives perDF 0.5, and a
    /// frame x scale of 230 gives a gauge width of (230 - 30) × 0.5 = 100.
    /// </summary>
    private void SetDFBar() {
        for (int i = 0; i < mDFBarList.Count; i++) {
            GameObject dfgage = mDFBarList[i].transform.FindChild("gage").gameObject;
            GameObject dfgageWaku = mDFBarList[i].transform.FindChild("gage_waku").gameObject;
            GameObject dfMaxEffect = mDFBarList[i].transform.FindChild("DFMAXEffect").gameObject;
            Vector3 gageBaseScale = dfgageWaku.transform.localScale;
            // The slot index is the last character of the bar's name, so this only works for
            // single-digit slots.
            int num = int.Parse(mDFBarList[i].name.Substring(mDFBarList[i].name.Length - 1, 1));
            GameObject btnWaku = mMainDeckList[num].transform.parent.Find(mMainDeckList[num].name + "_waku").gameObject;
            float perDF = mPlayer.mDFpoints[num] / 100f;
            // A full gauge makes the slot icon call OnClickDF, pulses the icon and its frame, and
            // turns on the max effect. The voice plays only when mDFChargeFlags says the slot was
            // not yet marked full.
            if (perDF >= 1) {
                perDF = 1;
                mMainDeckList[num].GetComponent<UIButtonMessage>().target = gameObject;
                mMainDeckList[num].GetComponent<UIButtonMessage>().functionName = "OnClickDF";
                // アニメーションをかける
                Hashtable table = new Hashtable();
                table.Add("x", 1.082f);
                table.Add("y", 1.082f);
                table.Add("easetype", iTween.EaseType.spring);
                table.Add("looptype", iTween.LoopType.pingPong);
                table.Add("time", 0.3f);
                iTween.ScaleBy(mMainDeckList[num], table);
                iTween.ScaleBy(btnWaku, table);
                dfgage.GetComponent<TweenColor>().enabled = true;
                dfMaxEffect.SetActive(true);
                if (!mDFChargeFlags[num]) {
                    mDFChargeFlags[num] = true;
                    SoundManager.Instance.PlayVoice(SoundData.VOICE_DIGIFUSION);
                }
            } else {
                // ゲージが満タンになっていない場合は通常表示
                mMainDeckList[num].GetComponent<UIButtonMessage>().target = null;
                mMainDeckList[num].GetComponent<UIButtonMessage>().functionName = string.Empty;
                iTween.Stop(mMainDeckList[num]);
                iTween.Stop(btnWaku);
                mMainDeckList[num].GetComponent<UISprite>().MakePixelPerfect();
                btnWaku.transform.localScale = mMainDeckList[num].transform.localScale;
                btnWaku.GetComponent<UISprite>().MakePixelPerfect();
                dfgage.GetComponent<TweenColor>().enabled = false;
                dfgage.GetComponent<UISprite>().color = Color.white;
                dfMaxEffect.SetActive(false);
            }
            dfgage.setScale((gageBaseScale.x - 30) * perDF, gageBaseScale.y, gageBaseScale.z);
        }
    }

    public void OnClickDF(GameObject obj) {
        // The clicked object's name must end in the main slot digit, for example main_1 gives slot
        // 1. The click does nothing outside BATTLE.
        Log.d("click " + obj.name.Substring(obj.name.Length - 1, 1));
        if (battleState == BATTLE_STATE.BATTLE) {
            int num = int.Parse(obj.name.Substring(obj.name.Length - 1, 1));
            StartCoroutine(OnDFPanel(num));
        }
    }

    private IEnumerator OnDFPanel(int index) {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

        // Setting DF first stops spawning and the enemy timer, and the cleared hexagons cannot be
        // tapped while the panel is open.
        battleState = BATTLE_STATE.DF;

        ClearHexagon();
        yield return new WaitForSeconds(skipRate * 0.5f);
        mDFPanel.SetActive(true);
        mEnemyAttacTimeLabel.SetActive(false);

        DFViewController DFcon = mDFPanel.GetComponentInChildren<DFViewController>();
        // The panel is set up with the id of the main-deck member in the clicked slot. The
        // coroutine then checks isDF every frame until the panel's interaction ends.
        DFcon.Init(SystemData.Instance.p_DeckData.GetMainDeckDataByIndex(index).mId);
        while (DFcon.isDF == true) {
            yield return new WaitForSeconds(skipRate * 0);
        }

        mDFPanel.SetActive(false);

        // A confirmed DF deals the fixed p_DfAtk damage with a 0.8 grade coefficient. It resets
        // that slot's points and voice flag, and the 2 s wait lets the attack animation finish
        // before the state is restored.
        if (DFcon.isCancel == false) {
            int damage = SystemData.Instance.p_DfAtk;
            // ATのDFではFEVER発生なし(Gradeを最大以下にする)
            isDfAttack = true;
            AttackTimingGrade grade = new AttackTimingGrade(0.8f);
            mPlayer.mDFpoints[index] = 0;
            SetDFBar();
            mDFChargeFlags[index] = false;
            StartCoroutine(OnDFDamageEnemyAnim(grade, damage));
            yield return new WaitForSeconds(2f);
        }
        mEnemyAttacTimeLabel.SetActive(true);
        isDfAttack = false;
        // If the enemy was defeated during the DF attack, the state is already WIN or ENEMY_CHANGE
        // and is left unchanged.
        if (battleState == BATTLE_STATE.DF) { // DF中のみ遷移
            battleState = BATTLE_STATE.BATTLE;
        }
    }

    /// <summary>
    /// Plays the start banner: the back grows in vertically while the label pops in. The label is
    /// enlarged 2.5×, swapped to a second sprite and popped in and enlarged again, and finally the
    /// back collapses. Only then does the state become BATTLE.
    /// </summary>
    public IEnumerator ShowBattleStart() {
        battleStartPanel.SetActive(false);
        yield return new WaitForSeconds(skipRate * 1f);
        battleStartPanel.SetActive(true);

        UISprite back = battleStartPanel.transform.FindChild("back").GetComponent<UISprite>();
        UISprite labelObj = battleStartPanel.transform.FindChild("labelObj").GetComponent<UISprite>();

        Vector3 defaultBackScale = back.transform.localScale;
        Vector3 defaultlabelObjScale = labelObj.transform.localScale;
        

        back.spriteName = "BattleStartEffect_1";
        // AddComponent adds a new TweenScale each time this coroutine runs. Both tweens use the
        // stored default scales multiplied by Const.DEVICE_SCALE_WIDTH.
        back.gameObject.AddComponent<TweenScale>();
        TweenScale tweenScale = back.gameObject.GetComponent<TweenScale>();
        tweenScale.duration = 0.2f;
        tweenScale.from = new Vector3(defaultBackScale.x * Const.DEVICE_SCALE_WIDTH, 0, 1);
        tweenScale.to = new Vector3(defaultBackScale.x * Const.DEVICE_SCALE_WIDTH, defaultBackScale.y * Const.DEVICE_SCALE_WIDTH, 1);
        tweenScale.eventReceiver = gameObject;
        tweenScale.Play(true);

        labelObj.spriteName = "BattleStartEffect_4";
        labelObj.gameObject.AddComponent<TweenScale>();
        TweenScale tweenScale_label = labelObj.gameObject.GetComponent<TweenScale>();
        tweenScale_label.duration = 0.2f;
        tweenScale_label.from = new Vector3(0, 0, 1);
        tweenScale_label.to = new Vector3(defaultlabelObjScale.x * Const.DEVICE_SCALE_WIDTH, defaultlabelObjScale.y * Const.DEVICE_SCALE_WIDTH, 1);
        tweenScale_label.eventReceiver = gameObject;
        tweenScale_label.Play(true);

        // With && the wait ends as soon as either tween finishes. Both last 0.2 s, so they end
        // together.
        while(tweenScale.tweenFactor < 1 && tweenScale_label.tweenFactor < 1) {
            yield return new WaitForSeconds(skipRate * 0);
        }

        SoundManager.Instance.PlaySE(SoundData.SE_SUCCESS);

        yield return new WaitForSeconds(skipRate * 0.5f);

        tweenScale_label.Reset();
        tweenScale_label.from = tweenScale_label.to;
        tweenScale_label.to = tweenScale_label.from * 2.5f; //to * 2.5 とすると2回とも拡大率が違ってしまう為 from * 2.5f に変更
        tweenScale_label.duration = 0.2f;
        tweenScale_label.Play(true);

        while (tweenScale_label.tweenFactor < 1) {
            yield return new WaitForSeconds(skipRate * 0);
        }

        labelObj.spriteName = "BattleStartEffect_7";

        tweenScale_label.Reset();
        tweenScale_label.duration = 0.2f;
        tweenScale_label.from = new Vector3(0, 0, 1);
        tweenScale_label.to = new Vector3(defaultlabelObjScale.x * Const.DEVICE_SCALE_WIDTH, defaultlabelObjScale.y * Const.DEVICE_SCALE_WIDTH, 1);
        tweenScale_label.eventReceiver = gameObject;
        tweenScale_label.Play(true);

        while (tweenScale_label.tweenFactor < 1) {
            yield return new WaitForSeconds(skipRate * 0);
        }

        SoundManager.Instance.PlaySE(SoundData.SE_SUCCESS);

        yield return new WaitForSeconds(skipRate * 0.5f);

        tweenScale_label.Reset();
        tweenScale_label.from = tweenScale_label.to;
        tweenScale_label.to = tweenScale_label.from * 2.5f;
        tweenScale_label.duration = 0.2f;
        tweenScale_label.Play(true);

        while (tweenScale_label.tweenFactor < 1) {
            yield return new WaitForSeconds(skipRate * 0);
        }

        // After the label is hidden, the back is tweened from its full height down to a height of
        // 0.
        labelObj.gameObject.SetActive(false);

        tweenScale.Reset();
        tweenScale.duration = 0.2f;
        tweenScale.from = tweenScale.to;
        tweenScale.to = new Vector3(tweenScale.to.x, 0, 1);
        tweenScale.eventReceiver = gameObject;
        tweenScale.Play(true);

        while (tweenScale.tweenFactor < 1) {
            yield return new WaitForSeconds(skipRate * 0);
        }

        yield return new WaitForSeconds(skipRate * 0.5f);

        battleStartPanel.SetActive(false);

        battleState = BATTLE_STATE.BATTLE;

    }

    /// <summary>
    /// Pausing is accepted only from BATTLE. The state changes at once, so the enemy timer stops
    /// before the panel appears 0.5 s later.
    /// </summary>
    public void OnPauseBattle() {
        if (battleState == BATTLE_STATE.BATTLE) {
            battleState = BATTLE_STATE.PAUSE;
            StartCoroutine(OnPauseCoroutine());
        }
    }

    public void OffPauseBattle() {
        if (battleState == BATTLE_STATE.PAUSE) {
            StartCoroutine(OffPauseCoroutine());
        }
    }

    public IEnumerator OnPauseCoroutine() {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
        // Hexagons are removed so the board cannot be tapped or seen while the pause panel is
        // shown.
        ClearHexagon();
        yield return new WaitForSeconds(skipRate * 0.5f);
        mPausePanel.SetActive(true);
    }

    public IEnumerator OffPauseCoroutine() {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
        yield return new WaitForSeconds(skipRate * 0.5f);
        mPausePanel.SetActive(false);
        // Resuming always returns to BATTLE, which restarts spawning and the enemy timer.
        battleState = BATTLE_STATE.BATTLE;
    }

    public void OnRetireButton() {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
        CheckRetireForPause(true);
    }

    public void OffRetireButton() {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
        CheckRetireForPause(false);
        
    }

    public void OnRetireSubmitButton(GameObject obj) {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
        StartCoroutine(MoveRetire());
        
    }

    private IEnumerator MoveRetire() {
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.FadeInBlack();
        yield return new WaitForSeconds(0.5f);
        // Retiring fades to black and opens the mission scene's "start" entry with the current
        // mission id. Retrying below reloads the battle scene with the same id.
        SceneManager.Instance.GoToScene("mission", "start", SystemData.Instance.p_MissionID);
    }

    public void OnRetryButton(GameObject obj) {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
        StartCoroutine(MoveRetry());
    }

    private IEnumerator MoveRetry() {
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.FadeInBlack();
        yield return new WaitForSeconds(0.5f);
        SceneManager.Instance.GoToScene("battle", "index", SystemData.Instance.p_MissionID);
    }

    /// <summary>
    /// The same three pause buttons serve both layouts. With true, Back is hidden, Retire becomes
    /// YES and calls OnRetireSubmitButton, and Retry becomes NO and calls OffRetireButton. With
    /// false, the pause labels and handlers come back.
    /// </summary>
    public void CheckRetireForPause(bool isRetire) {
        if (isRetire) {
            mPausePanel.transform.FindChild("BackButton").gameObject.SetActive(false);
            mPausePanel.transform.FindChild("BackButton").GetComponent<UIButtonMessage>().functionName = "OffPauseBattle";
            mPausePanel.transform.FindChild("Label").GetComponentInChildren<UILabel>().text = "RETIRE?";
            mPausePanel.transform.FindChild("RetireButton").GetComponentInChildren<UILabel>().text = "YES";
            mPausePanel.transform.FindChild("RetireButton").GetComponent<UIButtonMessage>().target = gameObject;
            mPausePanel.transform.FindChild("RetireButton").GetComponent<UIButtonMessage>().functionName = "OnRetireSubmitButton";
            mPausePanel.transform.FindChild("RetryButton").GetComponentInChildren<UILabel>().text = "NO";
            mPausePanel.transform.FindChild("RetryButton").GetComponent<UIButtonMessage>().target = gameObject;
            mPausePanel.transform.FindChild("RetryButton").GetComponent<UIButtonMessage>().functionName = "OffRetireButton";
        } else {
            mPausePanel.transform.FindChild("BackButton").gameObject.SetActive(true);
            mPausePanel.transform.FindChild("Label").GetComponentInChildren<UILabel>().text = "PAUSE";
            mPausePanel.transform.FindChild("RetireButton").GetComponentInChildren<UILabel>().text = "RETIRE";
            mPausePanel.transform.FindChild("RetireButton").GetComponent<UIButtonMessage>().target = gameObject;
            mPausePanel.transform.FindChild("RetireButton").GetComponent<UIButtonMessage>().functionName = "OnRetireButton";
            mPausePanel.transform.FindChild("RetryButton").GetComponentInChildren<UILabel>().text = "RETRY";
            mPausePanel.transform.FindChild("RetryButton").GetComponent<UIButtonMessage>().target = gameObject;
            mPausePanel.transform.FindChild("RetryButton").GetComponent<UIButtonMessage>().functionName = "OnRetryButton";
        }
    }

    /// <summary>
    /// Type 0 is "before", 1 is "now" and 2 is "after", using sprite names numbered num + 1. The
    /// boss icon, at the last index of mEnemyDecks, only changes for type 1.
    /// </summary>
    public void ChangeEnemyStockSprite(int num, int type) {
        bool isBossEnemy = false;
        if (num == mEnemyDecks.Count - 1) {
            isBossEnemy = true;
        }

        switch (type) {
            case 0: // 次の敵 灰色状態
                if (!isBossEnemy) {
                    mEnemyDecks[num].GetComponent<UISprite>().spriteName = "Enemy_Before" + (num + 1);
                }
                break;
            case 1: // 今の敵 金色状態
                if (!isBossEnemy) {
                    mEnemyDecks[num].GetComponent<UISprite>().spriteName = "Enemy_Now" + (num + 1);
                } else {
                    mEnemyDecks[num].GetComponent<UISprite>().spriteName = "Boss_Now";
                }
                break;
            case 2: // 過去の敵 消えた状態
                if (!isBossEnemy) {
                    mEnemyDecks[num].GetComponent<UISprite>().spriteName = "Enemy_After" + (num + 1);
                }
                break;
        }

    }

    /// <summary>
    /// Attribute 0 is strong against 1, 1 against 2, and 2 against 0, giving ×1.2 when strong and
    /// ×0.8 the other way. Equal attributes, and any pair involving a value outside 0..2, give ×1.
    /// </summary>
    public float GetAttributeEffect(int atr_1, int atr_2) {
        float retRate = 1;
        if (atr_1 == 0) {
            // 津メ道具
            if (atr_2 == 1) {
                retRate = 1.2f;
            } else if (atr_2 == 2) {
                retRate = 0.8f;
            }
        } else if (atr_1 == 1) {
            // 剣道具
            if (atr_2 == 0) {
                retRate = 0.8f;
            } else if (atr_2 == 2) {
                retRate = 1.2f;
            }
        } else if (atr_1 == 2) {
            // 風道具
            if (atr_2 == 0) {
                retRate = 1.2f;
            } else if (atr_2 == 1) {
                retRate = 0.8f;
            }
        }

        return retRate;
    }

    private int getDamage(int atk, int def)
    {
        float randomDamage = Random.Range(0f, 1f);
       
        // atk / 2 and def / 4 are integer divisions, and the random part adds up to a quarter of
        // atk. For example, atk 100, def 40 and random 0.5 give 50 - 10 + 12.5 = 52.5, which
        // returns 52.
        float damage = (atk / 2) - (def / 4) + (atk * randomDamage / 4);
        // When defense outweighs attack, only the random quarter is kept. For example, atk 20, def
        // 100 and random 0.6 give 3. This can be 0, which callers raise to 1.
        if (damage <= 1) {
            damage = atk * randomDamage / 4;
        }
        return (int)damage; 
         
    }

    private int getPenaltyDamage() {
        float damage = mPlayer.mMaxHp * 0.04f;
        return (int)damage;
    }

    /// <summary>
    /// Disabling also grays the sprite, so the button looks inactive as well as refusing clicks.
    /// </summary>
    private void setActivePauseButton(bool isActive) {
        if (isActive) {
            PauseButton.GetComponentInChildren<UISprite>().color = Color.white;
            PauseButton.GetComponent<UIImageButton>().isEnabled = true;
        } else {
            PauseButton.GetComponentInChildren<UISprite>().color = Color.gray;
            PauseButton.GetComponent<UIImageButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// In debug mode, shows the raw HP of the player and the current enemy every frame, hidden
    /// during DF. Without debug mode both labels stay hidden.
    /// </summary>
    private void showHPForDebug() {
        if(SystemData.Instance.m_bDebugFlag){
            if (battleState == BATTLE_STATE.DF) {
                debugPlayerHPLabel.SetActive(false);
                debugEnemyHPLabel.SetActive(false);
            } else {
                debugPlayerHPLabel.SetActive(true);
                debugEnemyHPLabel.SetActive(true);
                debugPlayerHPLabel.GetComponent<UILabel>().text = mPlayer.mNowHp.ToString();
                debugEnemyHPLabel.GetComponent<UILabel>().text = mEnemyList[nowEnemyIndex].GetComponent<EnemyController>().mEnemy.mNowHp.ToString();
            }
        } else {
            debugPlayerHPLabel.SetActive(false);
            debugEnemyHPLabel.SetActive(false);
        }
    }

    /// <summary>
    /// In debug mode, a copy of the grade label is made at the template's position for 0.5 s, so
    /// quick taps can overlap. Otherwise the template is hidden.
    /// </summary>
    private IEnumerator showGradeForDebug(string grade) {
        if (SystemData.Instance.m_bDebugFlag) {
            GameObject tmpGrade = Instantiate(debugGradeLabel) as GameObject;
            debugGradeLabel.transform.parent.gameObject.setTranslateObject(tmpGrade);
            tmpGrade.transform.localPosition = debugGradeLabel.transform.localPosition;
            tmpGrade.SetActive(true);
            tmpGrade.GetComponent<UILabel>().text = grade;
            yield return new WaitForSeconds(0.5f);
            Destroy(tmpGrade);
        } else {
            debugGradeLabel.SetActive(false);
        }
    }

    private void skipEffectForDebug() {
        if (SystemData.Instance.m_bDebugFlag) {
            // Holding the mouse button outside BATTLE and DF sets skipRate to 0, cutting out most
            // animation waits. Entering BATTLE or DF sets it back to 1.
            if (battleState != BATTLE_STATE.BATTLE && battleState != BATTLE_STATE.DF) {
                if (skipRate > 0 && Input.GetMouseButton (0)) {
                    skipRate = 0;
                }
            }
            else {
                if (skipRate == 0) {
                    skipRate = 1;
                }
            }
        }
    }
    
    private void Load(string digimonID) {
        // Builds a jar:file URL to a .unity3d bundle inside the application's data path under
        // assets/android. LoadFromCacheOrDownload is called with version 1, so a cached copy of
        // that version is used when present.
        url = "jar:file://" + Application.dataPath + "!/assets/android/" + digimonID + ".unity3d";
        www = WWW.LoadFromCacheOrDownload(url, 1);
        StartCoroutine(LoadCoroutine());
    }

    private IEnumerator LoadCoroutine() {

        Log.d("Loading " + url);
        yield return www;
        Log.d("Loaded " + url);

        AssetBundle assetBundle = www.assetBundle;
        // The bundle's main asset is placed under this object at y -50 and z -400 with 200 × 200
        // scale, then appended to mEnemyList after the enemies built in Init.
        GameObject obj = (GameObject)Instantiate(assetBundle.mainAsset);
        float posX = obj.transform.position.x;
        float posY = -50f;
        float posZ = -400f;
        float scaleX = 200;
        float scaleY = 200;
        float scaleZ = 1;
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = new Vector3(posX, posY, posZ);
        obj.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);

        mEnemyList.Add(obj);
        Log.d(obj);
    }

}
