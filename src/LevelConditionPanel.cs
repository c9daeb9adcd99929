/*
 * A dropdown that picks the find space's sort order. ShowCondition toggles the option list and
 * hides the option that is already selected, so only the alternatives appear. Choosing an option
 * stores it, updates the button label, closes the list and asks the find space to re-query.
 */
using UnityEngine;
using Utility;

public class LevelConditionPanel : MonoBehaviour {

    public UILabel buttonLanel;
    public GameObject conditionObj;
    public FindSpaceLevelPanel findSpaceLevelPanel;
    public GameObject[] cusData;
    public UIGrid gird;

    public FindSpaceLevelPanel.LevelCusData currLevelCusData = FindSpaceLevelPanel.LevelCusData.Like;

    public void ShowCondition()
    {
        conditionObj.SetActive(!conditionObj.activeSelf);
        if (conditionObj.activeSelf)
        {
            for (int i = 0; i < cusData.Length;i++)
            {
                // Entry i stands for the enum value i + 1, because Newest is 1. For example, with
                // Like (3) selected, cusData[2] is hidden; the array must be ordered Newest,
                // Hardest, Like.
                if ((i + 1) == (int)currLevelCusData) 
                {
                    cusData[i].SetActive(false);
                }
                else
                {
                    cusData[i].SetActive(true);
                }
            }
            // The grid is repositioned so the hidden entry leaves no gap.
            gird.repositionNow = true;
            gird.Reposition();
        }
    }


    public void CloseCondition()
    {
        conditionObj.SetActive(false);
    }

    public void AlaterLabel(string labelName)
    {
        buttonLanel.text = labelName;
    }
    /// <summary>
    /// The choice is stored before the re-query, so the next ShowCondition hides the right entry.
    /// </summary>
    private void AlaterType(string labelName, FindSpaceLevelPanel.LevelCusData cusData)
    {
        currLevelCusData = cusData;
        AlaterLabel(labelName);
        CloseCondition();
        findSpaceLevelPanel.LevelCusDataAlater(cusData);
    }
    public void ClickNewest()
    {
        AlaterType(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007011),
            FindSpaceLevelPanel.LevelCusData.Newest);
    }
    public void ClickHardest()
    {
        AlaterType(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007015),
             FindSpaceLevelPanel.LevelCusData.Hardest);
    }
    public void ClickLike()
    {
        AlaterType(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007014),
          FindSpaceLevelPanel.LevelCusData.Like);
    }

}
