/*
 * Drives the battle scene from the parts and parameter that SceneManager holds. On the first
 * Update in the NORMAL state it calls the method named by the current parts, passing the parameter
 * string when there is one, then waits. index builds the battle index panel under the main panel,
 * hides the common panel and hands the parameter to BattleViewController.
 */
using UnityEngine;
using System.Collections;

public class BattleController : CommonController {

    public GameObject button;

    private string scene = string.Empty;
    private string parts = string.Empty;

    void init()
    {
        // Empties the main panel before NORMAL is set, so the dispatch that follows fills a clean
        // panel.
        allClear();

        statement = CommonController.STATEMENT.NORMAL;
    }

    void Update()
    {
        switch (statement)
        {
            case STATEMENT.NORMAL:
                // The parts string names a method on this object, such as index, and SendMessage
                // finds it by name.
                if (SceneManager.Instance.getNowParam().Length > 0)
                {
                  SendMessage(SceneManager.Instance.getNowParts(), SceneManager.Instance.getNowParam());
                }
                else
                {
                  SendMessage(SceneManager.Instance.getNowParts());
                }

                // WAIT has no case, so the dispatch runs once until something sets NORMAL again.
                statement = STATEMENT.WAIT;
                break;

            case STATEMENT.LOADING:
                break;

            case STATEMENT.ERROR:
                break;
        }
    }

    void index(string param)
    {
        GameObject IndexPanel = createObject("BattleIndexPanel", "Battle/BattleIndexPanel", this.MainPanel);

        // Hides the common panel for battle; the collection panels show it instead.
        SetActiveCommon(false);

        IndexPanel.SetActive(true);
        GameManager.Instance.SetAnchorCamera(IndexPanel);
        IndexPanel.GetComponentInChildren<BattleViewController>().Init(param);
    }

    public void test()
    {
        string[] param = new string[]{
        "0",
        "69",
        "10",
        "1",
        "20",
        "0",
        "0",
        "0",
        "0"
        };
        MakeHexagonData makeData = new MakeHexagonData(param);

        Hashtable hexInfo = new Hashtable();
        makeData.SetHexShapeAndColor(hexInfo);
        
    }

}
