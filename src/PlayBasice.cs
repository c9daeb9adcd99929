/*
 * Abstract purchase backend: subclasses set up their store and buy items, and IsCanBuy allows
 * every product unless overridden.
 */
using UnityEngine;

public abstract class PlayBasice {
    public abstract void InitPlay();
    public abstract bool BuyItem(Excel2Json.ShopConfig shopConfig, string massge, System.Action<bool> callBack);
    public virtual bool IsCanBuy(string productId) {
        return true;
    }
};
