/*
 * Payment and ad-reward messages. PayRequest and PayIosRequest have identical fields, an
 * evidenceJson string and serIp, while PaySTSRequest carries itemOdreId, itemId and proof. None of
 * the response classes here add anything to ProtoResponseBasic.
 */
using System;

namespace Proto
{
  [Serializable]
  public class PayRequest : ProtoRequestBasic
  {
    public string evidenceJson;
    public string serIp;
  }
  [Serializable]
  public class PayResponse : ProtoResponseBasic
  {

  }

  [Serializable]
  public class PayIosRequest : ProtoRequestBasic
  {
    public string evidenceJson;
    public string serIp;
  }
  [Serializable]
  public class PayIosResponse : ProtoResponseBasic
  {

  }

  [Serializable]
  public class PaySTSRequest : ProtoRequestBasic
  {
    public string itemOdreId;
    public string itemId;
    public string proof;
  }

  [Serializable]
  public class PaySTSResponse : ProtoResponseBasic
  {

  }


  [Serializable]
  public class AdsRewardRequest : ProtoRequestBasic
  {
    /// <summary>
    /// levelID is a string here, as in RecentlyPlayedInfo, not an int as in the story-level
    /// requests.
    /// </summary>
    public string levelID;
  }

  [Serializable]
  public class AdsRewardResponse : ProtoResponseBasic
  {

  }
}
