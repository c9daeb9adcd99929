using System;
using Utility;

public class PlayManager : Singleton<PlayManager>
{
    public MyGooglePlay playBasice;
    public PlayManager()
    {
        playBasice = new MyGooglePlay();
    }
    public void Init() {
        playBasice.InitPlay();
    }
    public void BuyItem(Excel2Json.ShopConfig shopConfig, Action<bool> callback) {
        if (!playBasice.IsCanBuy(shopConfig.googleItemId)) {
            callback.Invoke(false);
#if UNITY_EDITOR
            UnityEngine.Debug.LogError("发起购买" + shopConfig.googleItemId);
#endif
            return;
        }
        UIManager.Instance.CloseUICamareEvent();
        playBasice.BuyItem(shopConfig, string.Empty, (bool isBuySuccess) => {
            UIManager.Instance.OpenUICamareEvent();
            callback.Invoke(isBuySuccess);
         });
    }
}
