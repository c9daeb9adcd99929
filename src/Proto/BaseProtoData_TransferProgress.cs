/*
 * Messages for the progress-transfer exchanges. PlayerCodeResponse returns an int playerCode with
 * a remainingSecond count, and TransferProgressRequest sends a playerCode, while
 * TransferProgressWithFBRequest sends an fbId instead. Both transfer responses return a newGuid, a
 * PlayerData and an ELevelData list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace Proto
{
  [Serializable]
  public class PlayerCodeRequest : ProtoRequestBasic
  {
  }

  [Serializable]
  public class PlayerCodeResponse : ProtoResponseBasic
  {
    public int playerCode;
    public long remainingSecond;
  }

  [Serializable]
  public class TransferProgressRequest : ProtoRequestBasic
  {
    public int playerCode = 0;
  }

  [Serializable]
  public class TransferProgressRespons : ProtoResponseBasic
  {
    public string newGuid;
    public PlayerData playerData;
    public List<ELevelData> levelData = new List<ELevelData>();
  }

  [Serializable]
  public class TransferProgressWithFBRequest : ProtoRequestBasic
  {
    public string fbId;
  }

  [Serializable]
  public class TransferProgressWithFBRespons : ProtoResponseBasic
  {
    public string newGuid;
    public PlayerData playerData;
    public List<ELevelData> levelData = new List<ELevelData>();
  }
}
