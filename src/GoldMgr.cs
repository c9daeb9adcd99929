/*
 * Holds the player's gold count in memory. Spending succeeds only when the amount is covered, and
 * it sets the tip text either way. Only SetGold raises the change event.
 */
using Utility;
using UnityEngine;

public class GoldMgr {
    private int goldCount;
    public string tip;
    public GoldMgr()
    {
    }
    public int GetGoldCount()
    {
        return goldCount;
    }
    public void AddGold(int add)
    {
        goldCount += add;
    }
    public bool ExpendGold(int gold)
    {
        if (gold > goldCount)
        {
            tip = "金额不足";
            return false;
        }
        goldCount -= gold;
        tip = "购买成功";
        return true;
    }
    public void SetGold(int gold)
    {
        goldCount = gold;
        Singleton<EventManager>.Instance.DispatchEvent(EventID.SomethingChanged);
    }
}
