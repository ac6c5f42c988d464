/*
 * Drives the team scene as CollectionController drives the collection: init wires the footer button,
 * the next Update calls the part once. index shows the deck, select the creatures for one slot (deck
 * editing), detail one creature, digifusion its fusions. set puts the creature shown into the slot
 * being edited; auto fills each main slot with the strongest (ATK) summoned creature of its
 * contribution and the unlocked sub slots with the strongest remaining copies. Both save and show
 * the deck.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamController : CommonController {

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
        GameObject panel = createObject(name, "Team/" + name, this.MainPanel);
        panel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(panel);
        return panel;
    }

    void index()
    {
        SystemData.Instance.p_isDeck = false;
        TeamViewController view = createPanel("TeamIndexPanel").GetComponentInChildren<TeamViewController>();
        view.buttonDesigner = this.button;
        view.Init();
        SetActiveCommon(true);
    }

    void select(string param)
    {
        SystemData.Instance.p_SelectDeckIndex = int.Parse(param);
        SystemData.Instance.p_isDeck = true;
        TeamSelectViewController view = createPanel("TeamSelectPanel").GetComponentInChildren<TeamSelectViewController>();
        view.buttonDesigner = this.button;
        view.Init();
        SetActiveCommon(true);
    }

    void detail(string param)
    {
        SystemData.Instance.mSelectDetailDigimonID = param;
        TeamDetailViewController view = createPanel("TeamDetailPanel").GetComponentInChildren<TeamDetailViewController>();
        view.buttonDesigner = this.button;
        view.Init();
        SetActiveCommon(true);
    }

    void digifusion(string param)
    {
        TeamDigifusionViewController view = createPanel("TeamDigifusionPanel").GetComponentInChildren<TeamDigifusionViewController>();
        view.buttonDesigner = this.button;
        view.init(param);
        SetActiveCommon(true);
    }

    void set()
    {
        SystemData.Instance.p_DeckData.SetDeck(SystemData.Instance.p_SelectDeckIndex, SystemData.Instance.mSelectDetailDigimonID);
        GameData.Save();
        index();
    }

    void auto()
    {
        SystemData data = SystemData.Instance;
        Dictionary<string, int> count = data.p_HaveData.GetmHaveCountDictionary();
        List<DigimonData> rest = new List<DigimonData>();
        foreach (DigimonData d in data.p_HaveData.GetHaveATKSortData())
        {
            for (int n = 0; n < count[d.mId]; n++) rest.Add(d);
        }
        for (int i = 0; i < data.p_DeckData.GetDeckIdList().Count; i++) data.p_DeckData.ClearDeckOnce(i);
        for (int i = 0; i < 3; i++)
        {
            DigimonData main = rest.Find(d => d.mContribution == i && data.CheckSummon(d.mId));
            if (main == null) continue;
            data.p_DeckData.SetDeck(i, main.mId);
            rest.Remove(main);
        }
        for (int i = 0; i < data.p_PlayerLevel && i < rest.Count; i++) data.p_DeckData.SetDeck(3 + i, rest[i].mId);
        GameData.Save();
        index();
    }
}
