/*
 * Wraps one rewarded-video ad client. The constructor starts the mobile ads SDK and sets up that
 * client, and Init requests a video. Readiness checks and showing both go to that client, whatever
 * ad type is passed.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Utility;

public class ADSManager : Singleton<ADSManager>
{
    private Map<ADSType, ADSClient> clients = new Map<ADSType, ADSClient>();

    private string videoAdUnitId;
    private ADSClient videoClient;
    public ADSManager()
    {
        MobileAds.Initialize( "ca-app-pub-0000000000000000~0000000000" );
        videoAdUnitId = "ca-app-pub-0000000000000000/0000000000";
        videoClient = new ADSClient();
        videoClient.Init( videoAdUnitId );
    }

    public void Init()
    {
        videoClient.RequestVideoAD();
    }
    
    public bool AdReady(ADSType adsType)
    {
        return videoClient.AdReady();
    }

    public void ShowVideoAD( ADSType adsType, Action<bool> callBack)
    {
        videoClient.ShowVideoAD(callBack);
    }
}
