/*
 * Builds a scrollable list of fusion rows for a given digimon id, or a single "SPECIAL" row when
 * no fusion entry exists, and lets the jog-dial input move a cursor over those rows and a back
 * button. init must run first: it creates the drag panel, fills Buttons and seeds the shared
 * JogDialTest index, length and previous index that Update reads every frame. When the index
 * changes, Update rescales the cursor and sets a SpringPanel target to scroll the panel. Selecting
 * a row clears buttonDesigner's function name, so only the back button triggers an action, which
 * waits half a second and returns to the team detail scene with the previous scene parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamDigifusionViewController : MonoBehaviour {

    //ビュー
    public GameObject mDFDragPanelPrefab;
    public GameObject mDFDragPanel;


    private GameObject mDFGrid;


    public GameObject mTitleLabel;

    public GameObject mDFButtonsPrefab;

    public GameObject iconPrefab;

    public List<GameObject> Buttons = new List<GameObject>();


    bool isDF;

    bool isSP;

    public GameObject BackButton;

    public GameObject buttonDesigner;

    bool isClicked = false;

    /// <summary>
    /// Looks up the fusion list for digimonId and makes one row per entry, falling back to the
    /// special data for the same id when the list is empty; the back button is then appended as the
    /// last entry of Buttons. Requires this object to have a parent, because the panel is attached
    /// to it.
    /// </summary>
    public void init(string digimonId)
    {
        //進化系統の読み込み
        mDFDragPanel = (GameObject)Instantiate(mDFDragPanelPrefab);
        CustomTransform.setTranslateObject(gameObject.transform.parent.gameObject, mDFDragPanel);
        // The grid is taken to be the panel's first child; every row is parented to it.
        mDFGrid = mDFDragPanel.transform.GetChild(0).gameObject;
        CustomTransform.SetDraggablePanelSize(mDFDragPanel);
        List<DigiFusionData> digiFusions = SystemData.Instance.SearchDigiFusionList(digimonId);
        if (digiFusions.Count > 0)
        {
            isDF = true;
            foreach(DigiFusionData fusion in digiFusions)
            {
                var button = (GameObject)Instantiate(mDFButtonsPrefab);
                CustomTransform.setTranslateObject(mDFGrid, button);

                DigimonData data = DataBase.GetDigimonData(fusion.mId);

                button.name = fusion.mId;
                // Turns escaped "\n" sequences in the stored name into real line breaks and writes
                // the result back into the returned data object.
                data.mDigimonName = data.mDigimonName.Replace("\\n", "\n");

                button.GetComponentInChildren<UILabel>().text = data.mDigimonName;

                button.transform.FindChild("AtkLabel").GetComponent<UILabel>().text = fusion.atk.ToString();

                GameObject mat = button.transform.FindChild("DFmat").gameObject;
                var digimonIcon = (GameObject)Instantiate(iconPrefab);
                CustomTransform.setTranslateObject(mat, digimonIcon);

                // The first icon of each row shows the digimon whose id was passed to init, not
                // the fusion result; it is looked up again on every iteration.
                DigimonData currentdata = DataBase.GetDigimonData(digimonId);
                GameManager.Instance.ChangeSubIconSprite(digimonIcon, currentdata.mId, currentdata.mContribution);

                
                for(int i = 0; i < fusion.mMaterialList.Count; i++)
                {
                    var materialIcon = (GameObject)Instantiate(iconPrefab);
                    CustomTransform.setTranslateObject(mat, materialIcon);
                    // Each material icon is shifted along x by (i+1) times its own local x scale;
                    // with a scale of 80, material 0 moves by 80 and material 1 by 160, so they
                    // line up after the first icon.
                    CustomTransform.addPositionX(materialIcon, (i+1)*materialIcon.transform.localScale.x, true);
                    DigimonData matdata = DataBase.GetDigimonData(fusion.mMaterialList[i]);
                    GameManager.Instance.ChangeSubIconSprite(materialIcon, matdata.mId, matdata.mContribution);

                }

                // Removing UIImageButton leaves the row as a display and cursor target only.
                Destroy(button.GetComponent<UIImageButton>());

                Buttons.Add(button);

            }
        }
        else
        {
            mTitleLabel.GetComponent<UILabel>().text = "SPECIAL";
            var button = (GameObject)Instantiate(mDFButtonsPrefab);
            CustomTransform.setTranslateObject(mDFGrid, button);

            // With a single special row there is nothing to scroll, so dragging is turned off.
            mDFDragPanel.GetComponent<UIDraggablePanel>().enabled = false;

            SpecialData sdata = DataBase.GetSpecialData(digimonId);
            button.transform.FindChild("AtkLabel").GetComponent<UILabel>().text = sdata.atk.ToString();

            button.name = sdata.digimonId;
            button.GetComponentInChildren<UILabel>().text = sdata.spName;
            Destroy(button.GetComponent<UIImageButton>());


            Buttons.Add(button);
        }

        BackButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        BackButton.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
        Buttons.Add(BackButton);
        //emulatorの入力の変数の初期化
        JogDialTest.sInputflag = false;
        JogDialTest.sArrayIndex = 0;
        // Buttons now holds every row plus the back button, so the jog-dial index range is 0 to
        // Count - 1.
        JogDialTest.sArrayLength = Buttons.Count;
        
        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;

        CustomTransform.CancelScaleCursor(Buttons);
        // Sets the previous index to -1 so it differs from the starting index of 0.
        JogDialTest.sArrayBeforeIndex = JogDialTest.sArrayIndex - 1;
        
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (JogDialTest.IsChangeIndex())
        {
            CustomTransform.CancelScaleCursor(Buttons);
            if (Buttons[JogDialTest.sArrayIndex].name == "BackButton")
            {
                CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
                buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                mDFDragPanel.GetComponent<SpringPanel>().enabled = true;
                // Scrolls back to the first row: the target y is 200 minus the first row's local y
                // minus the grid's local y, e.g. row at 0 and grid at -50 gives 250.
                mDFDragPanel.GetComponent<SpringPanel>().target = new Vector3(0, 200 - Buttons[0].transform.localPosition.y - mDFGrid.transform.localPosition.y, 0);
            }
            else
            {
                buttonDesigner.GetComponent<UIButtonMessage>().functionName = "";
                mDFDragPanel.GetComponent<SpringPanel>().enabled = true;
                // Same formula with the selected row, so the highlighted row settles at the same
                // spot in the view.
                mDFDragPanel.GetComponent<SpringPanel>().target = new Vector3(0, 200 - Buttons[JogDialTest.sArrayIndex].transform.localPosition.y - mDFGrid.transform.localPosition.y, 0);
            }
        }
    }

    void OnBackButton(GameObject obj)
    {
        // isClicked is never reset here, so only the first press starts the transition.
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);
            isClicked = true;
            // A sender named "DFButton" keeps the current jog-dial index; any other sender sets it
            // to the sender's position in Buttons, or -1 if it is not in the list.
            if (obj.name != "DFButton")
            {
                JogDialTest.sArrayIndex = Buttons.IndexOf(obj);
            }
            StartCoroutine(MoveBack());
        }
    }
    IEnumerator MoveBack()
    {
        yield return new WaitForSeconds(0.5f);
        // Sets the back flag before the scene change, for the scene that loads next.
        SystemData.Instance.p_BackFlg = true;
        SceneManager.Instance.GoToScene("team", "detail", SceneManager.Instance.getPrevParam());

    }

}
