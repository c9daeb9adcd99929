/*
 * Test buttons that send Facebook App Events with random values: a purchase with item tags and no
 * currency, and an initiated checkout with content parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class TestFBEvent : MonoBehaviour
{



    // Use this for initialization
    void Start()
    {
    }

    public void OnClickLogPurchase()
    {
        var item = new Dictionary<string, object>();
        item["ItemName1"] = "SKU1";
        item["ItemName2"] = "SKU2";
        // Random.Range with ints excludes the maximum, so the amount is 1 to 49.
        FB.LogPurchase(Random.Range(1,50), null, item);
    }

    public void OnClickLogInitiatedCheckout()
    {
        string eventName = AppEventName.InitiatedCheckout;
        float? valueToSum = Random.Range(1, 10);
        var parameters = new Dictionary<string, object>();
        parameters.Add(AppEventParameterName.ContentID, "体力5点");
        parameters.Add(AppEventParameterName.ContentType, "道具");
        parameters.Add(AppEventParameterName.Currency, "USD");
        // Integer range, so NumItems is 3 or 4.
        parameters.Add(AppEventParameterName.NumItems, Random.Range(3, 5));
        
        FB.LogAppEvent(eventName,valueToSum,parameters);
    }
}
