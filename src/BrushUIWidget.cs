/*
 * A pooled button for one brush type inside BrushPanel. Clicking it reports to
 * BrushPanel.SelectWidget and then switches to highlighted sprites. CloseBj restores the normal
 * sprites when another widget is selected. It listens for LevelSkinAlater and takes the new skin
 * config when the brush type matches its own. Its pool interface hooks do nothing.
 */
using UnityEngine;
using Excel2Json;
using Utility;

public class BrushUIWidget : MonoBehaviour,IPoolObject
{
    public BrushPanel burshPanel;

    public CustomEditorLevelManager.UseSkinConfig useConfig;

    public UISprite icon;
    public UISprite bj;

    private string iconName;

    public void Awake()
    {
        // The event listener added here is removed in OnDestroy.
        UIEventListener.Get(gameObject).onClick = OnClickWidget;

        EventManager.Instance.AddEventListener(EventID.LevelSkinAlater, LevelSkinAlater);
    }

    public void OnDestroy()
    {
        EventManager.Instance.RemoveEventListener(EventID.LevelSkinAlater, LevelSkinAlater);
    }

    private void LevelSkinAlater(params object[] data)
    {
        LevelSkinConfig levelSkinConfig = (LevelSkinConfig)data[0];

        // Every widget receives the event, and only the one whose brush type matches replaces its
        // skin config.
        if (levelSkinConfig.brushType == useConfig.skinConfig.brushType)
        {
            useConfig.skinConfig = levelSkinConfig;
        }
    }

    public void ShowWidget(CustomEditorLevelManager.UseSkinConfig config)
    {
        // The GameObject is named after the brush type number, for example "3".
        name = config.editirLevelConfig.brushType.ToString();

        useConfig = config;

        gameObject.SetActive(true);

        // The base sprite name is kept so the highlight can append "_L" and CloseBj can restore
        // it.
        iconName = config.editirLevelConfig.icon;

        icon.spriteName = config.editirLevelConfig.icon;
        icon.MakePixelPerfect();
    }

    private void OnClickWidget(GameObject go)
    {
        // SelectWidget clears the previous highlight first. Re-clicking the same widget clears it
        // and then highlights it again here.
        burshPanel.SelectWidget(this);
        bj.spriteName = "Btn_Edit_04_L";
        icon.spriteName = iconName + "_L";
    }

    public void CloseBj()
    {
        bj.spriteName = "Btn_Edit_04";
        icon.spriteName = iconName;
    }

    #region 对象池接口

    /// <summary>
    /// 对象名
    /// </summary>
    public string poolObjName { get; set; }

    /// <summary>
    /// 是否使用
    /// </summary>
    public bool isUse { get; set; }

    /// <summary>
    /// Prefab Hash Code
    /// </summary>
    public int PrefabHash { get; set; }

    /// <summary>
    /// 获取Transform
    /// </summary>
    public Transform myTran
    {
        // Always returns this widget's own transform, and assignments are ignored.
        get { return transform; }
        set { }
    }

    public void ResetData()
    {

    }

    public void ActiveObj()
    {

    }

    public void DormancyObj()
    {

    }

    public void DestroyObj()
    {

    }
    #endregion
}
