/*
 * Shows the detail screen for one collected entry. Init loads the DigimonData whose ID is stored
 * in SystemData.Instance.mSelectDetailDigimonID. It fills the sprite, name and stat labels, a ○/×
 * fusion mark and an attribute icon, then wires two scene buttons into Buttons. Navigation state
 * lives in the static JogDialTest fields: Init resets them, and Update reads them every frame to
 * scale the cursor and to point buttonDesigner's message at OnSummonButton or OnBackButton. The
 * touch handlers share the isClicked latch, so only the first press plays the enter sound and
 * starts a coroutine that changes scene after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionDetailViewController : MonoBehaviour {

    private List<DigimonData> mDigimonHaveList = new List<DigimonData>();

    //選択したデジモンインデックス
    public int mSelectHaveIndex;

    //詳細デジモン
    public GameObject mDetailSprite;
    public GameObject mDetail3DIconSprite;
    public GameObject mDetailNameLabel;
    public GameObject mDetailHPLabel;
    public GameObject mDetailATKLabel;
    public GameObject mDetailDEFLabel;
    public GameObject mDetailDFLabel;

    public GameObject mDetailAttributeIcon;

    public DigimonData mDigimonData;

    public bool isInit;

    public bool isClicked;

    /// <summary>
    /// Starts at NONE, so Update does nothing until Init has run. Init sets LOAD while it builds
    /// the screen and DECK once it has finished.
    /// </summary>
    private COLLECTION_DETAIL_STATE state;

    public List<GameObject> Buttons = new List<GameObject>();

    public GameObject buttonDesigner;

    public enum COLLECTION_DETAIL_STATE
    {
        NONE,
        LOAD,
        DECK
    }

    public void Init()
    {
        state = COLLECTION_DETAIL_STATE.LOAD;

        mDigimonData = DataBase.GetDigimonData(SystemData.Instance.mSelectDetailDigimonID);

        Log.d("mSelectDetailDigimonID " + SystemData.Instance.mSelectDetailDigimonID);

        GameManager.Instance.ChangeDetailSprite(mDetailSprite, mDigimonData.mId);

        // The stored name holds literal backslash-n pairs. Replacing them with real newlines lets
        // the label break lines, and the result is assigned back to mDigimonData.mDigimonName.
        mDigimonData.mDigimonName = mDigimonData.mDigimonName.Replace("\\n", "\n");
        mDetailNameLabel.GetComponent<UILabel>().text = mDigimonData.mDigimonName;
        mDetailHPLabel.GetComponent<UILabel>().text = mDigimonData.mHp.ToString();
        mDetailATKLabel.GetComponent<UILabel>().text = mDigimonData.mAtk.ToString();
        mDetailDEFLabel.GetComponent<UILabel>().text = mDigimonData.mDef.ToString();

        // The fusion mark defaults to ×. It becomes ○ for the ID DF-070, even with an empty fusion
        // list, or whenever SearchDigiFusionList returns at least one entry for this ID.
        string dfLabelText = "×";

        List<DigiFusionData> fusionList = SystemData.Instance.SearchDigiFusionList(mDigimonData.mId);

        if (mDigimonData.mId == "DF-070")
        {
            dfLabelText = "○";
        }
        else if (fusionList.Count > 0)
        {
            dfLabelText = "○";
        }

        mDetailDFLabel.GetComponent<UILabel>().text = dfLabelText;

        // The 3D icon is only ever hidden here. When mis3D is true it keeps whatever active state
        // it has in the scene.
        if (!mDigimonData.mis3D) mDetail3DIconSprite.SetActive(false);

        // mContribution values 0, 1 and 2 each select one sprite name. Any other value leaves the
        // icon as it is set in the scene.
        if (mDigimonData.mContribution == 0)
            mDetailAttributeIcon.GetComponent<UISprite>().spriteName = "Object_Dragon";
        else if (mDigimonData.mContribution == 1)
            mDetailAttributeIcon.GetComponent<UISprite>().spriteName = "Object_Kouki";
        else if (mDigimonData.mContribution == 2)
            mDetailAttributeIcon.GetComponent<UISprite>().spriteName = "Object_Nature";

        // Order matters: ShowButton is index 0 and BackButton is index 1. Update relies on this
        // when it maps sArrayIndex to a handler name.
        Buttons.Clear();
        // GameObject.Find looks each button up by name in the loaded scene. If a button is absent,
        // Find returns null and the GetComponent call on it throws.
        GameObject SummonObj = GameObject.Find("ShowButton");
        SummonObj.GetComponent<UIButtonMessage>().target = this.gameObject;
        SummonObj.GetComponent<UIButtonMessage>().functionName = "OnSummonButton";
        Buttons.Add(SummonObj);

        GameObject BackObj = GameObject.Find("BackButton");
        BackObj.GetComponent<UIButtonMessage>().target = this.gameObject;
        BackObj.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
        Buttons.Add(BackObj);

        // Resets the shared jog-dial state: input is off, the cursor is on the first button, and
        // the length is set to the two buttons registered above.
        JogDialTest.sInputflag = false;
        JogDialTest.sArrayIndex = 0;
        JogDialTest.sArrayLength = Buttons.Count;

        //ここから===
        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
        // buttonDesigner is the single confirm control. Its message starts at OnSummonButton to
        // match cursor index 0.
        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSummonButton";
        CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
        //ここまで===

        GameManager.Instance.FadeOut();

        state = COLLECTION_DETAIL_STATE.DECK;
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case COLLECTION_DETAIL_STATE.LOAD:
                //初回ロード処理
                break;

            case COLLECTION_DETAIL_STATE.DECK:
                //ここから===
                CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

                // Index 0 maps to OnSummonButton and index 1 to OnBackButton. Any other index
                // keeps the previous function name. The cursor scale is reapplied every frame, not
                // only when the index changes.
                if (JogDialTest.sArrayIndex == 0)
                {
                    buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSummonButton";
                }
                else if (JogDialTest.sArrayIndex == 1)
                {
                    buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                }
                //ここまで===
                break;
        }
    }

    //タッチ処理
    private void OnSetButton(GameObject obj)
    {
        // isClicked is never cleared in this class. After the first accepted press, all three
        // handlers ignore further input.
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            // A press from DFButton keeps the current cursor index. Any other sender moves the
            // cursor onto itself; IndexOf returns -1 for a sender that is not in Buttons.
            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }


            StartCoroutine(MoveSet());
        }

    }

    private IEnumerator MoveSet()
    {
        // Waits 0.5 seconds after the press, then loads the set part of the team scene.
        yield return new WaitForSeconds(0.5f);

        //編成設定シーンへ
        SceneManager.Instance.GoToScene("team", "set");
    }

    //タッチ処理
    private void OnSummonButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }

            StartCoroutine(MoveSummon());
        }

    }

    private IEnumerator MoveSummon()
    {
        // There are two half-second waits, one before FadeInWhite and one after. The summon scene
        // therefore opens about a second after the press and receives this entry's ID as its
        // parameter.
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.FadeInWhite();
        yield return new WaitForSeconds(0.5f);

        //パートナーの登場シーンへ
        SceneManager.Instance.GoToScene("summon", "show", mDigimonData.mId);
    }

    private void OnBackButton(GameObject obj)
    { 
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }

            StartCoroutine(MoveBack());
        }

    }

    private IEnumerator MoveBack()
    {
        yield return new WaitForSeconds(0.5f);
        //ここから===
        SystemData.Instance.p_BackFlg = true;
        //ここまで===

        if(SystemData.Instance.p_isDeck)
        {
            // When p_isDeck is true, the code returns to the team select screen and passes
            // p_SelectDeckIndex as a string. Otherwise it returns to the collection index, where
            // the cursor is restored from the recorded index.
            SceneManager.Instance.GoToScene("team", "select", "" + SystemData.Instance.p_SelectDeckIndex);
        }
        else
        {
            SceneManager.Instance.GoToScene("collection", "index");
        }
    }

}
