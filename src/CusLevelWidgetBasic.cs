/*
 * A base card for one custom level in a list. It shows the level name, an optional type icon and
 * an optional tag, and loads the small thumbnail asynchronously behind a waiting placeholder. It
 * listens for CusLevelInfoAlter and redraws when the changed level has the same levelGUID.
 * Subclasses override OnClickWidget and extend ShowLevelWidget.
 */
using UnityEngine;
using Utility;


public class CusLevelWidgetBasic : MonoBehaviour
{
    [HideInInspector]
    public bool isUse;

    public UITexture icon;
    public UILabel levelName;

    public UISprite levelTypeIcon;

    public EditorTagWidget tagWidget;

    public CusLevelSaveInfo data;


    public Texture2D text2d;
    public GameObject await;
    /// <summary>
    /// Set in OnDestroy so that a thumbnail arriving later is ignored.
    /// </summary>
    public bool isOnDestroy;

    private void CusLevelInfoAlter(params object[] data)
    {
        // A card that has never been shown has no data and ignores the event.
        if(this.data == null)
        {
            return;
        }

        CusLevelSaveInfo info = ((CusLevelSaveInfo)data[0]);
        // On a GUID match, the received object replaces data and the card is redrawn, which also
        // reloads the thumbnail.
        if (info.levelGUID == this.data.levelGUID)
        {
            this.data = info;
            ShowLevelWidget(info);
        }
    }

    public void OnDestroy()
    {
        isOnDestroy = true;
        EventManager.Instance.RemoveEventListener(EventID.CusLevelInfoAlter, CusLevelInfoAlter);
    }

    private void Awake()
    {
        EventManager.Instance.AddEventListener(EventID.CusLevelInfoAlter, CusLevelInfoAlter);
        UIEventListener.Get(gameObject).onClick = OnClickWidget;
    }

    /// <summary>
    /// 点击Widget
    /// </summary>
    public virtual void OnClickWidget(GameObject go)
    {

    }

    /// <summary>
    /// 显示关卡Widget
    /// </summary>
    public virtual void ShowLevelWidget(CusLevelSaveInfo data)
    {
        isUse = true;
        gameObject.SetActive(true);
        this.data = data;
        // The placeholder stays visible and the icon hidden until a non-null texture arrives.
        await.SetActive(true);
        icon.gameObject.SetActive(false);
        LoadTextrue();

        levelName.text = data.levelName;

        // The type icon and the tag are null-checked, so a card prefab without them still shows
        // the rest.
        if (levelTypeIcon != null)
        {
            levelTypeIcon.spriteName = ConvertArtName.EditorSpceLevelType(data.levelData.LevelType);
            levelTypeIcon.MakePixelPerfect();
        }

        if(tagWidget != null)
        {
            tagWidget.SetLevelState(data);
        }
    }

    protected virtual void LoadTextrue()
    {
        // The small texture may come back after the card was destroyed or shown with another
        // level; isOnDestroy and the level it was asked for guard those cases.
        CusLevelSaveInfo asked = this.data;
        this.data.GetTexture(CusLevelMgr.TextureType.Small, delegate (Texture2D texture)
        {
            if (isOnDestroy || asked != this.data)
            {
                return;
            }
            text2d = texture;
            // A null texture leaves the placeholder visible and the icon hidden.
            if (texture == null)
            {
                icon.gameObject.SetActive(false);
            }
            else
            {
                icon.mainTexture = text2d;
                icon.gameObject.SetActive(true);
                await.SetActive(false);
            }
        });
    }

    /// <summary>
    /// 关闭Widget
    /// </summary>
    public void CloseWidget()
    {
        // data is kept after closing, so a later CusLevelInfoAlter for this level calls
        // ShowLevelWidget and makes the card active again.
        isUse = false;
        gameObject.SetActive(false);
    }
}
