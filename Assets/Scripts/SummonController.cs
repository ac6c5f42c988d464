/*
 * Drives the summon scene in the same way as CollectionController: after init sets NORMAL, the
 * next Update calls the method named by SceneManager's current parts once with its param. index
 * starts the card scan ("true" with a card, "false" without); show presents an owned creature.
 */
using UnityEngine;

public class SummonController : CommonController {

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

    SummonViewController CreatePanel()
    {
        GameObject SummonPanel = createObject("SummonPanel", "Summon/SummonPanel", this.MainPanel);

        SummonPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(SummonPanel);
        SetActiveCommon(true);
        return SummonPanel.GetComponentInChildren<SummonViewController>();
    }

    void index(string param)
    {
        CreatePanel().Init(param);
    }

    void show(string param)
    {
        CreatePanel().Show(param);
    }
}
