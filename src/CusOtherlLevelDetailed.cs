/*
 * Shows the detail panel for a custom level made by another player, and handles the actions
 * offered on it: collecting or uncollecting, liking, copying into the editor, sharing and
 * reporting. ShowDeta fills the labels from a CusLevelSaveInfo, after the base class has handled
 * it; the base class also supplies the levelInfo and editorLevel members that the action methods
 * read. Networked actions run only while PlayerMgr reports isInternet. They send a request through
 * NetworkSendManager, and only in the callback, when the result code is Succeed, do they change
 * local lists, labels and events. RevampLevelData pulls the level JSON first when online, then
 * RevampLevel opens an unsaved copy in the editor and hides this panel.
 */
using Facebook.Unity;
using Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class CusOtherlLevelDetailed : CusLevelDetailedBasic
{
    public UILabel playerName;

    public UILabel praiseLabel;
    public UILabel collectLabel;
    public UISprite collectSprite;
    public UILabel passRateLabel;
    public UISprite likeSp;
    public GameObject myLevelButton;
    public GameObject otherLevelButton;
    public EditorTagWidget tagWidget;
    public OtherLevelListPanel levelLocal;

    public override void ShowDeta(CusLevelSaveInfo levelInfo)
    {
        base.ShowDeta(levelInfo);
        // For the local player's own levels, the current name from PlayerMgr is shown rather than
        // the name stored in the level info.
        playerName.text = levelInfo.playerGUID == Singleton<PlayerMgr>.Instance.playerGUID ?
            Singleton<PlayerMgr>.Instance.playerName : levelInfo.playerName;

        praiseLabel.text = levelInfo.linkCount.ToString();
        // With no challenges the rate would divide by zero, so a fixed 0/0(0%) text is used
        // instead.
        if (levelInfo.challengeCount != 0)
        {
            // For example, 3 passes of 4 challenges gives 75 and shows "3/4(75%)". The "00" format
            // pads to two digits, so 1 of 20 shows "05".
            float passprecent = levelInfo.passCount * 1.0f / levelInfo.challengeCount * 100f;
            passRateLabel.text = string.Format("{0}/{1}({2}%)", levelInfo.passCount, levelInfo.challengeCount, passprecent.ToString("00"));
        }
        else
        {
            passRateLabel.text = string.Format("{0}/{1}({2}%)", 0, 0, 0);
        }


        if (Singleton<PlayerMgr>.Instance.IsExistCollectLevel(levelInfo.levelGUID))
        {
            collectLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007052);
            collectSprite.spriteName = "Icon_Collec1";
        }
        else
        {
            collectLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007053);
            collectSprite.spriteName = "Icon_Collec2";
        }

        // The cast is non-null only when the list panel currently shown is a MyLevelListPanel, so
        // the button set depends on which list the detail was opened from.
        if (editorLevel.editorMainInter.currShowListPanel as MyLevelListPanel)
        {
            myLevelButton.SetActive(true);
            otherLevelButton.SetActive(false);
        }
        else
        {
            otherLevelButton.SetActive(true);
            myLevelButton.SetActive(false);
        }
        tagWidget.SetLevelState(levelInfo);
    }

    public void EnshrineLevel()
    {
        if (Singleton<PlayerMgr>.Instance.isInternet)
        {
            // The collected state is read before sending, so the request asks to add when absent
            // and remove when present. The callback then toggles based on that same snapshot.
            bool isExist = Singleton<PlayerMgr>.Instance.IsExistCollectLevel(levelInfo.levelGUID);
            System.Action<ProtoResponseBasic> call = (response) =>
            {
                if (response.resultCode == (int)ResultCode.Succeed)
                {
                    if (!isExist)
                    {
                        // The collected-levels cache may not be loaded yet; when it is null, only
                        // the GUID list and the UI are updated.
                        if (Singleton<CusLevelMgr>.Instance.allEnshrineLevelSaveInfo != null)
                        {
                            Singleton<CusLevelMgr>.Instance.allEnshrineLevelSaveInfo.AddLevelInfo(levelInfo, false);
                        }
                        Singleton<PlayerMgr>.Instance.myCollectLevel.Add(levelInfo.levelGUID);
                        Singleton<EventManager>.Instance.DispatchEvent(EventID.CusLevelCollectAlter, true, levelInfo);
                        collectLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007052);
                        collectSprite.spriteName = "Icon_Collec1";
                    }
                    else
                    {
                        Singleton<EventManager>.Instance.DispatchEvent(EventID.CusLevelCollectAlter, false, levelInfo);
                        if (Singleton<CusLevelMgr>.Instance.allEnshrineLevelSaveInfo != null)
                        {
                            Singleton<CusLevelMgr>.Instance.allEnshrineLevelSaveInfo.RemoveLevelInfo(levelInfo);
                        }
                        Singleton<PlayerMgr>.Instance.RemoveCollectLevel(levelInfo.levelGUID);
                        collectLabel.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007053);
                        collectSprite.spriteName = "Icon_Collec2";
                    }
                   // Level data is saved after either branch, but only when the server reported
                   // success.
                   Singleton<CusLevelMgr>.Instance.SaveLevelData();
                    }
            };
            Singleton<NetworkSendManager>.Instance.SendEnshrineLevel(levelInfo.levelGUID, !isExist, call);
          }
    
    }

    public void RevampLevelData()
    {
        if (Singleton<PlayerMgr>.Instance.isInternet)
        {
            Action<ProtoResponseBasic> call = (respon) =>
            {
                if (respon.resultCode == (int)ResultCode.Succeed)
                {
                    // The response is cast to EPullLevelJsonResponse. The pulled JSON goes through
                    // DeserializationLevel before the copy is made, while the offline path copies
                    // levelInfo as it is.
                    string lvlDataJson = ((EPullLevelJsonResponse)respon).levelJsonData;
                    DeserializationLevel(lvlDataJson);
                    RevampLevel(levelInfo);
                }
            };

            Singleton<NetworkSendManager>.Instance.SendEPullLevelJson(levelInfo.levelGUID,call);
        }
        else
        {
            RevampLevel(levelInfo);
        }
    }



    public void Report()
    {
        string eventName = "fb_fb001_report";
        float? price = null;
        var parameters = new Dictionary<string, object>();
        parameters.Add("levelGUID",levelInfo.levelGUID);
        parameters.Add("playerName",levelInfo.playerName);
        parameters.Add("reportPlayerName", Singleton<PlayerMgr>.Instance.playerName);
        parameters.Add("reportPlayerGUID", Singleton<PlayerMgr>.Instance.playerGUID);
        // The timestamp comes from SystemTime and uses a fixed year/month/day hour:minute:second
        // pattern.
        parameters.Add("reportTime", Singleton<SystemTime>.Instance.GetNowSystemDateTime().ToString("yyyy/MM/dd HH:mm:ss"));
        FB.LogAppEvent(eventName, price, parameters);

        // The hint is shown right after the event is logged, without waiting on any result.
        BubblingHintPanel.ShowBubbilingHint(1007085);
    }

    void RevampLevel(CusLevelSaveInfo levelInfo)
    {
        CusLevelSaveInfo currLevel = levelInfo.Copy();
        // A fresh GUID with a "[Local]" prefix keeps the copy apart from the original level, and
        // isSave false marks it as not yet saved.
        currLevel.levelGUID = "[Local]" + UtilTools.GetGUID();
        currLevel.isSave = false;
        editorLevel.editorMainInter.CaretLevel(currLevel);
        this.gameObject.SetActive(false);
    }

    public void ShareLevel()
    {
        // The texture key is the level GUID with the name of the Big texture type appended.
        string levelTexBigGUID = levelInfo.levelGUID + CusLevelMgr.TextureType.Big.ToString();

        string shareHitString = Singleton<RTDataManager>.Instance.GetLanguageTxtById(3002002);
        string shareContent = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007140);
        string levelTexUrl = Singleton<CusLevelMgr>.Instance.GetLevelTexUrl(levelTexBigGUID);
        Debug.Log(shareHitString);
        Debug.Log(shareContent);
        Debug.Log(levelTexUrl);
        FB.ShareLink(
            new Uri(GlobalConfig.androidStoreURL),  
            shareHitString,
            shareContent,
            new Uri(levelTexUrl),
            HandleResult);
    }

    protected void HandleResult(IShareResult result)
    {
        if (result == null)
        {
            return;
        }
    }

    public void PraiseLevel()
    {
        //如果是离线状态则不做点赞
        if (Singleton<PlayerMgr>.Instance.isInternet)
        {
            //这个关卡已经点赞则不做处理
            if (Singleton<PlayerMgr>.Instance.IsExistLikeLevel(levelInfo.levelGUID))
            {
                // An already liked level sends no request, so this client cannot count a like
                // twice.
                return;
            }

            Action<ProtoResponseBasic> call = (response) =>
            {
                if (response.resultCode == (int)ResultCode.Succeed)
                {
                    likeSp.spriteName = "icon_good_03";
                    // The count is raised locally so listeners of CusLevelInfoAlter see the new
                    // number without reloading the level.
                    levelInfo.linkCount++;
                    Singleton<PlayerMgr>.Instance.myLikeLevel.Add(levelInfo.levelGUID);
                    Singleton<EventManager>.Instance.DispatchEvent(EventID.CusLevelInfoAlter, levelInfo);
                }
            };
            Singleton<NetworkSendManager>.Instance.SendLevelPraise(levelInfo.levelGUID, call);
        }

    }
}
