/*
 * Runs a daily present popup: ShowPresient resets the panel to show only the present box and
 * tweens it open, OnClickPresient claims the reward from the server, and OnClickConfirm tweens the
 * panel shut before activating the main scene. A successful claim swaps the box for the reward
 * view, while a failed one closes the panel.
 */
using UnityEngine;
using Utility;

public class FestivalUIControl : MonoBehaviour
{
    public UDPMain uDPMain;
    public Transform twObj;
    public GameObject presientBox;
    public GameObject bntConfirm;//確認按鈕
    public GameObject rewardObj;//獎勵
    private static System.Action akk;

    public void ShowPresient()
    {
        bntConfirm.SetActive(false);
        rewardObj.SetActive(false);
        presientBox.SetActive(true);
        TweenerTools.Instance.OpenTween(delegate ()
        {

        }, twObj, true);
    }

    public void OnClickPresient()
    {
        NetworkSendManager.Instance.SendEverydayReward((response) =>
        {
            if (response.resultCode == (int)GlobalConfig.protocolResult.Success)
            {
                // Rewards are granted locally only after the server reports success: 300 gold and
                // 5 hints.
                PlayerMgr.Instance.GoldMgr.AddGold(300);
                GameSaveManager.Instance.gameData.hintCount += 5;
                EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
                bntConfirm.SetActive(true);
                rewardObj.SetActive(true);
                presientBox.SetActive(false);
                ObjectPoolManager.Instance.Acquire("eff_open_Present" ,(poolObject)=> {
                    var effect = poolObject.myTran;
                    effect.position = presientBox.transform.position;
                },transform);
                return;
            }
            else
            {
                // On failure the panel closes the same way confirming does, then the hint bubble
                // appears.
                OnClickConfirm();
                BubblingHintPanel.ShowBubbilingHint(1005064, new string[0]);
            }
        });
    }

    public void OnClickConfirm()
    {
        TweenerTools.Instance.CloseTween(delegate ()
        {
            uDPMain.ActiveMainScene();
        }, twObj);
    }
}
