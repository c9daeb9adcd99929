/*
 * Defines the shared request and response bases, the player-related messages, and the small
 * records that PlayerData holds in its lists. Every request here extends ProtoRequestBasic, and
 * every response except SyncDataResponse extends ProtoResponseBasic, so each of those messages
 * carries the same identity fields alongside its own payload. All types hold only public fields
 * and have no behaviour. LoginResponse nests a PlayerData, which in turn holds lists of
 * StoryLevelData, SyncDataResponse, ShopCoolingTime and RecentlyPlayedInfo.
 */
using System;
using System.Collections.Generic;

namespace Proto
{
  #region Base

  /// <summary>
  /// Base of every request class in these files, so playerGUID, token and deviceUniqueIdentifier
  /// travel with each request.
  /// </summary>
  public class ProtoRequestBasic
  {
    public string playerGUID;
    public string token;
    public string deviceUniqueIdentifier;
  }

  /// <summary>
  /// Base of the response classes; it repeats playerGUID and token, and adds two separate int
  /// codes.
  /// </summary>
  public class ProtoResponseBasic
  {
    public int resultCode;
    public int errorCode;
    public string playerGUID;
    public string token;
  }

  #endregion

  #region Player

  [Serializable]
  public class ChangePlayerSkinRequest : ProtoRequestBasic
  {
    public int skinID;
  }

  [Serializable]
  public class ChangePlayerSkinResponse : ProtoResponseBasic
  {

  }

  [Serializable]
  public class GetArrivedRewardRequest : ProtoRequestBasic
  {
    public int levelID;
  }

  [Serializable]
  public class GetArrivedRewardResponse : ProtoResponseBasic
  {

  }

  [Serializable]
  public class LoginRequest : ProtoRequestBasic
  {
    public string syncGameData;
    public string account;
  }

  [Serializable]
  public class LoginResponse : ProtoResponseBasic
  {
    public PlayerData playerData;
  }

  /// <summary>
  /// levelID is a string here, unlike the int levelID in StoryLevelData.
  /// </summary>
  [Serializable]
  public class RecentlyPlayedInfo
  {
    public string levelID;
    public int recentlyType;
    public string levelName;
    public string playerName;
    public int levelType;
  }

  [Serializable]
  public class MoreRewardsRequest : ProtoRequestBasic
  {
    public string levelGUID;
  }

  [Serializable]
  public class MoreRewardsResponse : ProtoResponseBasic
  {

  }

  [Serializable]
  public class ShopCoolingTime
  {
    public int shopId;
    public long finishTiem;
  }

  /// <summary>
  /// This class does not derive from ProtoResponseBasic despite its name; it appears only as an
  /// element of PlayerData.syncData. A new instance starts with an empty param list.
  /// </summary>
  [Serializable]
  public class SyncDataResponse
  {
    public int behaviorType;
    public List<string> param = new List<string>();
  }

  [Serializable]
  public class ItemData
  {
    public int itemId;
    public int itemCount;
  }

  [Serializable]
  public class StoryLevelData
  {
    public int levelID = 0;
    public int levelState;
    public int passGrade;
    public bool isGetArrivedReward = false;
  }

  #endregion
}
