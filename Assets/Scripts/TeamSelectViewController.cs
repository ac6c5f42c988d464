/*
 * Lists the owned digimon that can be placed into the selected deck as a scrollable grid of
 * buttons, ordered by a sort key that cycles on each sort press, followed by back, sort and, in
 * debug builds only, clear-deck buttons, all navigated by the jog dial. Init wires the fixed
 * buttons and builds the grid once through SortDeck. SortDeck recreates the whole panel and
 * rebuilds Buttons, which Update and every handler index with the shared JogDialTest.sArrayIndex.
 * Update moves the scale cursor, scrolls the grid and chooses which handler buttonDesigner calls.
 * Picking a digimon stores the index and sort type in SystemData before opening the detail scene,
 * so returning with p_BackFlg set restores the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamSelectViewController : MonoBehaviour {
    //状態定義
    public enum TEAM_STATE
    {
        NONE,
        LOAD,
        DECK,
        BATTLE
    }
    /// <summary>
    /// LOAD while the grid is rebuilt; Update only reacts to input in DECK.
    /// </summary>
    private TEAM_STATE state;

    public int mDeckLineNum = 8;
    public float mDeckTop;
    public float mDeckHeight;
    public int mDeckLine;
    public int mChangeDeckNum;

    //ビュー
    public GameObject mDeckObj;
    public GameObject UIGrid_V;
    public GameObject DraggablePanelPrefab;
    public GameObject DraggablePanel;

    public GameObject[] mMainDeckList;
    public GameObject mMainDeckObj;
    public Vector2 mMainDeckOffSet;
    public GameObject[] mSubDeckList;
    public GameObject mSubDeckObj;
    public Vector2 mSubDeckOffSet;
    public int mSubDeckLineCount;

    public enum SORT_TYPE
    {
        HP,ATTACK,DEFFENCE,ATTRIBUTE_DRAGON,ATTRIBUTE_KNIGHT,ATTRIBUTE_NATURE
    }

    public bool isInit = false;

    public GameObject BackButton;

    public GameObject SortButton;
    public GameObject OutButton;
    public GameObject SortIcon;

    /// <summary>
    /// Members already placed in decks; each one reduces the remaining count shown for that id.
    /// </summary>
    List<DigimonData> deckList = new List<DigimonData>();
    SORT_TYPE sortType;
    /// <summary>
    /// The key the sort button applies next; SortDeck advances it after each sort.
    /// </summary>
    SORT_TYPE nextSortType = SORT_TYPE.ATTACK;
    List<DigimonData> mDigimonHaveList = new List<DigimonData>();

    public List<GameObject> Decks = new List<GameObject>();
    public List<GameObject> Buttons = new List<GameObject>();

    public GameObject buttonObj;
    public GameObject deckObj;

    public GameObject buttonDesigner;

    /// <summary>
    /// Blocks repeated presses. Only SortDeck resets it, so after a back, detail or clear press it
    /// stays set until the scene changes.
    /// </summary>
    bool isClicked = false;

    /// <summary>
    /// The isInit guard limits the button wiring and first grid build to the first call; every call
    /// resets the jog-dial state and returns to DECK.
    /// </summary>
    public void Init()
    {
        state = TEAM_STATE.LOAD;
        if (!isInit)
        {
            Log.d("mChangeDeckNum " + SystemData.Instance.p_SelectDeckIndex);

            deckList = SystemData.Instance.p_DeckData.GetAllDeckData();
            BackButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            BackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";

            SortButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            SortButton.GetComponent<UIButtonMessage>().functionName = "OnSortButton";

            if (SystemData.Instance.m_bDebugFlag)
            {
                OutButton.GetComponent<UIButtonMessage>().target = this.gameObject;
                OutButton.GetComponent<UIButtonMessage>().functionName = "OnOutButton";
            }
            else
            {
                OutButton.SetActive(false);
            }

            if (SystemData.Instance.p_BackFlg)
            {
                // Restores the sort key when coming back from a child scene; otherwise sortType
                // keeps its default, HP, the enum's first member.
                sortType = SystemData.Instance.p_Sorttype;
            }
            // isInit is still false here, so SortDeck skips its cursor reset and the lines below
            // set the cursor instead.
            SortDeck();

            isInit = true;
        }
        //emulatorの入力の変数の初期化
        JogDialTest.sInputflag = false;
        // Starts at the index that MoveDetail stored with RecordBackIndex, so the cursor returns
        // to the previously chosen button.
        JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
        JogDialTest.sArrayLength = Buttons.Count;
        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
        CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
        // -1 differs from any valid index.
        JogDialTest.sArrayBeforeIndex = -1;

        state = TEAM_STATE.DECK;
    }

    void Update()
    {
        switch (state)
        {
            case TEAM_STATE.LOAD:
                break;
            //デッキ一覧
            case TEAM_STATE.DECK:
                if(JogDialTest.IsChangeIndex())
                {
                    CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
                    Vector3 target;
                    if (Buttons[JogDialTest.sArrayIndex].name == "BackButton")
                    {
                        target = new Vector3(0, 0, 0);
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                    }
                    else if(Buttons[JogDialTest.sArrayIndex].name == "SortButton")
                    {
                        target = new Vector3(0, 0, 0);
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSortButton";
                    }
                    else if(Buttons[JogDialTest.sArrayIndex].name == "OutButton")
                    {
                        target = new Vector3(0, 0, 0);
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnOutButton";
                    }
                    else
                    {
                        // Scrolls so the selected row's local y maps to 0, e.g. a row at y = -240
                        // gives a target y of 240; the fixed buttons all scroll back to the top.
                        target = new Vector3(0, -Buttons[JogDialTest.sArrayIndex].transform.localPosition.y, 0);
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
                    }
                    // The SpringPanel sits on the grid's parent, the recreated draggable panel.
                    UIGrid_V.transform.parent.gameObject.GetComponent<SpringPanel>().enabled = true;
                    UIGrid_V.transform.parent.gameObject.GetComponent<SpringPanel>().target = target;
                }
                break;
            //バトルするか質問
            case TEAM_STATE.BATTLE:
                break;
        }
    }

    void OnDeckButton(GameObject obj)
    {

        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
            isClicked = true;
            // A sender named "DFButton" keeps the jog-dial index; any other sender sets it to the
            // sender's position in Buttons.
            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }
            // Row names are a three-digit counter followed by the id, so Substring(3, 6) skips the
            // counter and takes the next six characters, e.g. "007" plus an id yields that id's
            // first six characters.
            StartCoroutine(MoveDetail(Buttons[JogDialTest.sArrayIndex].name.Substring(3, 6)));
        }
    }

    IEnumerator MoveDetail(string digimonId)
    {

        yield return new WaitForSeconds(0.5f);
        // Stores the index and the current sort key so Init can restore both when this scene is
        // entered again.
        SystemData.Instance.RecordBackIndex(JogDialTest.sArrayIndex);
        SystemData.Instance.p_Sorttype = sortType;
        SceneManager.Instance.GoToScene("team", "detail", digimonId);

    }

    void OnBackButton(GameObject obj)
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

    IEnumerator MoveMain()
    {
        yield return new WaitForSeconds(0.5f);
        SystemData.Instance.p_BackFlg = true;
        SceneManager.Instance.GoToScene("team", "index", "");

    }

    void OnSortButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
            isClicked = true;
            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }
            Log.d("sort!!");

            // Applies the key computed by the previous SortDeck; SortDeck then advances
            // nextSortType again, giving one step of the cycle per press.
            sortType = nextSortType;
            SortDeck();
        }
    }

    void OnOutButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
            isClicked = true;
            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }
            Log.d("sort!!");
            // Clears the currently selected deck, saves the game data, then leaves to the team
            // index scene like the back button.
            SystemData.Instance.p_DeckData.ClearDeckOnce(SystemData.Instance.p_SelectDeckIndex);
            GameData.Save();
            StartCoroutine(MoveMain());
        }
    }

    /// <summary>
    /// Destroys and recreates the draggable panel and every row, then rebuilds Buttons from
    /// scratch, so indices held before the call no longer match.
    /// </summary>
    public void SortDeck()
    {
        state = TEAM_STATE.LOAD;
        Log.d("mChangeDeckNum " + SystemData.Instance.p_SelectDeckIndex);

        Destroy(DraggablePanel);
        DraggablePanel = (GameObject)Instantiate(DraggablePanelPrefab);
        CustomTransform.setTranslateObject(transform.parent.gameObject, DraggablePanel);
        CustomTransform.SetDraggablePanelSize(DraggablePanel);
        UIGrid_V = DraggablePanel.transform.GetChild(0).gameObject;

        List<DigimonData> tmpHaveList = new List<DigimonData>();
        // Works on a copy so the decrements below do not change the stored counts.
        Dictionary<string, int> dic = new Dictionary<string, int>(SystemData.Instance.p_HaveData.GetmHaveCountDictionary());

        //ソートが変わったとき
        switch (sortType)
        {
            case SORT_TYPE.HP:
                tmpHaveList = new List<DigimonData>(SystemData.Instance.p_HaveData.GetHaveHPSortData());
                SortIcon.GetComponent<UISprite>().spriteName = "Objact_HP";
                nextSortType = SORT_TYPE.ATTACK;
                break;
            case SORT_TYPE.ATTACK:
                tmpHaveList = new List<DigimonData>(SystemData.Instance.p_HaveData.GetHaveATKSortData());
                SortIcon.GetComponent<UISprite>().spriteName = "Object_Atk";
                nextSortType = SORT_TYPE.DEFFENCE;
                break;
            case SORT_TYPE.DEFFENCE:
                tmpHaveList = new List<DigimonData>(SystemData.Instance.p_HaveData.GetHaveDEFSortData());
                SortIcon.GetComponent<UISprite>().spriteName = "Object_Def";
                // For deck indices 0 to 2 the cycle is HP → ATTACK → DEFFENCE → HP; other decks
                // continue through the dragon, knight and nature sorts, which pass 0, 1 and 2 to
                // GetHaveIDSortData, before returning to HP.
                if (SystemData.Instance.p_SelectDeckIndex < 3)
                {
                    nextSortType = SORT_TYPE.HP;
                }
                else
                {
                    nextSortType = SORT_TYPE.ATTRIBUTE_DRAGON;
                }
                break;
            case SORT_TYPE.ATTRIBUTE_DRAGON:
                tmpHaveList = new List<DigimonData>(SystemData.Instance.p_HaveData.GetHaveIDSortData(0));
                SortIcon.GetComponent<UISprite>().spriteName = "Object_Dragon";
                nextSortType = SORT_TYPE.ATTRIBUTE_KNIGHT;
                break;
            case SORT_TYPE.ATTRIBUTE_KNIGHT:
                tmpHaveList = new List<DigimonData>(SystemData.Instance.p_HaveData.GetHaveIDSortData(1));
                SortIcon.GetComponent<UISprite>().spriteName = "Object_Kouki";
                nextSortType = SORT_TYPE.ATTRIBUTE_NATURE;
                break;
            case SORT_TYPE.ATTRIBUTE_NATURE:
                tmpHaveList = new List<DigimonData>(SystemData.Instance.p_HaveData.GetHaveIDSortData(2));
                SortIcon.GetComponent<UISprite>().spriteName = "Object_Nature";
                nextSortType = SORT_TYPE.HP;
                break;
        }
        List<DigimonData> selectableList = new List<DigimonData>();
        // Decks 0 to 2 only accept members whose mContribution equals the deck index and whose id
        // is in p_SummonData; any other deck index accepts every owned member.
        if (SystemData.Instance.p_SelectDeckIndex < 3)
        {
            foreach (DigimonData hdata in tmpHaveList)
            {
                if(hdata.mContribution == SystemData.Instance.p_SelectDeckIndex && SystemData.Instance.p_SummonData.Contains(hdata.mId))
                {
                    selectableList.Add(hdata);
                }
            }
        }
        else
        {
            selectableList = tmpHaveList;
        }

        // For each deck member whose id is selectable, the remaining count drops by one; the break
        // keeps one deck entry from counting twice. Owning 3 of an id that appears twice in decks
        // leaves 1.
        foreach (DigimonData deckdata in deckList)
        {
            foreach (DigimonData haveData in selectableList)
            {
                if (haveData != null && deckdata != null && deckdata.mId == haveData.mId)
                {
                    dic[deckdata.mId]--;
                    break;
                }
            }
        }

        mDigimonHaveList = selectableList;

        Log.d("mDigimonHaveList.Count " + mDigimonHaveList.Count);

        Buttons.Clear();
        Decks.Clear();

        int j = 0;
        for (int i = 0; i < mDigimonHaveList.Count; i++)
        {
            // Only ids with copies left get a row, and j counts only the rows made, so the name
            // prefixes run 000, 001, … without gaps.
            if (dic[mDigimonHaveList[i].mId] > 0)
            {
                var Button = (GameObject)Instantiate(deckObj);
                // "D3" zero-pads to three digits, giving the prefix that OnDeckButton strips with
                // Substring(3, 6).
                Button.name = j.ToString("D3") + mDigimonHaveList[i].mId;
                CustomTransform.setTranslateObject(UIGrid_V, Button);
                Button.GetComponent<UIButtonMessage>().target = this.gameObject;
                Button.GetComponent<UIButtonMessage>().functionName = "OnDeckButton";
                if (mDigimonHaveList [i] != null)
                {
                    GameManager.Instance.ChangeMainIconSprite(Button, mDigimonHaveList[i].mId, mDigimonHaveList[i].mContribution);
                }
                Buttons.Add(Button);

                GameObject number = Button.transform.FindChild("NumSprite").gameObject;
                // Shows the remaining count through a sprite named "Num" plus the number, e.g.
                // "Num2".
                number.GetComponent<UISprite>().spriteName = "Num" + dic[mDigimonHaveList[i].mId];
                j++;
            }

        }
        Log.d("deck only Buttons.count " + Buttons.Count);
        // The fixed buttons follow the rows in Buttons; Update tells them apart by their names.
        Buttons.Add(BackButton);
        Buttons.Add(SortButton);
        if (SystemData.Instance.m_bDebugFlag)
        {
            Buttons.Add(OutButton);
        }


        // On a re-sort the cursor jumps to the sort button; on the first build Init places the
        // cursor.
        if (isInit)
        {
            //シーン遷移してきたとき
            JogDialTest.sInputflag = false;
            JogDialTest.sArrayLength = Buttons.Count;
            JogDialTest.sArrayIndex = Buttons.IndexOf (SortButton);
            CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
        }
        else {
        }
        Log.d("Buttons.count " + Buttons.Count);
        Log.d("JogDialTest.sArrayIndex " + JogDialTest.sArrayIndex);

        state = TEAM_STATE.DECK;
        // Re-enables the handlers after a sort press.
        isClicked = false;
    }


}
