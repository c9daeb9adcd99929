/*
 * Holds the request and response messages for level operations: listing and paging the player's
 * space, browsing online levels, and renaming, deleting, saving, praising, challenging, pulling,
 * clearing, collecting, passing, publishing and searching levels. Each request extends
 * ProtoRequestBasic, and most of them name their target by a levelGUID string. Each response
 * extends ProtoResponseBasic. Level summaries come back as lists of ELevelData, and each of those
 * list fields starts empty, so a new instance has no null list. Level content is a JSON string,
 * named levelDataJson in the save and publish requests and in ELevelData, and levelJsonData in the
 * challenge and pull responses.
 */
using System;
using System.Collections.Generic;

namespace Proto
{
  [Serializable]
  public class EMySpaceRequest : ProtoRequestBasic
  {

  }

  [Serializable]
  public class EMySpaceResponse : ProtoResponseBasic
  {
    public List<ELevelData> myLevel = new List<ELevelData>();
  }

  [Serializable]
  public class EFindMySpaceMoreLevelRequest : ProtoRequestBasic
  {
    public int skipIndex;
    public int levelType;
  }

  [Serializable]
  public class EFindMySpaceMoreLevelResponse : ProtoResponseBasic
  {
    public List<ELevelData> levelData = new List<ELevelData>();
  }

  /// <summary>
  /// Unlike EFindMySpaceMoreLevelRequest, which sends skipIndex, this request sends currIndex,
  /// together with three int selectors and a filtrateName string.
  /// </summary>
  [Serializable]
  public class EInternetLevelRequest : ProtoRequestBasic
  {
    public int levelType;
    public int levelTag;
    public int cusType;
    public int currIndex;
    public string filtrateName;
  }

  [Serializable]
  public class EInternetLevelResponse : ProtoResponseBasic
  {
    public List<ELevelData> levelData = new List<ELevelData>();
  }

  /// <summary>
  /// Summary record used by every level list in this file and by both transfer responses. It
  /// carries both levelOwner and a playerGUID. levelStatus is a single byte, updateTime is a long,
  /// and the counters are int.
  /// </summary>
  [Serializable]
  public class ELevelData
  {
    public string levelName;
    public string levelOwner;
    public byte levelStatus;
    public long updateTime;
    public string picUri;
    public string levelGUID;
    public int likeCount;
    public int cubeCount;
    public int passCount;
    public int challengeCount;
    public int levelType;
    public int playerPassState;
    public string playerGUID;
    public int levelTag;
    public int bgSkinId;
    public string levelStory;
    public string levelDataJson;
  }

  [Serializable]
  public class EAlterLevelNameRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public string alterName;
  }

  [Serializable]
  public class EAlterLevelNameResponse : ProtoResponseBasic
  {
  }

  [Serializable]
  public class EDeleteLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
  }

  [Serializable]
  public class EDeleteLevelResponse : ProtoResponseBasic
  {
  }

  [Serializable]
  public class ESaveLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public string levelDataJson;
    public string levelName;
    public int levelType;
    public int bgSkinId;
  }

  /// <summary>
  /// Unlike the other level responses, this one returns a levelGUID.
  /// </summary>
  [Serializable]
  public class ESaveLevelResponse : ProtoResponseBasic
  {
    public string levelGUID;
  }

  [Serializable]
  public class ELevelPraiseRequest : ProtoRequestBasic
  {
    public string levelGUID;
  }

  [Serializable]
  public class ELevelPraiseResponse : ProtoResponseBasic
  {
  }

  [Serializable]
  public class EChallengeLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
  }

  [Serializable]
  public class EChallengeLevelResponse : ProtoResponseBasic
  {
    public string levelJsonData;
    public int adsRewardType;
  }

  [Serializable]
  public class EPullLevelJsonRequest : ProtoRequestBasic
  {
    public string levelGUID;
  }

  [Serializable]
  public class EPullLevelJsonResponse : ProtoResponseBasic
  {
    public string levelJsonData;
  }

  [Serializable]
  public class ELevelClearingRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public bool isPass;
    public int blockCount;
  }

  /// <summary>
  /// This response returns an adsRewardType, like EChallengeLevelResponse and
  /// StoryLevelClearingResponse.
  /// </summary>
  [Serializable]
  public class ELevelClearingResponse : ProtoResponseBasic
  {
    public int adsRewardType;
  }

  [Serializable]
  public class ECollectLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public bool isCollect;
  }

  [Serializable]
  public class ECollectLevelResponse : ProtoResponseBasic
  {
  }

  [Serializable]
  public class EPassLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public int passBlockCount;
    public string levelName;
  }

  [Serializable]
  public class EPassLevelResponse : ProtoResponseBasic
  {
  }

  /// <summary>
  /// This is the widest request: it repeats the save fields (levelGUID, levelName, levelDataJson,
  /// levelType, bgSkinId) and adds passBlockCount, levelTag, levelMassge and levelStory.
  /// </summary>
  [Serializable]
  public class EPublishLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public int passBlockCount;
    public string levelName;
    public string levelDataJson;
    public int levelType;
    public int levelTag;
    public int bgSkinId;
    public string levelMassge;
    public string levelStory;
  }

  [Serializable]
  public class EPublishLevelResponse : ProtoResponseBasic
  {
  }

  [Serializable]
  public class ESearchLevelRequest : ProtoRequestBasic
  {
    public string levelGUID;
    public string searchName;
  }

  /// <summary>
  /// Results come back in myHistoryLevel rather than in a levelData list.
  /// </summary>
  [Serializable]
  public class ESearchLevelResponse : ProtoResponseBasic
  {
    public List<ELevelData> myHistoryLevel = new List<ELevelData>();
  }
}
