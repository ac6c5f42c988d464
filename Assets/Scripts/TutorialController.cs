/*
 * Drives the tutorial scene in the way of CollectionController: after init sets NORMAL, the next
 * Update calls the method named by SceneManager's current parts once. index creates the tutorial
 * panel under the main panel and calls its Init; the tutorial takes taps on its own full-screen
 * button, so the common panel with the footer button is hidden.
 */
using UnityEngine;

public class TutorialController : CommonController {

    void init()
    {
        allClear();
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
        GameObject IndexPanel = createObject("TutorialPanel", "Tutorial/TutorialPanel", this.MainPanel);

        IndexPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(IndexPanel);
        IndexPanel.GetComponentInChildren<TutorialViewController>().Init();
        SetActiveCommon(false);
    }
}
