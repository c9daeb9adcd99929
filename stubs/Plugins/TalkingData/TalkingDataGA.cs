// Stand-in for the TalkingData Game Analytics SDK (TalkingDataGA, TDGAMission, TDGAItem, TDGAVirtualCurrency;
// TDGAGender is in src/). Every call records nothing and sends nothing.
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) { }
    public static void OnEnd() { }
    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
}

public static class TDGAMission
{
    public static void OnFailed(string missionId, string cause) { }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }
    public static void OnChargeSuccess(string orderId) { }
}

// The SDK's namespace, which two files import; the classes above are global.
namespace TD
{
}
