/*
 * Drives a settings screen with three volume rows and a back row, using a small state machine that
 * either moves a cursor between rows or adjusts one row's slider. Init wires each row's button to
 * a message handler and hands the row count to the shared JogDialTest index, which Update polls
 * each frame. Pressing a volume row switches JogDialTest to six slider steps for that row.
 * Pressing again restores the row range, saves game data and returns to row selection. The
 * buttonDesigner object's message target is switched with the state, so one external press calls
 * whatever action the current state needs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingViewController : MonoBehaviour
{
    /// <summary>
    /// NONE before Init, LOAD while wiring, SELECT while the cursor moves between rows, SETTING
    /// while one row's slider follows the dial.
    /// </summary>
    public enum SETTING_STATE
    {
        NONE,
        LOAD,
        SELECT,
        SETTING,
    }

    /// <summary>
    /// Guards the one-time button wiring so repeated Init calls reuse Buttons instead of clearing
    /// and refilling it.
    /// </summary>
    public bool isInit = false;
    /// <summary>
    /// Set by the first back press so only that press starts the scene change.
    /// </summary>
    bool isClicked = false;

    /// <summary>
    /// Row order is also cursor order: 0 BGM, 1 SE, 2 Voice, 3 Back; OnBackButton relies on the
    /// back row being last.
    /// </summary>
    public List<GameObject> Buttons = new List<GameObject>();

    public float mBtnTop;
    public float mCellHeight;

    public GameObject BGMButton;
    public GameObject SEButton;
    public GameObject VoiceButton;
    public GameObject BackButton;

    public GameObject buttonDesigner;

    /// <summary>
    /// Row being edited, kept so OffSettingVolume can put the cursor back after the dial index was
    /// reused for slider steps.
    /// </summary>
    public int settingIndex = 0;
    public GameObject settingObj;

    private SETTING_STATE state = SETTING_STATE.NONE;

    /// <summary>
    /// Each call resets the cursor to the first row and the row count, even when the wiring is
    /// skipped.
    /// </summary>
    public void Init()
    {
        state = SETTING_STATE.LOAD;

        if(!isInit)
        {
            Buttons.Clear();

            // All three volume rows route to the same handler; OnSettingVolume tells them apart by
            // the clicked object's parent name.
            BGMButton.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
            BGMButton.GetComponentInChildren<UIButtonMessage>().functionName = "OnSettingVolume";
            Buttons.Add(BGMButton);

            SEButton.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
            SEButton.GetComponentInChildren<UIButtonMessage>().functionName = "OnSettingVolume";
            Buttons.Add(SEButton);

            VoiceButton.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
            VoiceButton.GetComponentInChildren<UIButtonMessage>().functionName = "OnSettingVolume";
            Buttons.Add(VoiceButton);

            BackButton.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
            BackButton.GetComponentInChildren<UIButtonMessage>().functionName = "OnBackButton";
            Buttons.Add(BackButton);

            isInit = true;
        }

        // The shared dial index gets the row count here; Update reacts only when JogDialTest
        // reports a change.
        JogDialTest.sInputflag = false;
        JogDialTest.sArrayIndex = 0;
        JogDialTest.sArrayLength = Buttons.Count;

        CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

        state = SETTING_STATE.SELECT;
    }

    void Update()
    {
        switch(state)
        {
            case SETTING_STATE.LOAD:

                break;

            case SETTING_STATE.SELECT:

                // Rescaling and retargeting happen only on an index change, not on every frame.
                if (JogDialTest.IsChangeIndex())
                {
                    CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);

                    // Matches by GameObject name, so the back row must keep the name BackButton
                    // for the designer button to reach OnBackButton.
                    if (Buttons[JogDialTest.sArrayIndex].name == "BackButton")
                    {
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnBackButton";
                    }
                    else
                    {
                        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
                        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSettingVolume";
                    }
                }

                break;

            // In SETTING the same dial index counts slider steps instead of rows.
            case SETTING_STATE.SETTING:

                if (JogDialTest.IsChangeIndex())
                {
                    SettingVolumeUpdate();
                }

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Reached from a row button or from buttonDesigner; in SELECT it starts editing a row, in any
    /// other state it acts as confirm and leaves editing.
    /// </summary>
    void OnSettingVolume(GameObject obj)
    {
        if(state == SETTING_STATE.SELECT)
        {
            Log.d("select ");
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            // A press from DFButton keeps the current dial index, while a direct row press finds
            // its row by comparing the clicked object's parent name with each row name; the last
            // match wins.
            if (obj.name != "DFButton")
            {
                for (int i = 0; i < Buttons.Count; i++)
                {
                    Log.d("obj " + obj.name);
                    Log.d("Buttons " + Buttons[i].name);

                    if (obj.transform.parent.gameObject.name == Buttons[i].name)
                    {
                        JogDialTest.sArrayIndex = i;
                    }
                }
            }

            settingIndex = JogDialTest.sArrayIndex;
            settingObj = Buttons[settingIndex];

            CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
            // Tints the row background yellow (1, 1, 0.5) to mark it as being edited, and
            // OffSettingVolume sets it back to white; the row's iTween is stopped so its scale
            // stays at one.
            CustomTransform.SetSpriteColor(Buttons[JogDialTest.sArrayIndex].transform.FindChild("BackGround").gameObject, new Color(1.0f, 1.0f, 0.5f, 1.0f));
            iTween.Stop(Buttons[JogDialTest.sArrayIndex]);
            Buttons[JogDialTest.sArrayIndex].transform.localScale = Vector3.one;

            state = SETTING_STATE.SETTING;

            Log.d("index " + settingIndex);
            Log.d("settingObj " + settingObj.name);
            // The slider's collider is on only while editing, so touches reach the slider only in
            // SETTING.
            Transform slider = settingObj.transform.FindChild("Slider");
            slider.GetComponent<BoxCollider>().enabled = true;

            float val = settingObj.GetComponentInChildren<UISlider>().sliderValue;

            // Turns the current slider value back into a step index so the dial starts where the
            // slider sits, then sets the dial length to 6 steps.
            JogDialTest.sArrayIndex = settingObj.GetComponent<VolumeSlider>().GetIndexByStep(val);
            JogDialTest.sArrayLength = 6;

            buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
            buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OffSettingVolume";
        }
        else
        {
            OffSettingVolume();
        }
    }

    /// <summary>
    /// Maps the dial index to a slider value through the row's VolumeSlider and writes it only when
    /// it differs from the current value.
    /// </summary>
    void SettingVolumeUpdate()
    {
        float step = settingObj.GetComponent<VolumeSlider>().GetStepByIndex(JogDialTest.sArrayIndex);
        Log.d("step " + step);

        if (step != settingObj.GetComponentInChildren<UISlider>().sliderValue)
        {
            settingObj.GetComponentInChildren<UISlider>().sliderValue = step;
        }
    }

    /// <summary>
    /// Reverses OnSettingVolume: collider off, dial back to the saved row with the row count, white
    /// tint, save, designer back to OnSettingVolume. It needs settingObj set by an earlier
    /// OnSettingVolume.
    /// </summary>
    void OffSettingVolume()
    {
        SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

        Transform slider = settingObj.transform.FindChild("Slider");
        slider.GetComponent<BoxCollider>().enabled = false;

        Log.d("settingIndex " + settingIndex);

        JogDialTest.sArrayIndex = settingIndex;
        JogDialTest.sArrayLength = Buttons.Count;

        Buttons[JogDialTest.sArrayIndex].transform.localScale = Vector3.one;

        CustomTransform.SetScaleCursor(Buttons, JogDialTest.sArrayIndex);
        CustomTransform.SetSpriteColor(Buttons[JogDialTest.sArrayIndex].transform.FindChild("BackGround").gameObject, new Color(1.0f, 1.0f, 1.0f, 1.0f));

        // Saves on each exit from editing, so every confirmed slider change is stored.
        GameData.Save();

        buttonDesigner.GetComponent<UIButtonMessage>().target = this.gameObject;
        buttonDesigner.GetComponent<UIButtonMessage>().functionName = "OnSettingVolume";

        state = SETTING_STATE.SELECT;
    }

    /// <summary>
    /// Leaves editing first if needed so the volume is saved, then puts the cursor on the last row
    /// before the delayed scene change.
    /// </summary>
    void OnBackButton(GameObject obj)
    {
        if (!isClicked)
        {
            SoundManager.Instance.PlaySE(SoundData.SE_ENTER);

            isClicked = true;

            if (state == SETTING_STATE.SETTING)
            {
                OffSettingVolume();
            }

            state = SETTING_STATE.SELECT;

            JogDialTest.sArrayIndex = Buttons.Count - 1;

            StartCoroutine(this.MoveBack());
        }
    }

    /// <summary>
    /// Waits 0.5 seconds after the enter sound, then raises p_BackFlg before switching to the main
    /// scene.
    /// </summary>
    IEnumerator MoveBack()
    {
        yield return new WaitForSeconds(0.5f);

        SystemData.Instance.p_BackFlg = true;
        SceneManager.Instance.GoToScene("main", "index", string.Empty);
    }
}
