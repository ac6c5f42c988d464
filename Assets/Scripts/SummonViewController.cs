/*
 * Runs a summon screen that either scans for a code and reveals the matching character, or shows a
 * given character directly. Init starts the scan path: it prepares the Summon component,
 * instantiates the scan world and polls mSummon.mSummonFlg each frame until it is set. It then
 * fades to white and loads the character. Show skips scanning and loads the character named by its
 * argument. LoadDigimon builds the panel, a 3D model or a 2D sprite fallback, and the effect;
 * ShowSummonDigimon then plays the reveal and enables touch rotation and scaling. The back button
 * waits, fades to black and picks the next scene from isSummon and the tutorial flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SummonViewController : MonoBehaviour
{
    /// <summary>
    /// LOAD and SUMMON_LOAD are waiting states with no per-frame work; SCAN polls for a scan
    /// result, SUMMON allows rotation, and SCALE holds while the slider is dragged until the mouse
    /// is released.
    /// </summary>
    public enum SUMMON_STATE
    {
		NONE,
        LOAD,
        SCAN,
        SUMMON_LOAD,
        SUMMON,
        SCALE,
    }

    public GameObject mScanWorld;
    public Summon mSummon;

    public GameObject mSummonPanel;
    public GameObject mSummonUI;

    public GameObject mDGPopList;
    public GameObject mDGSlider;
    public GameObject mBGSprite;
    public GameObject mTouchNoSprite;
    public GameObject mSummonBackButton;
    GameObject mBackButton;
    GameObject mActionButton;

    /// <summary>
    /// sx and sy hold the press position and dx and dy the current one; tx, the horizontal drag
    /// distance, drives rotation after division by xspeed.
    /// </summary>
    float sx;
    float sy;
    float dx;
    float dy;
    float tx;
    float ty;
    float xspeed = 20f;
    float yspeed = 100f;

    public GameObject mSummonEffect;
    public GameObject mDigimon;
    /// <summary>
    /// Model scale taken before the 1.5x enlargement; OnSliderChange scales from it.
    /// </summary>
    public Vector3 defaltScale = Vector3.zero;

    /// <summary>
    /// Parsed from Init's argument; false makes Summon run without a card.
    /// </summary>
    bool isCard = true;

    public string summonId;

    /// <summary>
    /// True on the scan path (Init) and false on the direct path (Show); it decides whether
    /// LoadDigimon resolves and records the id, and where MoveMain goes.
    /// </summary>
    bool isSummon = false;
    bool isClicked = false;
    public Shader hologram;

    static public string sInputCode = string.Empty;

    SUMMON_STATE state = SUMMON_STATE.NONE;

    /// <summary>
    /// bool.Parse throws unless param reads True or False, case-insensitively.
    /// </summary>
    public void Init(string param)
    {
        isSummon = true;
        isCard = bool.Parse(param);

        state = SUMMON_STATE.LOAD;

        mBGSprite.transform.parent.gameObject.SetActive(true);
        mSummonBackButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        mSummonBackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";

        StartCoroutine(this.LoadWorld());
    }

    /// <summary>
    /// Direct path: summonId is taken as given, so LoadDigimon skips the code lookup and saving.
    /// </summary>
    public void Show(string param)
    {
        isSummon = false;
        mBGSprite.transform.parent.gameObject.SetActive(false);

        state = SUMMON_STATE.SUMMON_LOAD;

        summonId = param;

        Log.d("Show " + param);

        LoadDigimon();
    }

    void Update ()
    {
        switch (state)
        {
            case SUMMON_STATE.LOAD:
                break;

            case SUMMON_STATE.SCAN:

                CheckScanResult();

                break;

            case SUMMON_STATE.SUMMON_LOAD:
                break;

            case SUMMON_STATE.SUMMON:

                RotateModel();
                break;

            case SUMMON_STATE.SCALE:

                // Goes back to SUMMON on release, so rotation does not run while the slider is
                // being dragged.
                if(Input.GetMouseButtonUp(0))
                {
                    state = SUMMON_STATE.SUMMON;
                }

                break;
        }
    }

    /// <summary>
    /// All its work runs in one frame; the single yield only makes it a coroutine. mScanWorld is
    /// replaced by its instance.
    /// </summary>
    IEnumerator LoadWorld()
    {
        mBGSprite.transform.parent.gameObject.SetActive(true);

        mSummon.Init();

        if (!isCard)
        {
            mSummon.SetWithoutCard();
        }

        Log.d(mSummon.BGSprite);

        mScanWorld = Instantiate(mScanWorld) as GameObject;

        state = SUMMON_STATE.SCAN;

        yield return null;
    }

    void CheckScanResult()
    {
        if(mSummon.mSummonFlg)
        {
            StartCoroutine(this.LoadDigimonCorutine());
        }
    }

    IEnumerator LoadDigimonCorutine()
    {
        // Set before the first yield, which runs inside StartCoroutine, so the SCAN poll stops at
        // once and the coroutine starts only once.
        state = SUMMON_STATE.SUMMON_LOAD;

        // A 1 s pause, a white fade, 0.5 s more, then the scan UI is hidden and the character
        // loaded while the screen is white.
        yield return new WaitForSeconds(1.0f);

        Log.d("ホワイトアウト");
        GameManager.Instance.FadeInWhite();
        yield return new WaitForSeconds(0.5f);

        mBGSprite.transform.parent.gameObject.SetActive(false);
        LoadDigimon();
        HydeScanObject();
    }

    /// <summary>
    /// Deactivates as well as destroys each Scan-tagged object, because Destroy takes effect only
    /// at the end of the frame while SetActive hides it at once.
    /// </summary>
    void HydeScanObject()
    {
        GameObject[] obj = GameObject.FindGameObjectsWithTag("Scan");

        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].SetActive(false);
            Destroy(obj[i]);
        }
    }

    void LoadDigimon()
    {
        // On the scan path the id comes from the scanned code; a first-time id is added to owned,
        // obtained and summoned lists and saved, and a repeat id is not added again.
        if(isSummon)
        {
            summonId = SummonChecker.GetSummonIdForCode(mSummon.mInputCode);
            if(!SystemData.Instance.p_SummonData.Contains(summonId))
            {
                SystemData.Instance.p_HaveData.AddHaveDeck( summonId);
                SystemData.Instance.p_GetData.AddHaveDeck(summonId);
                SystemData.Instance.p_SummonData.Add(summonId);
                
                GameData.Save();
            }
        }

        // Replaces the prefab reference with its instance, parented beside this controller with
        // zero position and unit scale.
        mSummonPanel = Instantiate(mSummonPanel) as GameObject;
        mSummonPanel.transform.parent = this.gameObject.transform.parent;
		mSummonPanel.transform.localPosition = Vector3.zero;
		mSummonPanel.transform.localScale = Vector3.one;

        // Popup List, Slider and BackButton are found by name, so they must exist under those
        // names once the panel is instantiated.
        mDGPopList = GameObject.Find("Popup List");

        // The animation picker shows only in debug mode; each item is an animation name passed to
        // PlayAnimations through OnSelectionChange.
        if (SystemData.Instance.m_bDebugFlag)
        {
            UIPopupList list = mDGPopList.GetComponent<UIPopupList>();
            list.eventReceiver = this.gameObject;
            list.items.Clear();
            list.items.Add( "idle");
            list.items.Add("attack");
            list.items.Add("damage");
            list.items.Add("down");
            list.items.Add("reload");
            list.items.Add("collection");
            list.selection = list.items[0];
        }
        else
        {
            mDGPopList.SetActive(false);
        }

        mDGSlider = GameObject.Find("Slider");
        mDGSlider.GetComponent<UISlider>().eventReceiver = this.gameObject;
        // 0.5 is the neutral slider value: in OnSliderChange it gives a factor of 1.0, which keeps
        // the 1.5x display size.
        mDGSlider.GetComponent<UISlider>().sliderValue = 0.5f;

        mBackButton = GameObject.Find("BackButton");
        mBackButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        mBackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";

        // With no model under Models/summonId, Resources.Load returns null and Instantiate throws,
        // which lands in the catch and sends the character down the 2D path.
        try
        {
            mDigimon = Instantiate(Resources.Load("Models/" + summonId)) as GameObject;
            defaltScale = mDigimon.transform.localScale;
        }
        catch
        {
            Log.d("3Dなし");
            mDigimon = null;
        }

        if (mDigimon != null)
        {
            // The model sits 250 units below and 500 along z from the panel origin, drawn at 1.5
            // times its prefab scale.
            Vector3 pos = new Vector3(0, -250, 500);
            Vector3 scale = mDigimon.transform.localScale;

            mDigimon.transform.parent = mSummonPanel.transform;
            mDigimon.transform.localPosition = pos;
            mDigimon.transform.localScale = new Vector3(scale.x * 1.5f, scale.y * 1.5f, scale.z * 1.5f);
        }
        else
        {
            // 2D fallback: a UISprite object whose 2D_ name prefix ShowSummonDigimon checks to
            // skip the shader and animation steps; the Mahoujin child, animation picker and size
            // slider are hidden.
            mDigimon = new GameObject();
            mDigimon.AddComponent<UISprite>();
            mDigimon.name = "2D_" + summonId;

            CustomTransform.setTranslateObject(mSummonPanel, mDigimon);
            CustomTransform.setScale(mDigimon, 640, 640, 1);

            GameManager.Instance.ChangeDetailSprite(mDigimon, summonId);

            mSummonPanel.transform.FindChild("Mahoujin").gameObject.SetActive(false);
            mDGPopList.SetActive(false);
            mDGSlider.SetActive(false);
        }

		// Both the model and the sprite get the controller and start idle, but stay hidden until
		// the reveal.
		mDigimon.AddComponent<SummonDigimonController>();
		mDigimon.GetComponent<SummonDigimonController>().OnActionIdle();

        mBackButton.SetActive(false);
        mDigimon.SetActive(false);

        mSummonEffect = Instantiate(mSummonEffect) as GameObject;
        Vector3 effectscale = mSummonEffect.transform.localScale;
        mSummonEffect.transform.parent = mSummonPanel.transform;
        // The effect is placed 50 units above the character and 5 units lower in z, at twice its
        // prefab scale.
        mSummonEffect.transform.localPosition = new Vector3(0, mDigimon.transform.localPosition.y + 50, mDigimon.transform.localPosition.z - 5);
        mSummonEffect.transform.localScale = new Vector3(effectscale.x * 2, effectscale.y * 2, effectscale.z * 2);
        mSummonEffect.SetActive(false);

        GameManager.Instance.FadeOut();

        StartCoroutine(this.ShowSummonDigimon());
    }

    /// <summary>
    /// Reveal sequence: effect and sound, 1.5 s, then for 3D models a hologram fade-in, emission
    /// stop, reload animation, voice or success sound, dimmed background, idle animation, back
    /// button and tap-to-attack, ending in SUMMON.
    /// </summary>
    IEnumerator ShowSummonDigimon()
    {
        SoundManager.Instance.PlaySE(SoundData.SE_SUMMON);
        mSummonEffect.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        mDigimon.SetActive(true);
        Shader holoshader = hologram;
        Log.d(holoshader);

        // Each material's shader is stored in renderer-then-material order, so the restore loop,
        // walking the same order, can put each one back by index.
        List<Shader> baseshaderList = new List<Shader>();
		
        if(mDigimon.name.Substring(0, 3)!= "2D_")
        {
            foreach (Renderer r in mDigimon.GetComponentsInChildren<Renderer>())
            {
                foreach (Material m in r.materials)
                {
                    Log.d(r.name + " shader " + m.shader.name);

                    baseshaderList.Add(Shader.Find(m.shader.name));
                }
            }

            foreach (Renderer r in mDigimon.GetComponentsInChildren<Renderer>())
            {
                foreach (Material m in r.materials)
                {
                    m.shader = holoshader;
                }
            }
            // Twenty steps 0.1 s apart raise rim, brightness and diffuse from 0 to 0.95 (i *
            // 0.05), about 2 s in all.
            for (int i = 0; i < 20; i++)
            {
                foreach (Renderer r in mDigimon.GetComponentsInChildren<Renderer>())
                {
                    foreach (Material m in r.materials)
                    {
                        m.SetFloat("_RimPower", i * 0.05f);
                        m.SetFloat("_Brightness", i * 0.05f);
                        m.SetFloat("_DiffuseAmount", i * 0.05f);
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }

            // Then ten steps raise _ClipPower from 200 to 380 in steps of 20, about 1 s.
            for (int i = 0; i < 10; i++)
            {
                foreach (Renderer r in mDigimon.GetComponentsInChildren<Renderer>())
                {
                    foreach (Material m in r.materials)
                    {
                        m.SetFloat("_ClipPower", 200 + i * 20);
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }

            Log.d("baseshaderList.count" + baseshaderList.Count);
            int index = 0;
            // index must follow the same material count as the saving loop; materials added or
            // removed in between would shift the mapping.
            foreach (Renderer r in mDigimon.GetComponentsInChildren<Renderer>())
            {
                foreach (Material m in r.materials)
                {
                    m.shader = baseshaderList[index];

                    index++;
                }
            }
        }

        SoundManager.Instance.PlaySE(SoundData.SE_P_DAMAGE);
        yield return new WaitForSeconds(0.5f);

        // Stops new particles while those already emitted live out.
        mSummonEffect.particleSystem.enableEmission = false;

        yield return new WaitForSeconds(1.0f);

        if (mDigimon.name.Substring(0, 3) != "2D_")
        {
            GameManager.Instance.PlayAnimations(mDigimon, "reload");
            SoundManager.Instance.PlaySE(SoundData.SE_E_ATTACK);
            // Waits frame by frame until the reload animation ends, so the voice follows it.
            while (GameManager.Instance.isPlayingAnimations(mDigimon, "reload"))
            {
                yield return 0;
            }
        }
        
        // Characters with an entry in VOICE_DICTIONARY play their voice; others get the success
        // sound.
        if (SoundData.VOICE_DICTIONARY.ContainsKey(summonId))
        {
            SoundManager.Instance.PlayVoice(SoundData.VOICE_DICTIONARY[summonId]);
        }
        else
        {
            SoundManager.Instance.PlaySE(SoundData.SE_SUCCESS);
        }

        foreach (UISprite sprite in mSummonPanel.transform.FindChild("BGPanel").GetComponentsInChildren<UISprite>())
        {
            sprite.color = Color.gray;
        }

        GameManager.Instance.PlayAnimations(mDigimon, "idle");
        Log.d("idle");

        mBackButton.SetActive(true);

        // From here a tap on the character sends OnActionAttack to the character object itself.
        mDigimon.AddComponent<UIButtonMessage>();
        mDigimon.GetComponent<UIButtonMessage>().target = mDigimon;
        mDigimon.GetComponent<UIButtonMessage>().functionName = "OnActionAttack";

        state = SUMMON_STATE.SUMMON;
    }

    /// <summary>
    /// Only non-2D characters rotate. Rotation uses the distance from the press point, not from the
    /// last frame, so holding 200 pixels left of the start turns the model 10 degrees every frame
    /// (200 / 20).
    /// </summary>
    void RotateModel()
    {
        if (!GameManager.Instance.CheckEnemy2D(mDigimon))
        {
            if (Input.GetMouseButtonDown(0))
            {
                sx = Input.mousePosition.x;
                sy = Input.mousePosition.y;
            }

            if (Input.GetMouseButton(0))
            {
                dx = Input.mousePosition.x;
                dy = Input.mousePosition.y;

                tx = sx - dx;
                ty = sy - dy;

                mDigimon.transform.Rotate(0, tx / xspeed, 0);
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s, fades to black and waits 0.5 s. The scan path goes to main with the back flag;
    /// the direct path clears the tutorial flag and goes to main, or returns to the previous
    /// scene's detail view for summonId.
    /// </summary>
    IEnumerator MoveMain()
    {
        yield return new WaitForSeconds(0.5f);

        GameManager.Instance.FadeInBlack();

        yield return new WaitForSeconds(0.5f);

        if (isSummon)
        {
            SystemData.Instance.p_BackFlg = true;
            SceneManager.Instance.GoToScene("main", "index", string.Empty);
        }
        else
        {
            if (SystemData.Instance.p_TutorialFlg)
            {
                SystemData.Instance.p_TutorialFlg = false;
                SceneManager.Instance.GoToScene("main", "index", string.Empty);
            }
            else
            {
                SceneManager.Instance.GoToScene(SceneManager.Instance.getPrevScene(), "detail", summonId);
            }
        }
    }

    /// <summary>
    /// Acts on the first press only; it hides scan objects in case scanning is still running and
    /// swaps the button sprite to its _Push variant.
    /// </summary>
    public void OnBackButton(GameObject obj)
    {
        if (!isClicked)
        {
            isClicked = true;
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            HydeScanObject();

            obj.GetComponentInChildren<UISprite>().spriteName = obj.GetComponentInChildren<UISprite>().spriteName + "_Push";
            StartCoroutine(this.MoveMain());
        }
    }

    /// <summary>
    /// Event from the debug popup list; the item string is used as the animation name.
    /// </summary>
    public void OnSelectionChange(string item)
    {
        Log.d(item);
        GameManager.Instance.PlayAnimations(mDigimon, item);
    }

    void test()
    {
        Log.d("あいや");
    }

    /// <summary>
    /// Enters SCALE so rotation pauses until release. Scale is defaltScale * 1.5 * (stepValue +
    /// 0.5): 0 gives 0.75x the prefab, 0.5 gives 1.5x, 1 gives 2.25x.
    /// </summary>
    void OnSliderChange(float stepValue)
    {
        state = SUMMON_STATE.SCALE;

        if (mDigimon != null)
        {
            if (!GameManager.Instance.CheckEnemy2D(mDigimon))
            {
                mDigimon.transform.localScale = (defaltScale * 1.5f) * (stepValue + 0.5f);
            }
        }
    }
}
