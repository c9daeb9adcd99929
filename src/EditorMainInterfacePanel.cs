/*
 * Runs the level editor hub: it opens and closes with a tween, keeps exactly one level space and
 * one level list panel on screen, and routes search input to the current space. SetSpacePanel
 * closes the previous space before showing the next one, and the two Show…ListPanel methods do the
 * same for list panels. ShowMainInterPanel sets the button-tween flags before ClickMySpace, so the
 * first space shown plays its button tween. Closing goes through CloseUI, which switches back to
 * the main scene when the close tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Proto;
using Utility;

public class EditorMainInterfacePanel : MonoBehaviour
{
	//关卡编辑界面
	public EditorLevelPanel editorLevelPanel;
	//我的空间
	public MySpacePanel mySpace;
	//寻找空间
	public FindSpaceLevelPanel findSpaceLevel;
    //个人空间
    public MyLevelListPanel myLevelListPanel;
    //查看他人关卡
    public OtherLevelListPanel otherLevelListPanel;
    //导入关卡面板
    public ImportPanel importPanel;

    //搜索输入框
    public UIInput cullInput;
    //关闭过滤区域
    public GameObject cloaseCullObj;
    //滑动箭头
    public PanelArrows panelArrows;

    public ToggleGurop spaceSelectToggle;

    /// <summary>
    ///最后一次打开的空间
    /// </summary>
    private LevelSpaceBasic m_lastShowSpace;
    /// <summary>
    ///当前打开的空间
    /// </summary>
    public LevelSpaceBasic currShowSpace
    {
        get
        {
            return m_lastShowSpace;
        }
    }

    private LevelListPanelBasic m_currShowListPanel;
    public LevelListPanelBasic currShowListPanel
    {
        get
        {
            return m_currShowListPanel;
        }
    }

    public Transform tweenObject;
    public enum SpaceState
    {
        MySpace,
        OfficialSpace,
        FindSpace,
    }
    public SpaceState spaceState;

    public void ShowMainInterPanel()
    {
        // These flags must be set before ClickMySpace runs, because FindSpaceLevelPanel.ShowSpace
        // plays its button tween only when its flag is set, and then clears it.
        mySpace.isOpenButtonTween = true;
        findSpaceLevel.isOpenButtonTween = true;

        gameObject.SetActive(true);
        ClickMySpace();
        // The back-key handler is pushed only after the open tween finishes, so pressing back
        // mid-tween does not trigger CloseUI.
        Singleton<TweenerTools>.Instance.OpenTween(() =>
        {
            Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(CloseUI);
        },
        tweenObject, true);
    }
    public void ClosePanel()
    {
        // Cleared here so a space shown again without ShowMainInterPanel does not replay its
        // button tween.
        mySpace.isOpenButtonTween = false;
        findSpaceLevel.isOpenButtonTween = false;

        gameObject.SetActive(false);
    }

    public void ClickMySpace()
    {
        spaceState = SpaceState.MySpace;
        spaceSelectToggle.SelectTc(1);
        SetSpacePanel(mySpace);
    }
    public void ClickOfficialActivity()
    {
        // Only shows a hint; spaceState and the shown space stay as they were.
        BubblingHintPanel.ShowBubbilingHint(1007049);
    }
    public void ClickFindSpace()
    {
        // When offline, no request is sent and the current space stays shown.
        if (!Singleton<PlayerMgr>.Instance.isInternet)
        {
            BubblingHintPanel.ShowBubbilingHint(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007070));
            return;
        }
        // Space, toggle and panel change only on a successful response, so a failed request leaves
        // the previous space in place. The query sent here (all tags, no background type, sorted
        // by Like, no name, offset 0) matches the defaults FindSpaceLevelPanel.ShowSpace resets
        // to.
        Singleton<NetworkSendManager>.Instance.SendInternetLevel((response) =>
        {
            if (response.resultCode == (int)ResultCode.Succeed)
            {
                spaceState = SpaceState.FindSpace;
                spaceSelectToggle.SelectTc(3);

                EInternetLevelResponse intResp = (EInternetLevelResponse)response;

                SetSpacePanel(findSpaceLevel);
                findSpaceLevel.InitWidget(intResp);
                Singleton<TalkingDtatTools>.Instance.EEnterMoreLevels();
            }
        },
        CusLevelSaveInfo.LevelTag.All, GlobalConfig.LevelType.Null, 
            FindSpaceLevelPanel.LevelCusData.Like, 
            string.Empty, 0);
    }

    /// <summary>
    /// 设置当前空间，并且重置上个空间
    /// </summary>
    /// <param name="showSpace"></param>
    private void SetSpacePanel(LevelSpaceBasic showSpace)
    {
        // On the first call there is no previous space, so nothing is closed.
        if (m_lastShowSpace != null)
        {
            m_lastShowSpace.CloaseSpace();
        }

        m_lastShowSpace = showSpace;
        m_lastShowSpace.ShowSpace();
    }

    public void ShowMyLevelListPanel(List<CusLevelSaveInfo> levelInfos)
    {
        // The old panel's filter text is copied over before it closes, so a search survives
        // switching from the other-levels list to the own-levels list.
        if (m_currShowListPanel != null)
        {
            myLevelListPanel.cullMassge = m_currShowListPanel.cullMassge;
            m_currShowListPanel.CloasePanel();
        }

        m_currShowListPanel = myLevelListPanel;
        myLevelListPanel.ShowMyLevel(levelInfos);
    }
    public void ShowOtherLevelListPanel(List<CusLevelSaveInfo> levelInfos)
    {
        if (m_currShowListPanel != null)
        {
            otherLevelListPanel.cullMassge = m_currShowListPanel.cullMassge;
            m_currShowListPanel.CloasePanel();	
        }

        m_currShowListPanel = otherLevelListPanel;
        otherLevelListPanel.ShowMyLevel(levelInfos);
    }

    public void CaretLevel(CusLevelSaveInfo levelInfo)
    {
        editorLevelPanel.ShowEditorLevelPanel();
        CustomEditorLevelManager.instance.StarEditorLevel(levelInfo);
    }

    public void StartCull()
    {
        // With no list panel or an empty search box, nothing happens and the clear-filter button
        // stays hidden.
        if (m_currShowListPanel == null || cullInput.value == null || cullInput.value == string.Empty )
        {
            return;
        }
        cloaseCullObj.SetActive(true);
        // The space decides how to filter; the find space re-queries the server with the name.
        m_lastShowSpace.StartCull(cullInput.value);
    }
    public void CloasCull()
    {
        cloaseCullObj.SetActive(false);
        m_lastShowSpace.CloasCull();
    }

    public void ExitEditorLevel()
    {
        // The exit button pops the back-key entry pushed in ShowMainInterPanel, then closes the
        // same way the back key does.
        Singleton<AndroidReturnKeyCtrl>.Instance.OnlyPop();
        CloseUI();
    }

    private void CloseUI()
    {
        Singleton<TweenerTools>.Instance.CloseTween(
         () =>
         {
             Utility.SingletonMonoBehaviour<ChangeSceneController>.Instance.SwitchScene(BaseScene.SceneId.Main);
         }
         , tweenObject);
    }
}
