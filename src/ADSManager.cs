using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Utility;

/// <summary>
/// Holds one rewarded-video client; every ad request, readiness check and show goes through it.
/// </summary>
public class ADSManager : Singleton<ADSManager>
{
    private Map<ADSType, ADSClient> clients = new Map<ADSType, ADSClient>();

    private string perfectID;
    private ADSClient perfectClientPerfect;
    /// <summary>
    /// Initializes the Mobile Ads SDK before creating the client, so the client is set up against
    /// an initialized SDK.
    /// </summary>
    public ADSManager()
    {
        MobileAds.Initialize( "ca-app-pub-0000000000000000~0000000000" );
        perfectID = "ca-app-pub-0000000000000000/0000000000";
        perfectClientPerfect = new ADSClient();
        perfectClientPerfect.Init( perfectID );
    }

    /// <summary>
    /// Call this before AdReady or ShowVideoAD so a video is already loading.
    /// </summary>
    public void Init()
    {
        perfectClientPerfect.RequestVideoAD();
    }
    
    public bool AdReady(ADSType adsType)
    {
        return perfectClientPerfect.AdReady();
    }

    public void ShowVideoAD( ADSType adsType, Action<bool> callBack)
    {
        perfectClientPerfect.ShowVideoAD(callBack);
    }
}
