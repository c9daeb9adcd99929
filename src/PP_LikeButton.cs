/*
 * Like button for the custom level held in CustomEditorLevelManager.cusLevelInfo. ShowLikeButton
 * tints the icon white if the player has already liked that level, otherwise defCol, and then
 * shows the button. LikeLevel sends a praise request only when online and not yet liked; taps
 * while offline do nothing.
 */
using UnityEngine;
public class PP_LikeButton : MonoBehaviour {
    public UISprite icon;

    public Color defCol; 

    public void ShowLikeButton()
    {
        if (PlayerMgr.Instance.IsExistLikeLevel(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID))
        {
            icon.color = Color.white;
        }
        else{
            icon.color = defCol;
        }
        gameObject.SetActive(true);
    }

    public void CloseLikeButton()
    {
        gameObject.SetActive(false);
    }
    public void LikeLevel()
    {
        Debug.Log("LikeLevel");

        if (PlayerMgr.Instance.isInternet)
        {

            // Returning early here prevents a second praise request for the same level.
            if ( PlayerMgr.Instance.IsExistLikeLevel(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID))
            {
                return;
            }

            NetworkSendManager.Instance.SendLevelPraise(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID, delegate(Proto.ProtoResponseBasic response)
            {
                // Responses other than Succeed leave the count, the liked list and the tint
                // unchanged.
                if (response.resultCode == (int)Proto.ResultCode.Succeed)
                {
                    Debug.Log("赞");
                    CustomEditorLevelManager.instance.cusLevelInfo.linkCount++;

                    // Adding the GUID makes IsExistLikeLevel true, so the ShowLikeButton call
                    // below turns the icon white and later taps return early.
                    PlayerMgr.Instance.myLikeLevel.Add(CustomEditorLevelManager.instance.cusLevelInfo.levelGUID);

                    Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.CusLevelInfoAlter, new object[] { CustomEditorLevelManager.instance.cusLevelInfo });

                    ShowLikeButton();
                }
            });
        }
     
    }
}
