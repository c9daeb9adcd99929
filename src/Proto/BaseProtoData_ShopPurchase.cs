/*
 * Messages for shop purchases, for creating and settling orders, and for binding a Facebook
 * account. Each request extends ProtoRequestBasic and each response extends ProtoResponseBasic.
 * PlayOrderCreateResponse returns a payload string, and OrderSettlementRequest has a payload field
 * of the same type alongside shopId, orderId, receipts and an isSuccessful flag.
 */
using System;
using System.Collections.Generic;

namespace Proto
{
  [Serializable]
  public class ShopBuyRequest : ProtoRequestBasic
  {
    /// <summary>
    /// Starts as an empty list, so one request can carry zero or more shop ids.
    /// </summary>
    public List<int> buyIDs = new List<int>();
  }

  [Serializable]
  public class ShopBuyResponse : ProtoResponseBasic
  {
    public long adsCDTime;
  }

  [Serializable]
  public class PlayOrderCreateRequest : ProtoRequestBasic
  {
    public int shopId;
  }

  [Serializable]
  public class PlayOrderCreateResponse : ProtoResponseBasic
  {
    public string payload;
  }

  [Serializable]
  public class BindFacebookRequest : ProtoRequestBasic
  {
    public string fbUserId;
    public bool ignoreOtherBind;
  }

  [Serializable]
  public class OrderSettlementRequest : ProtoRequestBasic
  {
    public bool isSuccessful;
    public string payload;
    public int shopId;
    public string orderId;
    public string receipts;
  }

  [Serializable]
  public class OrderSettlementResponse : ProtoResponseBasic
  {
    
  }

  [Serializable]
  public class BindFacebookResponse : ProtoResponseBasic
  {

  }
}
