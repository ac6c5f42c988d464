/*
 * Drives the main menu scene in the way of CollectionController: after init sets NORMAL, the next
 * Update calls the method named by SceneManager's current parts once and then waits. index creates
 * the main panel under the main panel root, gives it the footer button and calls its Init.
 */
using UnityEngine;

public class MainController : CommonController {

    public GameObject button;

    void init()
    {
        allClear();

        button = this.CommonPanel.transform.FindChild("Footer").FindChild("DFButton").gameObject;

        statement = CommonController.STATEMENT.NORMAL;
    }

    void Update()
    {
        switch (statement)
        {
            case STATEMENT.NORMAL:
                if (SceneManager.Instance.getNowParam().Length > 0)
                {
                  SendMessage(SceneManager.Instance.getNowParts(), SceneManager.Instance.getNowParam());
                }
                else
                {
                  SendMessage(SceneManager.Instance.getNowParts());
                }
                statement = STATEMENT.WAIT;
                break;
        }
    }

    void index()
    {
        GameObject IndexPanel = createObject("MainIndexPanel", "Main/MainIndexPanel", this.MainPanel);

        IndexPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(IndexPanel);
        IndexPanel.GetComponentInChildren<MainViewController>().buttonDesigner = this.button;
        IndexPanel.GetComponentInChildren<MainViewController>().Init();
        SetActiveCommon(true);
    }
}
