/*
 * Drives the main menu and the screens it opens (shop, chapter list, settings and rewarded ads)
 * through their own handlers, then checks both the live managers and the save files. Each test
 * first reaches the menu with StartGame, either online after the login tap or through the offline
 * message. It then calls the panels' handlers directly and waits on their results, because
 * purchases and server calls finish on later frames. The save file written in the constructor is
 * the starting state for every test. The shop tests depend on item 201 costing 200 coins, which is
 * the difference between the 500 and 300 asserted.
 */
using System.IO;
using System.Linq;
using Excel2Json;
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>The main menu and what hangs off it, from the start as the host runs it, against the server stand-in.</summary>
    public class MenuTests : ServerTestBase
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this save file is rewritten before each
        /// one, ahead of the game reading it at start.
        /// </summary>
        public MenuTests()
        {
            // A player past the tutorial.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"\"}");
        }

        /// <summary>The start up to the main menu, then the tap to continue (the login) or the offline start.</summary>
        static UDPMain StartGame(bool online)
        {
            // The base class's StartGame brings the game to the welcome screen; this overload only
            // adds the choice of how to leave it.
            UDPMain main = StartGame();
            if (online)
            {
                main.Tap2Continue();
            }
            else
            {
                main.gameObject.SendMessage("OffLineGame");
            }
            // Both branches end with isLogin set, so callers always get a menu that is ready for
            // input, whichever way it was reached.
            Until(() => GameMgr.Instance.isLogin);
            // Ads are set up 5 s after the start.
            EngineLoop.Seconds(5f);
            return main;
        }

        static SimpleShopPanel OpenShop(SimpleShopPanel.Tab tab)
        {
            SimpleShopPanel shop = null;
            // The panel arrives through a callback on a later frame, so the local is captured and
            // then polled until it is set.
            SimpleShopPanel.OpenSimpleShop(tab, false, panel => shop = panel);
            Until(() => shop != null);
            return shop;
        }

        static SimpleShopItem ShopItem(SimpleShopPanel shop, int shopId)
        {
            // Single throws if the tab holds no item with this shop ID or more than one, which
            // makes a wrong ID fail here rather than at the click.
            return shop.grids.GetComponentsInChildren<SimpleShopItem>().Single(item => item.shopConfig.ID == shopId);
        }

        static GameData SavedGame()
        {
            // Reads what the game actually wrote to disk, so the assertions show that the change
            // was persisted and not only held in memory.
            return JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.sav")));
        }

        [Fact]
        public void ItemIsBoughtWithCoins()
        {
            StartGame(true);
            // The server pays from the coins it keeps.
            Send(done => NetworkSendManager.Instance.SendSocksReward(500, done));
            // The local gold is set to the same 500 the server now holds, so both sides start
            // equal and any change comes from the purchase.
            PlayerMgr.Instance.GoldMgr.SetGold(500);
            SimpleShopItem stoneSkin = ShopItem(OpenShop(SimpleShopPanel.Tab.LevelSkin), 201);

            stoneSkin.OnClick4BuyItem();
            // The purchase is answered asynchronously; the wait ends on the first change of gold,
            // whatever its value.
            Until(() => PlayerMgr.Instance.GoldMgr.GetGoldCount() != 500);

            // 500 coins minus the skin's price of 200 leaves 300; shop item 201 grants skin 21.
            Assert.Equal(300, PlayerMgr.Instance.GoldMgr.GetGoldCount());
            Assert.True(PlayerMgr.Instance.playerItemMar.IsOwnSkin(21));
            // The button text switches to the label the shop shows for an item already owned.
            Assert.Equal("已拥有", stoneSkin.btnText.text);
            Assert.Equal(300, SavedGame().gold);
        }

        [Fact]
        public void ItemIsRefusedForTooLittleGold()
        {
            StartGame(false);
            // 100 is below item 201's price of 200 (500 falls to 300 in the test above), so the
            // purchase must be refused.
            PlayerMgr.Instance.GoldMgr.SetGold(100);
            SimpleShopItem stoneSkin = ShopItem(OpenShop(SimpleShopPanel.Tab.LevelSkin), 201);

            stoneSkin.OnClick4BuyItem();
            // Five frames give any delayed response time to arrive before the test checks that
            // nothing changed.
            EngineLoop.Frames(5);

            Assert.Equal(100, PlayerMgr.Instance.GoldMgr.GetGoldCount());
            Assert.False(PlayerMgr.Instance.playerItemMar.IsOwnSkin(21));
        }

        [Fact]
        public void StaminaIsSpentOnEnteringALevelAndRegained()
        {
            UDPMain main = StartGame(false);
            ConstantConfig constant = RTDataManager.Instance.constant;
            main.OpenChapterChooseFrame(GlobalConfig.startStageId);

            // Taps the first level of the start chapter, which enters it and spends staminaCon.
            main.levelLst.allItem[0].OnClickItem();

            Assert.False(main.mainUIControl.mainUI.activeSelf);
            Assert.Equal(constant.staminaMax - constant.staminaCon, PlayerMgr.Instance.StaminaMgr.Stamina);
            Assert.Equal(constant.staminaMax - constant.staminaCon, SavedGame().stamina);
            // One second short of a full recovery period, stamina must still be at the spent
            // value.
            EngineLoop.Seconds(constant.staminaRecoverTime - 1);
            Assert.Equal(constant.staminaMax - constant.staminaCon, PlayerMgr.Instance.StaminaMgr.Stamina);
            // 1.1 s rather than 1 s pushes the total to recoverTime + 0.1, safely past the
            // recovery tick, after which stamina is back at staminaMax.
            EngineLoop.Seconds(1.1f);
            Assert.Equal(constant.staminaMax, PlayerMgr.Instance.StaminaMgr.Stamina);
        }

        [Fact]
        public void LanguageSwitchChangesTheLabels()
        {
            UDPMain main = StartGame(false);
            // The first stage's name, in Chinese (the default language) and then in English, as the table holds them.
            LanguageConfig stageName = ConfigDataManager.Instance.GetConfigData<LanguageConfig>(RTDataManager.Instance.GD_Stage[GlobalConfig.startStageId].stageName);
            // If the two texts were equal, the label check after the switch could not show that
            // the switch happened.
            Assert.NotEqual(stageName.English, stageName.Chinese);
            main.OpenChapterChooseFrame(GlobalConfig.startStageId);
            Assert.Equal(stageName.Chinese, main.levelLst.lblStageName.text);
            main.OnClickSetting();

            main.settingFrame.OnClickChangeLanguage();
            main.settingFrame.languageSetUI.ChangeLanguage(LanguageSetting.English.ToString());
            // Two frames let the labels refresh with the new language and font.
            EngineLoop.Frames(2);
            Assert.NotNull(GameMgr.Instance.curFont);

            Assert.Equal(stageName.English, main.levelLst.lblStageName.text);
            // Rereading the settings from storage shows that the chosen language was saved, not
            // only applied.
            GameSaveManager.Instance.ReadSetting();
            Assert.Equal(LanguageSetting.English, GameSaveManager.Instance.localSettingData.languageSet);
        }

        [Fact]
        public void MusicSwitchedOffIsKept()
        {
            UDPMain main = StartGame(false);
            main.OnClickSetting();

            main.settingFrame.OnClickSwitchBGM();

            Assert.False(main.settingFrame.bgmCheck.enabled);
            // ReadSetting reloads the stored settings, so the false that follows comes from what
            // was persisted.
            GameSaveManager.Instance.ReadSetting();
            Assert.False(GameSaveManager.Instance.localSettingData.MusicOpen);
        }

        [Fact]
        public void AdIsWatchedForAReward()
        {
            StartGame(true);
            bool? rewarded = null;
            // The reward type is cast to int because that is the parameter's type; the callback
            // records whether the reward was granted.
            AdsRewardPanel.OpenAdsRewardPanel((int)GlobalConfig.LevelAdsRewardType.Coin, "1", isOk => rewarded = isOk);
            AdsRewardPanel panel = null;
            // The assignment inside the condition keeps the found panel for the assertions below,
            // once it exists.
            Until(() => (panel = UIManager.Instance.GetPanelDecorator<AdsRewardPanel>()) != null);
            // Only the offered reward is shown.
            Assert.True(panel.coinObj.activeSelf);
            Assert.False(panel.vitObj.activeSelf || panel.hitObj.activeSelf);

            panel.SeeAds();
            // The wait ends when the coin reward has been added, bringing gold to exactly 100.
            Until(() => PlayerMgr.Instance.GoldMgr.GetGoldCount() == 100);

            Assert.Equal(true, rewarded);
            // The panel has closed itself after granting the reward.
            Assert.Null(UIManager.Instance.GetPanelDecorator<AdsRewardPanel>());
        }

        [Fact]
        public void RealMoneyItemIsLeftUnpaid()
        {
            StartGame(true);
            SimpleShopItem noAds = ShopItem(OpenShop(SimpleShopPanel.Tab.CoinTab), 105);
            // decimal.ToString uses the current culture, so the expected text matches however the
            // price label formats the decimal separator.
            Assert.Equal(0.01m.ToString(), noAds.itemPrice.text);

            noAds.OnClick4BuyItem();
            // With no store able to complete the payment, five frames pass and neither the flag
            // nor the button text may change.
            EngineLoop.Frames(5);

            Assert.False(GameSaveManager.Instance.gameData.noAD);
            Assert.NotEqual("已拥有", noAds.btnText.text);
            // A store that takes the payment: the item is granted and saved.
            UnityEngine.Purchasing.StandardPurchasingModule.Instance().useFakeStoreAlways = true;
            noAds.OnClick4BuyItem();
            // This is asserted with no wait, so the simulated store completes the purchase within
            // the click.
            Assert.Equal("已拥有", noAds.btnText.text);
            Assert.True(SavedGame().noAD);
        }
    }
}
