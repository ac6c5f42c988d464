/*
 * Drives the help scene in the way of CollectionController: after init sets NORMAL, the next
 * Update calls the method named by SceneManager's current parts once. index creates the list of
 * help titles, detail the page of the help row given as the param; each panel gets the footer
 * button before its Init.
 */
using UnityEngine;

public class HelpController : CommonController {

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
        GameObject IndexPanel = createObject("HelpIndexPanel", "Help/HelpIndexPanel", this.MainPanel);

        IndexPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(IndexPanel);
        IndexPanel.GetComponentInChildren<HelpViewController>().buttonDesigner = this.button;
        IndexPanel.GetComponentInChildren<HelpViewController>().Init();
        SetActiveCommon(true);
    }

    void detail(string param)
    {
        GameObject DetailPanel = createObject("HelpDetailPanel", "Help/HelpDetailPanel", this.MainPanel);

        DetailPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(DetailPanel);
        DetailPanel.GetComponentInChildren<HelpDetailViewController>().buttonDesigner = this.button;
        DetailPanel.GetComponentInChildren<HelpDetailViewController>().Init(param);
        SetActiveCommon(true);
    }
}
