/*
 * Shows one help topic. Init loads the HelpData for param, fills the title and detail labels, and
 * places a language-specific image prefab beside the label. It then builds a Buttons list in which
 * the scroll panel repeats once per 120 units of label height, followed by BackButton. The
 * jog-dial cursor therefore steps through scroll positions before it reaches the back button.
 * Update moves the SpringPanel to each position and sets buttonDesigner's message to OnBackButton
 * only at the last index. OnBackButton latches isClicked and returns to the help index after 0.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HelpDetailViewController : MonoBehaviour
{


    public enum HELP_STATE
    {
        NONE,
        LOAD,
        HELP
    }

    public bool isInit;

    bool isClicked;

    public float mBtnTop;
    public float mCellHeight;

    public HelpData mHelpData;

    public GameObject mHelpTitleLabel;
    public GameObject mHelpDetailLabel;

    public GameObject scrollPanel;
    public float labelHeight;

    public List<GameObject> Buttons = new List<GameObject>();

    public GameObject baseButtonPrefab;

    public GameObject buttonDesigner;

    private HELP_STATE state;

    public void Init(string param)
    {
        state = HELP_STATE.LOAD;

        mHelpData = DataBase.GetHelpData(param);

        mHelpTitleLabel.GetComponent<UILabel>().text = mHelpData.mTitle;

        scrollPanel = GameObject.Find("Scroll");
        CustomTransform.SetDraggablePanelSize(scrollPanel);

        //詳細説明文の調整
        mHelpData.mDetail = mHelpData.mDetail.Replace("\\n", "\n");
        // Each # becomes a comma, and each literal backslash-n becomes a newline, before the text
        // is shown.
        mHelpData.mDetail = mHelpData.mDetail.Replace("#", ",");
        mHelpDetailLabel.GetComponent<UILabel>().text = mHelpData.mDetail;
        // The height is read after the text is assigned, so it measures this topic's text. It is
        // the label's relativeSize.y scaled by its local y scale.
        labelHeight = mHelpDetailLabel.GetComponent<UILabel>().relativeSize.y * mHelpDetailLabel.transform.localScale.y;

        Log.d(labelHeight);

        //詳細説明画像の追加
        GameObject obj;
        // LANG_SP loads from the sp folder, and every other language loads from en. The prefab
        // name ends with the topic's ID.
        if (GameManager.Instance.getAppLang() == Const.LANG_SP)
        {
            obj = Instantiate(Resources.Load("Prefabs/Help/image/sp/HelpImage_" + mHelpData.mId)) as GameObject;
        }
        else
        {
            obj = Instantiate(Resources.Load("Prefabs/Help/image/en/HelpImage_" + mHelpData.mId)) as GameObject;
        }
        CustomTransform.setTranslateObject(mHelpDetailLabel.transform.parent.gameObject, obj);


        if (!isInit)
        {

            Buttons.Clear();

            // Integer division truncates. For example, a label 500 units tall gives 4 scroll
            // stops, and one under 120 units gives none, leaving only BackButton.
            int buttonnum = (int)(labelHeight / 120);
            for (int i=0;i< buttonnum;i++)
            {
                // The same scrollPanel object is added each time. Entries differ only by index,
                // which Update converts to a scroll offset.
                Buttons.Add(scrollPanel);
            }

            GameObject BackObj = GameObject.Find("BackButton");
            BackObj.GetComponent<UIButtonMessage>().target = this.gameObject;
            BackObj.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
            Buttons.Add(BackObj);

            isInit = true;
        }

        JogDialTest.sInputflag = false;

        JogDialTest.sArrayLength = Buttons.Count;
        // The cursor starts at index 0: the first scroll stop, or BackButton when there are no
        // stops.
        JogDialTest.sArrayIndex = 0;

        //ここから===
        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
        // The confirm message starts empty. Only the last index sets it to OnBackButton.
        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "";
        CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
        state = HELP_STATE.HELP;

        JogDialTest.sArrayBeforeIndex = -1;
        //ここまで===

    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case HELP_STATE.LOAD:
                //初回ロード処理
                break;

            case HELP_STATE.HELP:
                //ここから===
                if (JogDialTest.IsChangeIndex())
                {
                    CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

                    // The last index is always BackButton because it was appended after the scroll
                    // stops.
                    if (JogDialTest.sArrayIndex == Buttons.Count - 1)
                    {
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                        scrollPanel.GetComponent<SpringPanel>().enabled = true;
                        scrollPanel.GetComponent<SpringPanel>().target = Vector3.zero;
                    }
                    else
                    {
                        // The cursor scaling just applied is undone here, because the entry is the
                        // scroll panel itself. Its tween is stopped and its scale reset to one.
                        iTween.Stop(Buttons[JogDialTest.sArrayIndex]);
                        Buttons[JogDialTest.sArrayIndex].transform.localScale = Vector3.one;
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "";
                        scrollPanel.GetComponent<SpringPanel>().enabled = true;
                        // The scroll target is -8 + index × 120. For example, index 2 moves the
                        // panel to y = 232.
                        scrollPanel.GetComponent<SpringPanel>().target = new Vector3(0,-8 + (JogDialTest.sArrayIndex * 120),0);
                    }

                }
                //ここまで===

                break;

        }

    }

    //タッチ処理
    void OnBackButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;
            // The cursor is forced to the back button's index, Buttons.Count - 1, even when the
            // press comes from a touch.
            JogDialTest.sArrayIndex = Buttons.Count - 1;
            StartCoroutine(MoveBack());
        }
    }

    IEnumerator MoveBack()
    {
        // Waits 0.5 seconds, sets p_BackFlg to true and returns to the help index.
        yield return new WaitForSeconds(0.5f);
        //ここから===
        SystemData.Instance.p_BackFlg = true;
        //ここまで===
        SceneManager.Instance.GoToScene("help", "index");
    }


}
