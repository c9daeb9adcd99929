/*
 * One level card in the load panel: it names itself so the grid can sort it, shows the author and
 * loads a small picture. The picture comes from a resource path for story levels and from the save
 * info's small texture otherwise. Clicks go to LoadLevelPanel.SelectWidget.
 */
using System;
using UnityEngine;

public class LoadLevelWidget : CusLevelWidgetBasic
{
    public UILabel palyerName;

    private LoadLevelPanel loadLevl;


    private bool isStory;

    public void ShowLevelWidget(CusLevelSaveInfo data, LoadLevelPanel loadLevl, bool isStory)
    {
        this.loadLevl = loadLevl;
        if (isStory)
        {
            //关卡进行从小到大的排序
            try
            {
                // Zero-padded to three digits, e.g. GUID 7 becomes 007, so name order follows
                // number order; on a parse failure the error is logged and the previous name
                // stays.
                this.gameObject.name = int.Parse(data.levelGUID).ToString("000");
            }
            catch (Exception e)
            {
                Debug.LogError(data.levelGUID + "  " + e.StackTrace);
            }

        }
        else
        {
            this.gameObject.name = data.levelGUID;
        }
        this.isStory = isStory;
        base.ShowLevelWidget(data);


        palyerName.text = data.playerName;

    }



    protected override void LoadTextrue()
    {
        // As in the base class, a picture that comes back after the card was destroyed or shown
        // with another level is dropped.
        CusLevelSaveInfo asked = data;
        if (!isStory)
        {

            data.GetTexture(CusLevelMgr.TextureType.Small, (Texture2D texture) =>
            {
                if (!isOnDestroy && asked == data)
                    SetTexture(texture);
            });
        }
        else
        {
            Debug.Log(string.Format("Story/Story{0}", data.levelGUID));
            // Story pictures come by path, e.g. GUID 7 gives Story/Story7.
            data.GetTexture(string.Format("Story/Story{0}", data.levelGUID), (Texture2D texture) =>
            {
                if (!isOnDestroy && asked == data)
                    SetTexture(texture);
            });
        }
    }

    private void SetTexture(Texture2D texture)
    {
        text2d = texture;
        // A null picture hides the icon and leaves the await object as it is.
        if (texture == null)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            icon.mainTexture = text2d;
            icon.gameObject.SetActive(true);
            @await.SetActive(false);
        }
    }

    public override void OnClickWidget(GameObject go)
    {
        loadLevl.SelectWidget(this);
    }
}
