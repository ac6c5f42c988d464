/*
 * Debug screen that edits the player's progress through SystemData and GameData. Start shows the
 * current mission and level and loads the level table used to set EXP. OnDeleteButton and
 * OnCheatButton replace the GameData lists and rebuild the SystemData deck, have, get and summon
 * objects from them. Both also set all three volumes to 1 in GameData, SystemData and
 * SoundManager, save, and change scene. The remaining handlers toggle mode flags, step the mission
 * or level within bounds, or return to the previous scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugViewController : MonoBehaviour {

    public GameObject MissionLabel;
    public GameObject LevelLabel;

    /// <summary>
    /// Filled in Start. LevelAddition and LevelSubtraction index it with level - 1, so they depend
    /// on Start having run first.
    /// </summary>
    List<LevelData> lvData;

    // Use this for initialization
    void Start()
    {
        MissionLabel.GetComponent<UILabel>().text = SystemData.Instance.p_PlayerMission.ToString();
        LevelLabel.GetComponent<UILabel>().text = SystemData.Instance.p_PlayerLevel.ToString();

        lvData = DataBase.GetLevelDataDBList();
    }

    void OnDeleteButton()
    {
        SystemData.Instance.p_PlayerLevel = 1;
        SystemData.Instance.p_PlayerEXP = 0;

        SystemData.Instance.p_PlayerMission = 0;

        SystemData.Instance.p_TutorialFlg = true;

        // Eleven empty IDs make up the new deck list, so the rebuilt DeckData receives eleven
        // blank entries.
        List<string> tmpList = new List<string>();
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");
        tmpList.Add("");


        GameData.p_DeckIdList = tmpList;
        // The have, get and summon lists and the use dictionary all start empty.
        GameData.p_HaveIdList = new List<string>();
        GameData.p_GetIdList = new List<string>();
        GameData.p_SummonIdList = new List<string>();
        GameData.p_DigimonUseDictionary = new Dictionary<string, int>();

        GameData.p_Vol_BGM = 1;
        GameData.p_Vol_SE = 1;
        GameData.p_Vol_Voice = 1;

        // The SystemData objects are rebuilt from the GameData values just assigned. p_SummonData
        // and p_DigimonUseDictionary receive the same list and dictionary instances, not copies.
        SystemData.Instance.p_DeckData = new DeckData(GameData.p_DeckIdList);
        SystemData.Instance.p_HaveData = new HaveDeckData(GameData.p_HaveIdList);
        SystemData.Instance.p_GetData = new HaveDeckData(GameData.p_GetIdList);
        SystemData.Instance.p_SummonData = GameData.p_SummonIdList;
        SystemData.Instance.p_DigimonUseDictionary = GameData.p_DigimonUseDictionary;

        SystemData.Instance.p_Vol_BGM = GameData.p_Vol_BGM;
        SystemData.Instance.p_Vol_SE = GameData.p_Vol_SE;
        SystemData.Instance.p_Vol_Voice = GameData.p_Vol_Voice;
        SoundManager.Instance.volume.BGM = GameData.p_Vol_BGM;
        SoundManager.Instance.volume.SE = GameData.p_Vol_SE;
        SoundManager.Instance.volume.Voice = GameData.p_Vol_Voice;

        //ここから===
        GameData.Save();
        SceneManager.Instance.GoToScene("init", "index");
        //ここまで===

    }

    void OnCheatButton()
    {
        SystemData.Instance.p_PlayerLevel = Const.MAX_LEVEL;
        SystemData.Instance.p_PlayerEXP = Const.MAX_EXP;

        // MAX_MISSION + 1 is the same upper bound that MissionAddition clamps to.
        SystemData.Instance.p_PlayerMission = Const.MAX_MISSION + 1;

        SystemData.Instance.p_TutorialFlg = false;

        // These four calls fill the GameData lists before the SystemData objects are built from
        // them below, so they must stay first.
        GameData.SetCompleteDFDeck();

        GameData.SetCompleteHaveDeck();

        GameData.SetCompleteCollection();

        GameData.SetCompleteSummon();


        GameData.p_Vol_BGM = 1;
        GameData.p_Vol_SE = 1;
        GameData.p_Vol_Voice = 1;

        SystemData.Instance.p_DeckData = new DeckData(GameData.p_DeckIdList);
        SystemData.Instance.p_HaveData = new HaveDeckData(GameData.p_HaveIdList);
        SystemData.Instance.p_GetData = new HaveDeckData(GameData.p_GetIdList);
        SystemData.Instance.p_SummonData = GameData.p_SummonIdList;
        SystemData.Instance.p_DigimonUseDictionary = GameData.p_DigimonUseDictionary;

        SystemData.Instance.p_Vol_BGM = GameData.p_Vol_BGM;
        SystemData.Instance.p_Vol_SE = GameData.p_Vol_SE;
        SystemData.Instance.p_Vol_Voice = GameData.p_Vol_Voice;
        SoundManager.Instance.volume.BGM = GameData.p_Vol_BGM;
        SoundManager.Instance.volume.SE = GameData.p_Vol_SE;
        SoundManager.Instance.volume.Voice = GameData.p_Vol_Voice;
        //ここから===
        GameData.Save();
        SceneManager.Instance.GoToScene("main", "index");
        //ここまで===


    }

    void OnWeakButton()
    {
        // Flips the flag and reloads the main scene. Nothing here writes the flag to GameData.
        SystemData.Instance.m_WeakModeFlag = !SystemData.Instance.m_WeakModeFlag;

        //ここから===
        SceneManager.Instance.GoToScene("main", "index");
        //ここまで===
    }

    void OnDFMAXButton()
    {
        SystemData.Instance.m_DFModeFlag = !SystemData.Instance.m_DFModeFlag;

        //ここから===
        SceneManager.Instance.GoToScene("main", "index");
        //ここまで===
    }

    void MissionAddition()
    {
        SystemData.Instance.p_PlayerMission++;

        // The value is incremented first and then clamped. At the bound it is pulled back to
        // MAX_MISSION + 1, and return skips the label update.
        if(SystemData.Instance.p_PlayerMission > (Const.MAX_MISSION + 1))
        {
            SystemData.Instance.p_PlayerMission = (Const.MAX_MISSION + 1);
            return;
        }

        MissionLabel.GetComponent<UILabel>().text = SystemData.Instance.p_PlayerMission.ToString();
    }

    void MissionSubtraction()
    {
        SystemData.Instance.p_PlayerMission--;

        // Below zero, the mission snaps back to 0 and the label is left as it was.
        if (SystemData.Instance.p_PlayerMission < 0)
        {
            SystemData.Instance.p_PlayerMission = 0;
            return;
        }

        MissionLabel.GetComponent<UILabel>().text = SystemData.Instance.p_PlayerMission.ToString();
    }

    void LevelAddition()
    {
        SystemData.Instance.p_PlayerLevel++;

        // At or above MAX_LEVEL, EXP is pinned to MAX_EXP. Below it, EXP becomes one less than
        // lvData[level - 1].needEXP; for example, stepping to level 3 uses lvData[2].needEXP - 1.
        if (SystemData.Instance.p_PlayerLevel >= Const.MAX_LEVEL)
        {
            SystemData.Instance.p_PlayerLevel = Const.MAX_LEVEL;
            SystemData.Instance.p_PlayerEXP = Const.MAX_EXP;
        }
        else
        {
            SystemData.Instance.p_PlayerEXP = lvData[SystemData.Instance.p_PlayerLevel - 1].needEXP - 1;
        }
        LevelLabel.GetComponent<UILabel>().text = SystemData.Instance.p_PlayerLevel.ToString();
    }

    void LevelSubtraction()
    {
        SystemData.Instance.p_PlayerLevel--;

        // Below 1, the level snaps back to 1 and the method returns before changing EXP or the
        // label.
        if (SystemData.Instance.p_PlayerLevel < 1)
        {
            SystemData.Instance.p_PlayerLevel = 1;
            return;
        }
        SystemData.Instance.p_PlayerEXP = lvData[SystemData.Instance.p_PlayerLevel - 1].needEXP - 1;
        LevelLabel.GetComponent<UILabel>().text = SystemData.Instance.p_PlayerLevel.ToString();
    }

    void OnBackButton()
    {
        // Returns to the scene, part and parameter that SceneManager recorded as previous.
        SceneManager.Instance.GoToScene(SceneManager.Instance.getPrevScene(), SceneManager.Instance.getPrevParts(), SceneManager.Instance.getPrevParam());
    }

}
