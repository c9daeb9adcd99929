/*
 * Snapshot of player state, nested in LoginResponse and in both transfer responses. It combines
 * int counters, long time values, and lists of level id strings, story progress, owned skin ids,
 * sync entries, shop cooling times and recent plays.
 */
using System;
using System.Collections.Generic;

namespace Proto
{
  [Serializable]
  public class PlayerData
  {
    public int vit;
    public long lastStaminaTime;
    public long systemCurrTime;
    public int coins;
    public int hintCount;
    public bool isAdsRemove;
    public bool isLoginFacebook;
    public long infiniteVitSurplusTime;
    public string playerName;

    public string fbId;
    public int playerSkinId;
    /// <summary>
    /// Every list field is initialised here, so a freshly constructed PlayerData has no null list
    /// fields.
    /// </summary>
    public List<string> myCollectLevel = new List<string>();
    public List<string> myLikeLevel = new List<string>();
    public List<StoryLevelData> passStoryLevel = new List<StoryLevelData>();
    public List<int> ownSkin = new List<int>();
    public List<SyncDataResponse> syncData = new List<SyncDataResponse>();
    public List<ShopCoolingTime> shopCoolingTime = new List<ShopCoolingTime>();
    public List<RecentlyPlayedInfo> recentlyLevel = new List<RecentlyPlayedInfo>();
  }
}
