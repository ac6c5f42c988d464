/*
 * Drives the collection scene: after init sets NORMAL, the next Update calls the
 * method named by SceneManager's current parts once and then waits. init also wires the footer
 * button in the common panel to send SendButtonEvent to itself. index and detail each create their
 * panel under the main panel and give the footer button to the panel's view controller before
 * calling Init. They then show the common panel.
 */
using UnityEngine;

public class CollectionController : CommonController {

    public GameObject button;

    void init()
    {
        allClear();

        // The common panel must contain Footer/DFButton, and the button is made its own message
        // target.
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

                // Moving to WAIT keeps the panel from being dispatched again on the next frame.
                statement = STATEMENT.WAIT;
                break;

            case STATEMENT.LOADING:
                break;

            case STATEMENT.ERROR:
                break;
        }
    }

    void index()
    {
        GameObject IndexPanel = createObject("CollectionIndexPanel", "Collection/CollectionIndexPanel", this.MainPanel);

        IndexPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(IndexPanel);
        // The button is handed over before Init so the view controller has it during setup.
        IndexPanel.GetComponentInChildren<CollectionViewController>().buttonDesigner = this.button;
        IndexPanel.GetComponentInChildren<CollectionViewController>().Init();
        SetActiveCommon(true);
    }

    void detail(string param)
    {
        GameObject DetailPanel = createObject("CollectionDetailPanel", "collection/CollectionDetailPanel", this.MainPanel);

        // The selected ID is stored in SystemData before Init so the detail view can read it
        // there.
        SystemData.Instance.mSelectDetailDigimonID = param;

        DetailPanel.SetActive(true);

        GameManager.Instance.SetAnchorCamera(DetailPanel);
        DetailPanel.GetComponentInChildren<CollectionDetailViewController>().buttonDesigner = this.button;
        DetailPanel.GetComponentInChildren<CollectionDetailViewController>().Init();

        SetActiveCommon(true);
    }
}
