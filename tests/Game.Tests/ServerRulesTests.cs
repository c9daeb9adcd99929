extern alias ServerStandIn;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Excel2Json;
using Proto;
using SyncData;
using UnityEngine;
using Utility;
using Xunit;
using GameServer = ServerStandIn::GameServerStandIn.GameServer;

namespace Game.Tests
{
    /// <summary>What the server stand-in keeps between logins: level progress, stamina, hints, ad and custom-level rewards.</summary>
    public class ServerRulesTests : ServerTestBase
    {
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
            return Send(done => Singleton<NetworkSendManager>.Instance.SendStoryLevelClearing(levelId, 3, perfect, done, error => { }));
        }

        static PlayerData ServerData()
        {
            return ((LoginResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendLogin(null, done, () => { }))).playerData;
        }

        static string Publish(string name, int goldNum)
        {
            CusLevelSaveInfo level = new CusLevelSaveInfo();
            level.levelGUID = "[Local]" + name;
            level.levelName = name;
            level.levelData = ScriptableObject.CreateInstance<LevelData>();
            level.levelData.GoldNum = goldNum;
            level.SerializeLeveLevelData();
            level.levelGUID = ((ESaveLevelResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendSaveLevel(level, done))).levelGUID;
            Send(done => Singleton<NetworkSendManager>.Instance.SendIssueLevel(level, done));
            return level.levelGUID;
        }

        [Fact]
        public void StartLevelAndTheOneAfterEachClearedAreOpen()
        {
            UDPMain main = Login();
            Assert.Equal(GlobalConfig.TrophyType.UnLock, Singleton<RTDataManager>.Instance.UD_Level.Single().Value.curTrophy);

            Clear(1, false);
            Relogin(main);

            Dictionary<int, ULevel> levels = Singleton<RTDataManager>.Instance.UD_Level;
            Assert.Equal(new[] { 1, 2 }, levels.Keys.OrderBy(id => id));
            Assert.Equal(GlobalConfig.TrophyType.Pass, levels[1].curTrophy);
            Assert.Equal(GlobalConfig.TrophyType.UnLock, levels[2].curTrophy);
        }

        [Fact]
        public void EntrySpendsStaminaOnlineOrQueuedAndALoginKeepsIt()
        {
            UDPMain main = Login();
            StaminaMgr stamina = Singleton<PlayerMgr>.Instance.StaminaMgr;
            // As LevelItem enters it: online the entry is spent once, on the server.
            stamina.CheckStaminaEnterLevel(1, () => Singleton<LevelMgr>.Instance.EnterLevel(1));
            Until(() => stamina.Stamina < Constant.staminaMax);
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.EnterLevel, new List<object> { 1 });

            Relogin(main);

