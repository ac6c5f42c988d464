/*
 * Drives the setting scene in the way of CollectionController: after init sets NORMAL, the next
 * Update calls the method named by SceneManager's current parts once. index creates the volume
 * panel and gives it the footer button before its Init.
 */
using UnityEngine;

public class SettingController : CommonController {

    public GameObject button;

    void init()
    {
        allClear();

        button = this.CommonPanel.transform.FindChild("Footer").FindChild("DFButton").gameObject;
        button.GetComponent<UIButtonMessage>().target = button;
        button.GetComponent<UIButtonMessage>().functionName = "SendButtonEvent";

        statement = CommonController.STATEMENT.NORMAL;
    }

    void Update()
    {
        switch (statement)
        {
            case STATEMENT.NORMAL:
                SendMessage(SceneManager.Instance.getNowParts());
                statement = STATEMENT.WAIT;
                break;
        }
    }

    void index()
    {
        GameObject IndexPanel = createObject("SettingIndexPanel", "Setting/SettingIndexPanel", this.MainPanel);

        IndexPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(IndexPanel);
        IndexPanel.GetComponentInChildren<SettingViewController>().buttonDesigner = this.button;
        IndexPanel.GetComponentInChildren<SettingViewController>().Init();
        SetActiveCommon(true);
    }
}
