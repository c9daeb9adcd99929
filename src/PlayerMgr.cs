/*
 * Holds per-player state as a singleton: identity and login fields, the collected, liked and
 * recently played level lists, and lazily created item, stamina, gold and mail managers. The
 * player name and shop cooldowns live in the save data and are read through GameSaveManager on
 * each access. It listens for application pause from construction until Dispose. On pause it keeps
 * the stamina manager's last change time and stops its timer; on resume it writes that time back
 * and lets StaminaMgr credit the stamina earned while away.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility;
using Proto;
using System;
using TD;

/// <summary>
/// 玩家数据
/// </summary>
public class PlayerMgr : Utility.Singleton<PlayerMgr>
{
    /// <summary>
    /// GetFileName builds paths from this value, so they use "None" until it is set.
    /// </summary>
    public string playerGUID = "None";


    PlayerItemMgr m_playerItemMar;

    public string playerName
    {
        get
        {
            // Save data may not be loaded yet; the getter then returns an empty string and the
            // setter drops the value.
            if(GameSaveManager.Instance.gameData == null)
            {
                return string.Empty;
            }
            return GameSaveManager.Instance.gameData.userName;
        }
        set
        {
            if(GameSaveManager.Instance.gameData != null)
            {
                GameSaveManager.Instance.gameData.userName = value;
            }
        }
    }

    public List<string> myCollectLevel = new List<string>();
    public List<string> myLikeLevel = new List<string>();
    public List<RecentlyPlayedInfo> recentlyLevelInfo = new List<RecentlyPlayedInfo>();


    public PlayerItemMgr playerItemMar
    {
        get
        {
            // Each manager here is made on first access and kept, so all callers share one
            // instance.
            if (m_playerItemMar == null)
            {
                m_playerItemMar = new PlayerItemMgr();
            }
            return m_playerItemMar;
        }
    }

    public PlayerMgr()
    {
        // Subscribed for the singleton's lifetime; Dispose removes the same handler.
        EventManager.Instance.AddEventListener(EventID.ApplicationPause, new EventManager.OnEventCallBack(ApplicationPause));
    }

    private StaminaMgr staminaMgr;

    public StaminaMgr StaminaMgr
    {
        get
        {
            if (staminaMgr == null)
            {
                staminaMgr = new StaminaMgr();
            }
            return staminaMgr;
        }
    }

    private GoldMgr goldMgr;

    public GoldMgr GoldMgr
    {
        get
        {
            if (goldMgr == null)
            {
                goldMgr = new GoldMgr();
            }
            return goldMgr;
        }
    }

    private MailMgr mailMgr;

    public MailMgr MailMgr
    {
        get
        {
            if (mailMgr == null)
            {
                mailMgr = new MailMgr();
            }
            return mailMgr;
        }
    }

    /// <summary>
    /// Holds the last stamina change time from pause to resume, since CloseTimer drops the refill
    /// timer while the app is away.
    /// </summary>
    DateTime lastStaminaChangeTime;

    void ApplicationPause(params object[] data)
    {
        // data[0] must be a bool, true for pause and false for resume.
        bool isPause = (bool)data[0];
        // Reads the field, not the StaminaMgr property, so a pause never creates a stamina
        // manager; with none made yet there is nothing to keep.
        if (staminaMgr == null)
        {
            return;
        }

        //退出
        if (isPause)
        {
            lastStaminaChangeTime = staminaMgr.lastChangeTime;
            staminaMgr.CloseTimer();
            return;
        }

        //进入
        if (GameSaveManager.Instance.gameData == null)
        {
            return;
        }


        // Catch-up runs one second after resume instead of at once, and writes the kept time and
        // stamina back into the save data so CheckLastOutGame measures from them.
        TimerManager.Instance.AddTimer(1f, delegate()
        {
            GameSaveManager.Instance.gameData.lastStaminaChangeTime = lastStaminaChangeTime;
            GameSaveManager.Instance.gameData.stamina = staminaMgr.Stamina;
            staminaMgr.CheckLastOutGame(GameSaveManager.Instance.gameData);
        }, Timer.TimerType.Suspendable);
    }

    public bool isInternet;

    public override void Dispose()
    {
        EventManager.Instance.RemoveEventListener(EventID.ApplicationPause, new EventManager.OnEventCallBack(ApplicationPause));
        base.Dispose();
    }

    public string session;
    public string fbUserId;
    public bool useFacebookLogin;

    /// <summary>
    /// 判断是否有网络，没有网络给出相应提示
    /// </summary>
    /// <returns></returns>
    public bool CheckInternet()
    {
        // When isInternet is false, the player sees a hint and the caller gets false.
        if(isInternet)
        {
            return true;
        }
        else
        {
            BubblingHintPanel.ShowBubbilingHint(1005064);
            return false;
        }
    }

    public bool IsExistCollectLevel(string guid)
    {
        for (int i = 0; i < myCollectLevel.Count; i++)
        {
            // Linear scan using ordinal string Equals, so letter case matters.
            if (myCollectLevel[i].Equals(guid))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsExistLikeLevel(string guid)
    {
        for (int i = 0; i < myLikeLevel.Count; i++)
        {
            if (myLikeLevel[i].Equals(guid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps up to three entries: once full, the oldest entry (index 0) is taken out, reused and
    /// added at the end, so the list holds the last three levels played, newest last.
    /// </summary>
    public void AddRecentlyLevel(string id ,int type,string levelName,string playerName)
    {
        RecentlyPlayedInfo info = null;
        if (recentlyLevelInfo.Count >= 3)
        {
            info = recentlyLevelInfo[0];
            recentlyLevelInfo.RemoveAt(0);
        }
        else
        {
            info = new RecentlyPlayedInfo();
        }
        info.levelID = id;
        info.levelName = levelName;
        info.recentlyType = type;
        info.playerName = playerName;
        recentlyLevelInfo.Add(info);
    }


    public void RemoveCollectLevel(string guid)
    {
        for (int i = 0; i < myCollectLevel.Count; i++)
        {
            if (myCollectLevel[i].Equals(guid))
            {
                myCollectLevel.RemoveAt(i);
            }
        }
    }

    public string GetFileName(string fileName)
    {
        // Joins persistentDataPath, a slash, the GUID and fileName with no separator after the
        // GUID. With the default GUID and "a.txt", the path ends in "/Nonea.txt".
        return Application.persistentDataPath + @"/" + playerGUID + fileName; 
    }

    /// <summary>
    /// Returns the first saved cooldown with this shop ID, or null. gameData must be loaded first,
    /// since its list is read directly.
    /// </summary>
    public ShopCoolingTime GetShopCollingTime(int shopId)
    {
        for (int i = 0; i < GameSaveManager.Instance.gameData.ShopCoolingTimeList.Count; i++)
        {
            if (GameSaveManager.Instance.gameData.ShopCoolingTimeList[i].shopId == shopId)
            {
                return GameSaveManager.Instance.gameData.ShopCoolingTimeList[i];
            }
        }
        return null;
    }
}
