/*
 * A detail view for a level in the player's own list. The level name is shown in an editable
 * input. A rename goes through the server when online. Offline, it is queued as a sync behaviour
 * and applied at once. Either way the change is broadcast with CusLevelInfoAlter and the level
 * data is saved. PassLevel needs a connection: it pulls the level JSON, deserializes it, switches
 * the run type to Pass and hides this view.
 */
using UnityEngine;
using Utility;
using Proto;

public class CusLocalLevelDetailed : CusLevelDetailedBasic
{
    public GameObject noPassObj;
    public GameObject passObj;

    public GameObject issueObj;
    public GameObject alterNameButton;

    public ImportPanel importPanel;
    public MyLevelListPanel levelLocal;

    public UIInput uiInput;

    private GameObject lastObj;

    private EditorMainInterfacePanel m_mainInterface;

    /// <summary>
    /// The main interface panel is fetched on first use and cached.
    /// </summary>
    private EditorMainInterfacePanel mainInterface
    {
        get
        {
            if(m_mainInterface == null)
            {
                m_mainInterface = UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true).editorMainInter;
            }
            return m_mainInterface;
        }
    }


    public override void ShowDeta(CusLevelSaveInfo levelInfo)
    {
        base.ShowDeta(levelInfo);

        uiInput.value = levelInfo.levelName;


    }

    /// <summary>
    /// Only the latest object passed in stays visible, because the previous one is hidden first.
    /// </summary>
    private void SetButtonObj(GameObject go)
    {
        if (lastObj != null)
        {
            lastObj.SetActive(false);
        }
        go.SetActive(true);
        lastObj = go;
}


    public void AlterLevelNaem()
    {
        // An empty input sends nothing and changes nothing.
        if(uiInput.value == string.Empty)
        {
            return;
        }

        if (PlayerMgr.Instance.isInternet)
        {
            // The name that was sent, not what the input holds when the answer comes.
            string name = uiInput.value;
            NetworkSendManager.Instance.SendAlterLevelName(levelInfo.levelGUID, name, delegate (ProtoResponseBasic respon)
            {
                // Only a success code applies the rename. Any other result leaves the name
                // unchanged and shows nothing.
                if (respon.resultCode == (int)ResultCode.Succeed)
                {
                    AlaterLevelName(name);
                    // The broadcast lets any list card with this levelGUID redraw with the new
                    // name.
                    EventManager.Instance.DispatchEvent(EventID.CusLevelInfoAlter, new object[] { levelInfo });
                    CusLevelMgr.Instance.SaveLevelData();
                }
            });
        }
        else
        {
            // The GUID and the new name are recorded for later sync, and the rename is applied
            // locally right away.
            SyncDataManager.Instance.SendBehavior(SyncData.BehaviorType.AlaterLevelName, new System.Collections.Generic.List<object>() { levelInfo.levelGUID, uiInput.value });
            AlaterLevelName(uiInput.value);
            EventManager.Instance.DispatchEvent(EventID.CusLevelInfoAlter, new object[] { levelInfo });
            CusLevelMgr.Instance.SaveLevelData();
        }
    }


    public void PassLevel()
    {
        if (PlayerMgr.Instance.isInternet == true)
        {
            NetworkSendManager.Instance.SendEPullLevelJson(levelInfo.levelGUID, delegate (ProtoResponseBasic respon)
                {
                    if (respon.resultCode == (int)ResultCode.Succeed)
                    {
                        // The level is deserialized before the run type switches to Pass.
                        string jsonLevelCode = (respon as EPullLevelJsonResponse).levelJsonData;
                        DeserializationLevel(jsonLevelCode);
                        CustomEditorLevelManager.instance.AlaterRunType(CustomEditorLevelManager.RunLevelType.Pass, levelInfo);

                        gameObject.SetActive(false);
                    }
                }
            );
        }
        else
        {
            BubblingHintPanel.ShowBubbilingHint(1007070);//"没有连接网络，无法进行通关！";
        }
    }

    public void IssueLevel()
    {
        if (PlayerMgr.Instance.isInternet == true)
        {
        }
    }

    public void ShareLevel()
    {
        BubblingHintPanel.ShowBubbilingHint(1007050);// "尚未开放，敬请期待";
    }
}
