/*
 * Messages for renaming the player and for entering, clearing and requesting a hint on story
 * levels, each keyed by an int level id. StoryLevelEnterResponse and StoryLevelClearingResponse
 * also return an adsRewardType.
 */
using System;

namespace Proto
{
  [Serializable]
  public class AlterPlayerNameRequest : ProtoRequestBasic
  {
    public string playerName;
  }

  [Serializable]
  public class AlterPlayerNameResponse : ProtoResponseBasic
  {

  }

  [Serializable]
  public class StoryLevelEnterRequest : ProtoRequestBasic
  {
    /// <summary>
    /// Spelled levelId, unlike the levelID fields of the clearing and hint requests.
    /// </summary>
    public int levelId;
  }

  [Serializable]
  public class StoryLevelEnterResponse : ProtoResponseBasic
  {
    public int playerStamina;
    public int adsRewardType;
  }

  [Serializable]
  public class StoryLevelClearingRequest : ProtoRequestBasic
  {
    public int levelID;
    public int useBlockCount;
    public bool isPerfect;
  }

  [Serializable]
  public class StoryLevelClearingResponse : ProtoResponseBasic
  {
    public int adsRewardType;
  }

  [Serializable]
  public class StoryLevelHintRequest : ProtoRequestBasic
  {
    public int levelID;
  }

  [Serializable]
  public class StoryLevelHintResponse : ProtoResponseBasic
  {
    public int currHint;
  }
}
