/*
 * Drives the mission scene as CollectionController drives the collection: init clears the main
 * panel and wires the footer button, and the next Update calls the method named by the current
 * parts. index is the stage list, select(stageId) a stage's missions, top(missionId) the mission's
 * story and boss, start(missionId) the deck check before the battle. start keeps the mission for
 * retry and retire and marks that the team screen is opened from here; index clears that mark.
 */
using UnityEngine;

public class MissionController : CommonController {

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

    GameObject createPanel(string name)
    {
        GameObject panel = createObject(name, "Mission/" + name, this.MainPanel);
        panel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(panel);
        SetActiveCommon(true);
        return panel;
    }

    void index()
    {
        SystemData.Instance.p_isMission = false;
        MissionViewController view = createPanel("MissionIndexPanel").GetComponentInChildren<MissionViewController>();
        view.buttonDesigner = this.button;
        view.Init();
    }

    void select(string param)
    {
        MissionSelectViewController view = createPanel("MissionSelectPanel").GetComponentInChildren<MissionSelectViewController>();
        view.buttonDesigner = this.button;
        view.Init(param);
    }

    void top(string param)
    {
        MissionTopViewController view = createPanel("MissionTopPanel").GetComponentInChildren<MissionTopViewController>();
        view.buttonDesigner = this.button;
        view.Init(param);
    }

    void start(string param)
    {
        // Battle retry/retire and the team screen's back and BATTLE come back to this mission.
        SystemData.Instance.p_MissionID = param;
        SystemData.Instance.p_isMission = true;
        MissionStartViewController view = createPanel("MissionStartPanel").GetComponentInChildren<MissionStartViewController>();
        view.buttonDesigner = this.button;
        view.Init(param);
    }
}
