using System.Linq;
using Excel2Json;
using UnityEngine;
using Utility;
using Xunit;
using System.Collections.Generic;

namespace Game.Tests
{
    public class ZzScratchMenu : MenuTests
    {
        [Fact]
        public void Cart()
        {
            StartGame(true);
            PlayerMgr.Instance.GoldMgr.SetGold(600);
            ShoppingCartPanel cart = null; bool? done = null;
            ShoppingCartPanel.OpenShoppingCart(new List<ShopConfig> { ConfigDataManager.Instance.GetConfigData<ShopConfig>(201), ConfigDataManager.Instance.GetConfigData<ShopConfig>(202) }, p => cart = p, b => done = b);
            Until(() => cart != null);
            Assert.Equal("500", cart.totalCoinLabel.text);
            cart.Clearing();
            Until(() => done != null);
            Assert.Equal(100, PlayerMgr.Instance.GoldMgr.GetGoldCount());
            Assert.True(PlayerMgr.Instance.playerItemMar.IsOwnSkin(21));
            Assert.True(PlayerMgr.Instance.playerItemMar.IsOwnSkin(15));
        }

        [Fact]
        public void AdsItemAndSkin()
        {
            StartGame(true);
            SimpleShopPanel shop = OpenShop(SimpleShopPanel.Tab.HotTab);
            SimpleShopItem free = shop.grids.GetComponentsInChildren<SimpleShopItem>().Single(i => i.shopConfig.ID == 104);
            int st = PlayerMgr.Instance.StaminaMgr.Stamina;
            free.OnClick4BuyItem();
            Until(() => PlayerMgr.Instance.StaminaMgr.Stamina != st);
            Assert.Equal(st + 1, PlayerMgr.Instance.StaminaMgr.Stamina);
            System.IO.File.AppendAllText("/tmp/scratch.txt", "LABEL " + free.btnText.text + "\n");
            free.OnClick4BuyItem();
            EngineLoop.Frames(3);
            Assert.Equal(st + 1, PlayerMgr.Instance.StaminaMgr.Stamina);

            PlayerMgr.Instance.GoldMgr.SetGold(300);
            shop.SwitchTab(SimpleShopPanel.Tab.PlayerSkin);
            SimpleShopPlayerItem cat = shop.grids.GetComponentsInChildren<SimpleShopPlayerItem>().Single(i => i.shopConfig.ID == 202);
            SimpleShopPlayerItem def = shop.grids.GetComponentsInChildren<SimpleShopPlayerItem>().Single(i => i.shopConfig.ID == 0);
            System.IO.File.AppendAllText("/tmp/scratch.txt", "DEF " + def.btnText.text + " CAT " + cat.btnText.text + "\n");
            cat.OnClick4BuyItem();
            Until(() => PlayerMgr.Instance.GoldMgr.GetGoldCount() == 0);
            System.IO.File.AppendAllText("/tmp/scratch.txt", "CAT " + cat.btnText.text + "\n");
            Application.logMessageReceived += (c, st2, ty) => System.IO.File.AppendAllText("/tmp/scratch.txt", "LOG " + c + "\n");
            System.IO.File.AppendAllText("/tmp/scratch.txt", "TEMPLATE active " + shop.playerSkinObj.activeInHierarchy + "\n");
            cat.OnClick4BuyItem();
            Until(() => PlayerMgr.Instance.playerItemMar.playerSkin.ID == 15);
            System.IO.File.AppendAllText("/tmp/scratch.txt", "DEF " + def.btnText.text + " CAT " + cat.btnText.text + "\n");
        }
    }
}
