/*
 * Entry panel of the level editor. On the first visit, a player with no saved levels goes through
 * the guide panels before the panel shows; a player who has levels gets the guide marked done.
 * Show fills the recent-level widgets and plays the open tween. Creating, loading or picking a
 * level closes the panel, fires clickWidget once, and registers the editor's return-key handler.
 */
using Proto;
using System;
using UnityEngine;
using Utility;

/// <summary>
/// 新关卡打开初始界面
/// </summary>
public class NewLevelPanel : MonoBehaviour
{
    public NewLevelWidget[] newLevelWidgets;
    public GameObject nullLevelWidget;
    public GameObject otheLevelWidget;
    public GameObject allWidget;
    public Action clickWidget;

    private GuideEditorLevel guideEditorLevel;
    public Transform tweenObjcet;

    public void ShowNewLevelPanel()
    {
        Singleton<TalkingDtatTools>.Instance.EEnterEditorLevel();

        // If the player already has levels, the guide is marked done and saved. With none, the
        // guide chain opens, and Show is set as its final callback. Either way the return stops
        // Show from also running below.
        if(!GameSaveManager.Instance.gameData.editorGuideEnd )
        {
            if(Singleton<CusLevelMgr>.Instance.allMySpaceLevelSaveInfo.levelInfos.Count > 0)
            {
                GameSaveManager.Instance.gameData.editorGuideEnd = true;
                GameSaveManager.Instance.SaveGameData();

                Show();
            }
            else
            {
                //没有创建关卡 弹板
                EditorLevelGuidePanel.OpenEditorLevelGuidePanel(() => {

                    GuideUIPanel.OpenGuidePanel(() =>
                    {
                        EditorLevelGuidePanel panel = SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<EditorLevelGuidePanel>(true);
                        panel.callBack = Show;
                    });

                    
                });

                

            }
            return;
        }

        Show();


    }

    void Show()
    {

        gameObject.SetActive(true);

        // All widgets are hidden first. Only the first recent entries that fit are shown; for
        // example, five recent levels with three widgets show the first three.
        for (int i = 0; i < newLevelWidgets.Length; i++)
        {
            newLevelWidgets[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < Singleton<PlayerMgr>.Instance.recentlyLevelInfo.Count; i++)
        {
            if (newLevelWidgets.Length > i)
            {
                newLevelWidgets[i].ShowWidget(Singleton<PlayerMgr>.Instance.recentlyLevelInfo[i]);
            }
        }

        // After the open tween, the guide panel's Setp1 coroutine starts if the UI manager returns
        // that panel.
        Singleton<TweenerTools>.Instance.OpenTween(() => {
            var panel = SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<EditorLevelGuidePanel>(true);
            if(panel!=null)
            {
                panel.StartCoroutine(panel.Setp1());
            }
             

        }, tweenObjcet, true);

    }

    public void ClickNewLevel(CusLevelSaveInfo info)
    {
        CustomEditorLevelManager.instance.LoadCusLevelSaveInfo(info);
        CloasPanel();
        //返回键
        CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.menuPanel.PushEitorModeReturnUI();
    }

    /// <summary>
    /// clickWidget is cleared after it runs, so each assigned callback fires at most once.
    /// </summary>
    public void CloasPanel()
    {
        //触发回调
        if (clickWidget != null)
        {
            clickWidget();
            clickWidget = null;
        }

        Singleton<TweenerTools>.Instance.CloseTween(() =>
        {
            gameObject.SetActive(false);
         
        }, tweenObjcet);
    }

    void UniquePush()
    {
    }

    /// <summary>
    /// A new level is 20 lines by 16 rows. It gets a "[Local]"-prefixed GUID and takes the editor's
    /// current level type.
    /// </summary>
    public void CreateLevel()
    {
        CusLevelSaveInfo info = new CusLevelSaveInfo();
        info.levelName = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007055);
        info.levelData = ScriptableObject.CreateInstance<LevelData>();
        info.levelData.Line = 20;
        info.levelData.Row = 16;

        info.playerName = Singleton<PlayerMgr>.Instance.playerName;
        info.playerGUID = Singleton<PlayerMgr>.Instance.playerGUID;
        info.levelGUID = "[Local]"+UtilTools.GetGUID();

        info.levelData.LevelType = CustomEditorLevelManager.instance.LevelType;

        CustomEditorLevelManager.instance.StarEditorLevel(info);

        Singleton<TalkingDtatTools>.Instance.ECreateBrandNewLevel();

        CloasPanel();

        CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.menuPanel.PushEitorModeReturnUI();
    }

    //普通加载关卡
    public void OnClickLoadClick()
    {
        // Opens the load panel with LoadCallBack and closes this panel.
        UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true).editorLevelPanel.loadLevelPanel.ShowLevelLoad(LoadCallBack);
        CloasPanel();
    }

    //普通加载关卡
    void LoadCallBack()
    {
        // The panel reopens only if the editor is back in Idle mode after loading.
        if(CustomEditorLevelManager.instance.currModeType == CustomEditorLevelManager.ModeType.Idle)
        {
            gameObject.SetActive(true);

            Singleton<TweenerTools>.Instance.OpenTween(() => { }, tweenObjcet, true);
        }
       
    }


}
