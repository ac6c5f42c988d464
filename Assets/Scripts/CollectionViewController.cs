/*
 * Builds the collection grid. Init creates one deckObj copy under UIGrid_V for every database
 * entry. Only copies whose ID also appears in the player's sorted have list are renamed, wired to
 * OnDeckButton, given an icon and added to Buttons, and BackButton is appended after them. The
 * isInit flag limits this build to the first Init call; the cursor setup from
 * SystemData.GetLastIndex runs on every call. Update watches JogDialTest for index changes, then
 * scales the cursor, scrolls the panel through SpringPanel and retargets buttonDesigner. A press
 * latches isClicked and, after 0.5 seconds, opens either the detail scene for the chosen entry or
 * the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CollectionViewController : MonoBehaviour
{

    public enum COLLECTION_STATE
    {
        NONE,
        LOAD,
        DECK,
        BATTLE
    }

    //表示するデッキの数
    public int mDeckLine;

    // 1ラインの高さ
    public int mDeckLineNum = 8;

    //最大の高さと最小の高さ
    public float mDeckTop;
    public float mDeckHeight;

    //おんなじやつ表示しないように大きなリスト
    private List<DigimonData> mDigimonAllList = new List<DigimonData>();
    /// <summary>
    /// This is the sorted list from p_GetData. MoveDeck indexes it with the cursor position to pick
    /// the ID sent to the detail scene.
    /// </summary>
    private List<DigimonData> mDigimonHaveList = new List<DigimonData>();

    public int mChangeDeckNum;

    public List<GameObject> Decks = new List<GameObject>();
    public List<GameObject> Buttons = new List<GameObject>();
    public GameObject mDeckObj;

    public GameObject UIGrid_V;

    //今きれいなやつ無いから一旦使う
    public List<string> HaveIds = new List<string>();

    //Main
    public GameObject[] mMainDeckList;
    public GameObject mMainDeckObj;
    public Vector2 mMainDeckOffSet;

    //Sub
    public GameObject[] mSubDeckList;
    public GameObject mSubDeckObj;
    public Vector2 mSubDeckOffSet;
    public int mSubDeckLineCount;

    public bool isInit;

    public bool isClicked;

    public GameObject buttonObj;

    public GameObject deckObj;

    public GameObject buttonDesigner;


    /// <summary>
    /// Starts at NONE, so Update ignores input until Init sets DECK at its end.
    /// </summary>
    private COLLECTION_STATE state;

    // Use this for initialization

    public void Init()
    {
        state = COLLECTION_STATE.LOAD;
        mDigimonAllList = DataBase.GetDigimonDBList();
        mDigimonHaveList = SystemData.Instance.p_GetData.GetHaveIDSortData();


        // A later Init call keeps the existing instances and Buttons and only resets the cursor
        // state below.
        if (!isInit)
        {
            Buttons.Clear();
            Decks.Clear();

            CustomTransform.SetDraggablePanelSize(UIGrid_V.transform.parent.gameObject);

            // Every database entry gets an instance placed under UIGrid_V, whether owned or not.
            // Unmatched instances keep their default name, get no handler and are left out of
            // Buttons.
            for (int i = 0; i < mDigimonAllList.Count; i++)
            {
                GameObject obj = Instantiate(deckObj) as GameObject;

                CustomTransform.setTranslateObject(UIGrid_V, obj);

                // This is a linear search of the have list for each database entry. break stops at
                // the first matching ID, so an owned entry is added once even if the have list
                // repeats it.
                foreach (DigimonData data in mDigimonHaveList)
                {

                    if (mDigimonAllList[i].mId == data.mId)
                    {
                        // The name uses the entry's position in Buttons as three digits. For
                        // example, the first owned entry becomes 000_Collection and the twelfth
                        // becomes 011_Collection.
                        obj.name = Buttons.Count.ToString("D3") + "_Collection";

                        obj.GetComponent<UIButtonMessage>().target = this.gameObject;
                        obj.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";

                        if (mDigimonAllList[i] != null)
                        {
                            GameManager.Instance.ChangeMainIconSprite(obj, mDigimonAllList[i].mId, mDigimonAllList[i].mContribution);
                        }

                        Buttons.Add(obj);
                        HaveIds.Add(data.mId);
                        break;

                    }


                }

            }

            //戻るボタン登録
            GameObject BackObj = GameObject.Find("BackButton");
            BackObj.GetComponent<UIButtonMessage>().target = this.gameObject;
            BackObj.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
            // BackButton is appended last, so its index equals the number of owned entries.
            Buttons.Add(BackObj);

            isInit = true;
        }

        JogDialTest.sInputflag = false;
        // The cursor resumes at the index that MoveDeck stored through RecordBackIndex, so
        // returning from a detail screen reopens on the same entry.
        JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
        JogDialTest.sArrayLength = Buttons.Count;

        //ここから===========
        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";

        JogDialTest.sArrayBeforeIndex = -1;


        state = COLLECTION_STATE.DECK;

    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case COLLECTION_STATE.LOAD:
                //初回ロード処理
                break;

            case COLLECTION_STATE.DECK:
                //ここから========
                if (JogDialTest.IsChangeIndex())
                {
                    CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

                    Vector3 targetPosition;
                    if (Buttons[JogDialTest.sArrayIndex].name == "BackButton")
                    {
                        targetPosition = new Vector3(0, 0, 0);
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                    }
                    else
                    {
                        // The panel target is the negated local y of the button. For example, a
                        // button at y = -240 moves the panel to y = 240, which offsets that button
                        // back to the panel origin. BackButton always returns the panel to zero.
                        targetPosition = new Vector3(0, -Buttons[JogDialTest.sArrayIndex].transform.localPosition.y, 0);
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
                    }

                    Log.d("targetPos" + targetPosition);
                    // SpringPanel is enabled again on every change before its new target is set.
                    UIGrid_V.transform.parent.gameObject.GetComponent<SpringPanel>().enabled = true;
                    UIGrid_V.transform.parent.gameObject.GetComponent<SpringPanel>().target = targetPosition;
                }
                //ここまで========


                break;

            case COLLECTION_STATE.BATTLE:
                break;
        }

    }

    private void OnDeckButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            // DFButton leaves the cursor index unchanged. Any other sender moves the cursor to its
            // own position in Buttons.
            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }

            StartCoroutine(MoveDeck());
        }
    }

    private IEnumerator MoveDeck()
    {
        yield return new WaitForSeconds(0.5f);

        // The chosen index is recorded before leaving. The same index then selects the ID from
        // mDigimonHaveList for the detail scene's parameter.
        SystemData.Instance.RecordBackIndex(JogDialTest.sArrayIndex);

        //詳細に移動
        SceneManager.Instance.GoToScene("collection", "detail", mDigimonHaveList[JogDialTest.sArrayIndex].mId);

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

            StartCoroutine(MoveMain());
        }
    }
    private IEnumerator MoveMain()
    {
        // After 0.5 seconds, p_BackFlg is set to true and the main scene's index part is loaded.
        yield return new WaitForSeconds(0.5f);
        //ここから===
        SystemData.Instance.p_BackFlg = true;
        //ここまで===
        SceneManager.Instance.GoToScene("main", "index");
    }
}
