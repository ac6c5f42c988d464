/*
 * Fills a character detail screen from the data of the selected id and builds a cursor list of the
 * buttons that can act. Init reads the character, sets the name and stat labels, the icons and the
 * count of copies outside the deck. It adds SetButton only in deck mode and ShowButton only when
 * fusion or special data exists; BackButton is always added. Update rescales the cursor on the
 * JogDialTest index in every frame of DECK and points buttonDesigner at the highlighted button's
 * handler. Each handler acts on the first press only and, after half a second, opens the set,
 * fusion or previous screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamDetailViewController : MonoBehaviour
{
    public enum TEAM_DETAIL_STATE
    {
        NONE,
        LOAD,
        DECK,
    }

    public int mSelectHaveIndex;

    public GameObject mDetailSprite;
    public GameObject mDetail3DIconSprite;
    public GameObject mDetailNameLabel;
    public GameObject mDetailHPLabel;
    public GameObject mDetailATKLabel;
    public GameObject mDetailDEFLabel;
    public GameObject mDetailLeaderIcon;
    public GameObject mDetailAttributeIcon;
    public GameObject mDetailNumIcon;

    public DigimonData mDigimonData;

    List<DigimonData> mDigimonHaveList = new List<DigimonData>();
    /// <summary>
    /// Only usable buttons are listed, in Set, Show, Back order, so the list holds one to three
    /// entries and the dial range follows it.
    /// </summary>
    public List<GameObject> Buttons = new List<GameObject>();

    public bool isInit = false;
    /// <summary>
    /// Shared by all three handlers, so the first press of any button blocks the others.
    /// </summary>
    public bool isClicked = false;
    /// <summary>
    /// isDF marks a character with fusion data and isSP one with a special entry; at most one is
    /// set, since the special search runs only without fusion.
    /// </summary>
    public bool isDF = false;
    public bool isSP = false;

    public GameObject buttonDesigner;

    TEAM_DETAIL_STATE state = TEAM_DETAIL_STATE.NONE;

    public void Init()
    {
        state = TEAM_DETAIL_STATE.LOAD;

        mDigimonData = DataBase.GetDigimonData(SystemData.Instance.mSelectDetailDigimonID);
        Log.d("mSelectDetailDigimonID " + SystemData.Instance.mSelectDetailDigimonID);
        GameManager.Instance.ChangeDetailSprite(mDetailSprite, mDigimonData.mId);
        // Turns literal backslash-n sequences in the stored name into line breaks, writing the
        // result back into mDigimonData.
        mDigimonData.mDigimonName = mDigimonData.mDigimonName.Replace("\\n", "\n");
        mDetailNameLabel.GetComponent<UILabel>().text = mDigimonData.mDigimonName;
        mDetailHPLabel.GetComponent<UILabel>().text = mDigimonData.mHp.ToString();
        mDetailATKLabel.GetComponent<UILabel>().text = mDigimonData.mAtk.ToString();
        mDetailDEFLabel.GetComponent<UILabel>().text = mDigimonData.mDef.ToString();
      
        // The leader icon stays only for characters that CheckSummon accepts.
        if(!SystemData.Instance.CheckSummon(mDigimonData.mId))
        {
            mDetailLeaderIcon.SetActive(false);
        }

        if (!mDigimonData.mis3D)
        {
            mDetail3DIconSprite.SetActive(false);
        }

        // Contribution 0, 1 and 2 pick the attribute sprite; any other value leaves the sprite as
        // it is.
        if(mDigimonData.mContribution == 0)
        {
            mDetailAttributeIcon.GetComponent<UISprite>().spriteName = "Object_Dragon";
        }
        else if (mDigimonData.mContribution == 1)
        {
            mDetailAttributeIcon.GetComponent<UISprite>().spriteName = "Object_Kouki";
        }
        else if (mDigimonData.mContribution == 2)
        {
            mDetailAttributeIcon.GetComponent<UISprite>().spriteName = "Object_Nature";
        }

        // Copies the count dictionary before reading; the indexer throws KeyNotFoundException if
        // the id has no owned count.
        Dictionary<string, int> haveCounts = new Dictionary<string, int>(SystemData.Instance.p_HaveData.GetmHaveCountDictionary());
        int num = haveCounts[mDigimonData.mId];
		
		// Each deck slot holding this id lowers the count, so the icon shows copies not in the
		// deck: 3 owned with 2 in the deck gives Num1. Empty slots are skipped.
		foreach(DigimonData digimon in SystemData.Instance.p_DeckData.GetAllDeckData())
		{
			if( digimon != null && digimon.mId == mDigimonData.mId )
            {
                num--;
            }
		}
		
        mDetailNumIcon.GetComponent<UISprite>().spriteName = "Num" + num;

        Buttons.Clear();

        GameObject SetButton = GameObject.Find("SetButton");
        // Outside deck mode SetButton is greyed and its collider turned off, and it stays out of
        // Buttons so the cursor skips it.
        if (SystemData.Instance.p_isDeck)
        {
            SetButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            SetButton.GetComponent<UIButtonMessage>().functionName = "OnSetButton";
            Buttons.Add(SetButton);
        }
        else
        {
            SetButton.GetComponent<BoxCollider>().enabled = false;
            SetButton.GetComponentInChildren<UISprite>().color = Color.gray;
            SetButton.GetComponentInChildren<UILabel>().color = Color.gray;
        }

        GameObject ShowButton = GameObject.Find("ShowButton");
        ShowButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        ShowButton.GetComponent<UIButtonMessage>().functionName = "OnSummonButton";

        List<DigiFusionData> dfdata = SystemData.Instance.SearchDigiFusionList(mDigimonData.mId);

        // DF-003 is kept off the fusion path even with fusion data and goes to the special search
        // instead.
        if (dfdata.Count > 0 && mDigimonData.mId != "DF-003")
        {
            isDF = true;
            Buttons.Add(ShowButton);
        }
        else
        {
            List<SpecialData> spList = DataBase.GetSpecialDBList();
            foreach (SpecialData data in spList)
            {
                if (data.digimonId == mDigimonData.mId)
                {
                    isSP = true;
                    Buttons.Add(ShowButton);
                    break;
                }
            }

            // Without fusion or special data ShowButton is greyed, its collider off and its
            // message cleared, and it is left out of Buttons.
            if (!isSP)
            {
                foreach (UISprite sprite in ShowButton.GetComponentsInChildren<UISprite>())
                {
                    sprite.color = Color.gray;
                }
                ShowButton.GetComponent<BoxCollider>().enabled = false;
                ShowButton.GetComponentInChildren<UILabel>().color = Color.gray;
                ShowButton.GetComponent<UIButtonMessage>().functionName = string.Empty;
            }
        }

        GameObject backButton = GameObject.Find("BackButton");
        backButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        backButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
        Buttons.Add(backButton);

        JogDialTest.sInputflag = false;
        // The starting cursor comes from SystemData.GetLastIndex rather than 0.
        JogDialTest.sArrayIndex = SystemData.Instance.GetLastIndex();
        JogDialTest.sArrayLength = Buttons.Count;

        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
        SetButton.GetComponent<UIButtonMessage>().functionName = "OnSetButton";

        CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

        state = TEAM_DETAIL_STATE.DECK;
    }

    void Update()
    {
        switch (state)
        {
            case TEAM_DETAIL_STATE.LOAD:

                break;

            case TEAM_DETAIL_STATE.DECK:

                // Runs every frame; the handler is picked by button name, so the buttons must keep
                // their scene names.
                CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

                if (Buttons[JogDialTest.sArrayIndex].name == "SetButton")
                {
                    buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSetButton";
                }
                else if (Buttons[JogDialTest.sArrayIndex].name == "ShowButton")
                {
                    buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSummonButton";
                }
                else if (Buttons[JogDialTest.sArrayIndex].name == "BackButton")
                {
                    buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                }

                break;
        }
    }

    /// <summary>
    /// A direct press finds its cursor slot with IndexOf; a press through DFButton keeps the
    /// current dial index.
    /// </summary>
    void OnSetButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }

            StartCoroutine(this.MoveSet());

        }
    }

    /// <summary>
    /// Removes one back-index entry, then opens the team set view with the back flag on.
    /// </summary>
    IEnumerator MoveSet()
    {
        yield return new WaitForSeconds(0.5f);

        SystemData.Instance.RemoveBackIndex(1);
        SystemData.Instance.p_BackFlg = true;
        SceneManager.Instance.GoToScene("team", "set", string.Empty);
    }

    void OnSummonButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }

            StartCoroutine(this.MoveDF());

        }
    }

    /// <summary>
    /// Records the cursor index before the wait, then opens the fusion view for this character's
    /// id.
    /// </summary>
    IEnumerator MoveDF()
    {
        SystemData.Instance.RecordBackIndex(JogDialTest.sArrayIndex);

        yield return new WaitForSeconds(0.5f);

        SceneManager.Instance.GoToScene("team", "digifusion", mDigimonData.mId);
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

            StartCoroutine(this.MoveBack());
        }
    }

    /// <summary>
    /// Deck mode returns to team select, passing the selected deck index as a string (string.Empty
    /// + int); otherwise it returns to the collection index.
    /// </summary>
    IEnumerator MoveBack()
    {
        yield return new WaitForSeconds(0.5f);

        SystemData.Instance.p_BackFlg = true;

        if (SystemData.Instance.p_isDeck)
        {
            SceneManager.Instance.GoToScene("team", "select", string.Empty + SystemData.Instance.p_SelectDeckIndex);
        }
        else
        {
            SceneManager.Instance.GoToScene("collection", "index", string.Empty);
        }
    }
}