            int spent = 2 * Constant.staminaCon;
            Assert.Equal(Constant.staminaMax - spent, stamina.Stamina);
            Assert.InRange(stamina.ReplayTimer.LeftTime, Constant.staminaRecoverTime - 5f, Constant.staminaRecoverTime);
        }

        [Fact]
        public void EntryIsRefusedAtNoStaminaUntilAStaminaItem()
        {
            Login();
            for (int i = 0; i < Constant.staminaMax / Constant.staminaCon; i++)
            {
                Assert.Equal(1, Enter(1).resultCode);
            }
            bool entered = false;
            Singleton<PlayerMgr>.Instance.StaminaMgr.CheckStaminaEnterLevel(1, () => entered = true);
            Until(() => UIManager.Instance.GetPanelDecorator<SimpleShopPanel>() != null);
            Assert.False(entered);

            // The free stamina item of the shop (paid by an ad).
            ShopConfig item = Singleton<RTDataManager>.Instance.GD_StoreConfig.Values.First(c => c.type == 1 && c.pricetype == 1);
            Send(done => Singleton<NetworkSendManager>.Instance.SendShopBuy(new List<int> { item.ID }, done));
            Assert.Equal(1, Enter(1).resultCode);
            Assert.Equal(item.num - Constant.staminaCon, ServerData().vit);
        }

        [Fact]
        public void InfiniteStaminaIsBoughtAndOutlastsALogin()
        {
            UDPMain main = Login();
            ShopConfig item = Singleton<RTDataManager>.Instance.GD_StoreConfig.Values.Single(c => c.type == 5);
            Send(done => Singleton<NetworkSendManager>.Instance.SendSocksReward(item.price, done));
            Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(item.price);
            bool? bought = null;
            Singleton<PlayerMgr>.Instance.playerItemMar.BuyItem(item, ok => bought = ok);
            Until(() => bought == true);

            Assert.Equal(Constant.staminaMax, ((StoryLevelEnterResponse)Enter(1)).playerStamina);
            Relogin(main);
            Assert.True(Singleton<PlayerMgr>.Instance.StaminaMgr.noConfine);
            Assert.InRange(Singleton<PlayerMgr>.Instance.StaminaMgr.ReplayTimer.LeftTime, 86390f, 86400f);
        }

        [Fact]
        public void RegainFollowsTheRecoverTime()
        {
            // The shipped tables, with a stamina point each second.
            string config = Path.Combine(dataDir, "config");
            Directory.CreateDirectory(config);
            foreach (string file in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "config")))
            {
                File.Copy(file, Path.Combine(config, Path.GetFileName(file)));
            }
            string constant = Path.Combine(config, "ConstantConfig.json");
            File.WriteAllText(constant, File.ReadAllText(constant).Replace("\"staminaRecoverTime\":600", "\"staminaRecoverTime\":1"));
            server.Stop();
            GameServer fast = GameServer.Start(new Uri(Singleton<GameConfigManager>.Instance.logicServer).Port, serverFolder, config);
            try
            {
                Login();
                Enter(1);
                Enter(1);
                Enter(1);
                System.Threading.Thread.Sleep(2200);
                PlayerData data = ServerData();
                Assert.Equal(Constant.staminaMax - 1, data.vit);
                Assert.InRange(data.systemCurrTime - data.lastStaminaTime, 0L, 999L);
            }
            finally
            {
                fast.Stop();
            }
        }

        [Fact]
        public void HintIsSpentOnlineOrQueued()
        {
            UDPMain main = Login();
            Clear(1, true);
            Clear(3, true);
            int hints = ServerData().hintCount;

            Assert.Equal(hints - 1, ((StoryLevelHintResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendStoryLevelHint(1, done))).currHint);
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.HintLevel, new List<object> { 3 });
            Relogin(main);
            Assert.Equal(hints - 2, GameSaveManager.Instance.gameData.hintCount);

            StoryLevelHintResponse none = (StoryLevelHintResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendStoryLevelHint(1, done));
            Assert.Equal((int)ResultCode.Failure, none.resultCode);
            Assert.Equal(0, none.currHint);
        }

        [Fact]
        public void HintButtonSpendsOnTheServerAndTheLoginKeepsIt()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            UDPMain main = Login();
            Clear(1, true);
            Relogin(main);
            int hints = ServerData().hintCount;
            PlayerMgr.Instance.StaminaMgr.CheckStaminaEnterLevel(1, () => Singleton<LevelMgr>.Instance.EnterLevel(1));
            Until(() => UPDLevel.instance != null && UPDLevel.instance.pnStart.gameObject.activeSelf);
            UPDLevel.instance.pnStart.BeginGame();
            EngineLoop.Seconds(3f);

            // The count is the reply's, not the saved one less one.
            GameSaveManager.Instance.gameData.hintCount = hints + 5;
            UPDLevel.instance.pnLevel.tipBtn.SendMessage("OnClick");
            Until(() => GameSaveManager.Instance.gameData.hintCount == hints - 1);
            Assert.NotEmpty(LevelLifeTime.Instance.levelCtrl.tipCtrl.tipCubes);
            Assert.Equal(hints - 1, ServerData().hintCount);
        }

        [Fact]
        public void AdRewardIsOfferedAndKeptForTheNextLogin()
        {
            UDPMain main = Login();
            int coins = ServerData().coins;
            int offered = ((StoryLevelEnterResponse)Enter(1)).adsRewardType;
            Assert.Equal((int)GlobalConfig.LevelAdsRewardType.Coin, offered);
            Assert.Equal(offered, ((StoryLevelClearingResponse)Clear(1, false)).adsRewardType);

            // A player without ads gets the reward without a video.
            GameSaveManager.Instance.gameData.noAD = true;
            bool? rewarded = null;
            AdsRewardPanel.OpenAdsRewardPanel(offered, "1", ok => rewarded = ok);
            AdsRewardPanel panel = null;
            Until(() => (panel = UIManager.Instance.GetPanelDecorator<AdsRewardPanel>()) != null);
            panel.SeeAds();
            Until(() => rewarded == true);
            Relogin(main);

            int cleared = Singleton<RTDataManager>.Instance.GD_Level[1].normalRewardAmount[0];
            Assert.Equal(coins + cleared + Constant.adRewardAmount[0], Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount());
        }

        [Fact]
        public void CustomLevelClearGrantsTheConstantRewards()
        {
            Singleton<PlayerMgr>.Instance.playerGUID = "maker";
            string level = Publish("Bridge", 4);
            Login();
            PlayerData before = ServerData();

            EChallengeLevelResponse challenge = (EChallengeLevelResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendChallengeLevel(level, done));
            ELevelClearingResponse perfect = (ELevelClearingResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendLevelClearing(level, true, 4, done));
            Send(done => Singleton<NetworkSendManager>.Instance.SendLevelClearing(level, true, 4, done));

            Assert.Equal((int)GlobalConfig.LevelAdsRewardType.Coin, challenge.adsRewardType);
            Assert.Equal(challenge.adsRewardType, perfect.adsRewardType);
            PlayerData after = ServerData();
            Assert.Equal(before.vit - Constant.staminaCon, after.vit);
            // The normal reward each clear, the perfect one the first time only.
            Assert.Equal(before.coins + 2 * Constant.normalRewardAmount[0] + Constant.perfectRewardAmount[0], after.coins);
        }

        [Fact]
        public void ListsArePagedByFindLevelMaxCount()
        {
            Login();
            int page = Constant.findLevelMaxCount;
            for (int i = 0; i <= page; i++)
            {
                Publish("Level" + i, 4);
            }
            Func<int, int> listed = index => ((EInternetLevelResponse)Send(done => Singleton<NetworkSendManager>.Instance.SendInternetLevel(done,
                CusLevelSaveInfo.LevelTag.All, GlobalConfig.LevelType.Null, FindSpaceLevelPanel.LevelCusData.Newest, string.Empty, index))).levelData.Count;

            Assert.Equal(page, listed(0));
            Assert.Equal(1, listed(page));
        }
    }
}
