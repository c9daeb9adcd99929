/*
 * Runs a player through login and checks which spends and rewards the server keeps: stamina on
 * level entry, the stamina shop items, the hint button and the ad reward after a clear. Login
 * starts the game and taps to continue. Relogin clears isLogin and taps again, so what the server
 * returned is applied as a real login applies it. Enter, Clear and ServerData each send one
 * request through NetworkSendManager and wait for the reply through Send. This lets a test read
 * the server's side directly and compare it with the client's.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Excel2Json;
using Proto;
using SyncData;
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the server stand-in keeps between logins: stamina, hints and ad rewards.</summary>
    public class ServerRulesTests : ServerTestBase
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and each one
        /// starts from the same save.
        /// </summary>
        public ServerRulesTests()
        {
            // A player past the tutorial.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"\"}");
        }

        static ConstantConfig Constant
        {
            get { return Singleton<RTDataManager>.Instance.constant; }
        }

        /// <summary>The start and the tap to continue: the login.</summary>
        static UDPMain Login()
        {
            UDPMain main = StartGame();
            main.Tap2Continue();
            Until(() => GameMgr.Instance.isLogin);
            return main;
        }

        /// <summary>The tap again: what the server keeps, applied as a login applies it.</summary>
        static void Relogin(UDPMain main)
        {
            // isLogin is cleared first, so the Until below waits for this login and not the one
            // already done.
            GameMgr.Instance.isLogin = false;
            main.Tap2Continue();
            Until(() => GameMgr.Instance.isLogin);
        }

        static ProtoResponseBasic Enter(int levelId)
        {
            return Send(done => Singleton<NetworkSendManager>.Instance.SendStoryLevelEnter(levelId, done));
        }

        static ProtoResponseBasic Clear(int levelId, bool perfect)
        {
            // Every clear passes the same 3 and an empty error handler, so a failed clear shows up
            // only in the asserts that follow.
            return Send(done => Singleton<NetworkSendManager>.Instance.SendStoryLevelClearing(levelId, 3, perfect, done, error => { }));
        }

        static PlayerData ServerData()
        {
            // A login request is used only to read the server's player data: the reply is cast to
            // LoginResponse and only playerData is kept.
            return ((LoginResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendLogin(null, done, () => { }))).playerData;
        }

        [Fact]
        public void EntrySpendsStaminaOnlineOrQueuedAndALoginKeepsIt()
        {
            UDPMain main = Login();
            StaminaMgr stamina = Singleton<PlayerMgr>.Instance.StaminaMgr;
            // As LevelItem enters it: online the entry is spent once, on the server.
            stamina.CheckStaminaEnterLevel(1, () => Singleton<LevelMgr>.Instance.EnterLevel(1));
            // Waits until the online entry has come back and lowered the local count.
            Until(() => stamina.Stamina < Constant.staminaMax);
            // A second entry is only queued here, as a behavior for SyncDataManager. The relogin
            // must carry it to the server as well.
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.EnterLevel, new List<object> { 1 });

            Relogin(main);

            // One online entry plus one queued entry: with staminaCon 1 and staminaMax 20, for
            // example, the count after relogin is 18. The recover timer must also have run no more
            // than 5 s.
            int spent = 2 * Constant.staminaCon;
            Assert.Equal(Constant.staminaMax - spent, stamina.Stamina);
            Assert.InRange(stamina.ReplayTimer.LeftTime, Constant.staminaRecoverTime - 5f, Constant.staminaRecoverTime);
        }

        [Fact]
        public void EntryIsRefusedAtNoStaminaUntilAStaminaItem()
        {
            Login();
            // Spends all stamina on the server through staminaMax / staminaCon entries, each of
            // which must succeed.
            for (int i = 0; i < Constant.staminaMax / Constant.staminaCon; i++)
            {
                Assert.Equal((int)ResultCode.Succeed, Enter(1).resultCode);
            }
            bool entered = false;
            // The client check must now refuse: it opens the SimpleShopPanel instead of calling
            // the entry callback.
            Singleton<PlayerMgr>.Instance.StaminaMgr.CheckStaminaEnterLevel(1, () => entered = true);
            Until(() => UIManager.Instance.GetPanelDecorator<SimpleShopPanel>() != null);
            Assert.False(entered);

            // The free stamina item of the shop (paid by an ad).
            ShopConfig item = Singleton<RTDataManager>.Instance.GD_StoreConfig.Values.First(c => c.type == 1 && c.pricetype == (int)GlobalConfig.PriceType.Ads);
            // After buying the ad-paid item, one entry succeeds, and the server's vit is item.num
            // less the cost of that entry.
            Send(done => Singleton<NetworkSendManager>.Instance.SendShopBuy(new List<int> { item.ID }, done));
            Assert.Equal((int)ResultCode.Succeed, Enter(1).resultCode);
            Assert.Equal(item.num - Constant.staminaCon, ServerData().vit);
        }

        [Fact]
        public void InfiniteStaminaIsBoughtAndOutlastsALogin()
        {
            UDPMain main = Login();
            ShopConfig item = Singleton<RTDataManager>.Instance.GD_StoreConfig.Values.Single(c => c.type == 5);
            // Coins equal to the price are granted on the server and also set locally, so the
            // purchase can succeed on both sides.
            Send(done => Singleton<NetworkSendManager>.Instance.SendSocksReward(item.price, done));
            Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(item.price);
            bool? bought = null;
            Singleton<PlayerMgr>.Instance.playerItemMar.BuyItem(item, ok => bought = ok);
            Until(() => bought == true);

            // With infinite stamina, an entry leaves the server's count at staminaMax.
            Assert.Equal(Constant.staminaMax, ((StoryLevelEnterResponse)Enter(1)).playerStamina);
            Relogin(main);
            Assert.True(Singleton<PlayerMgr>.Instance.StaminaMgr.noConfine);
            // After the relogin the client is unconfined, and its timer starts within 10 s of
            // 86400, a full day.
            Assert.InRange(Singleton<PlayerMgr>.Instance.StaminaMgr.ReplayTimer.LeftTime, 86390f, 86400f);
        }

        [Fact]
        public void HintButtonSpendsOnTheServerAndTheLoginKeepsIt()
        {
            // Each loaded scene gets its objects added by Program, so the level scene has the
            // panels used below.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            UDPMain main = Login();
            // A perfect clear of level 1 followed by a relogin gives the hint count the server now
            // holds.
            Clear(1, true);
            Relogin(main);
            int hints = ServerData().hintCount;
            PlayerMgr.Instance.StaminaMgr.CheckStaminaEnterLevel(1, () => Singleton<LevelMgr>.Instance.EnterLevel(1));
            Until(() => UPDLevel.instance != null && UPDLevel.instance.pnStart.gameObject.activeSelf);
            UPDLevel.instance.pnStart.BeginGame();
            EngineLoop.Seconds(3f);

            // The count is the reply's, not the saved one less one.
            GameSaveManager.Instance.gameData.hintCount = hints + 5;
            // If the client only took one off its own count, the count would reach hints + 4.
            // Waiting for hints - 1 shows the count comes from the reply.
            UPDLevel.instance.pnLevel.tipBtn.SendMessage("OnClick");
            Until(() => GameSaveManager.Instance.gameData.hintCount == hints - 1);
            // The click must also have put tip cubes into the level.
            Assert.NotEmpty(LevelLifeTime.Instance.levelCtrl.tipCtrl.tipCubes);
            Assert.Equal(hints - 1, ServerData().hintCount);
        }

        [Fact]
        public void AdRewardIsOfferedAndKeptForTheNextLogin()
        {
            UDPMain main = Login();
            int coins = ServerData().coins;
            // Entry offers the coin reward, and the clear must report the same reward type.
            int offered = ((StoryLevelEnterResponse)Enter(1)).adsRewardType;
            Assert.Equal((int)GlobalConfig.LevelAdsRewardType.Coin, offered);
            Assert.Equal(offered, ((StoryLevelClearingResponse)Clear(1, false)).adsRewardType);

            // A player without ads gets the reward without a video.
            GameSaveManager.Instance.gameData.noAD = true;
            bool? rewarded = null;
            // With noAD set, SeeAds must grant the reward without a video, and the callback
            // reports success.
            AdsRewardPanel.OpenAdsRewardPanel(offered, "1", ok => rewarded = ok);
            AdsRewardPanel panel = null;
            Until(() => (panel = UIManager.Instance.GetPanelDecorator<AdsRewardPanel>()) != null);
            panel.SeeAds();
            Until(() => rewarded == true);
            Relogin(main);

            // Expected gold after relogin is the coins before, plus the first normal reward for
            // clearing level 1, plus the first ad reward amount; for example 100 + 20 + 30 = 150.
            int cleared = Singleton<RTDataManager>.Instance.GD_Level[1].normalRewardAmount[0];
            Assert.Equal(coins + cleared + Constant.adRewardAmount[0], Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount());
        }
    }
}
