/*
 * Each test builds game state through the real managers, drops the singletons, reloads, then
 * checks what came back from storage. Restart is the shared round trip: it disposes
 * GameSaveManager, RTDataManager and PlayerMgr, then calls LoadTablesAndProgress, so the next
 * Instance access reads only what was saved. Every test follows the same order: load, change,
 * restart or delete, assert. The custom level test works on CusLevelMgr alone. The QR code test
 * drives CreateQRcode by calling its Update by hand.
 */
using System.Linq;
using Excel2Json;
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    public class SaveDataTests : GameTestBase
    {
        /// <summary>
        /// All three singletons are disposed before the reload, so no object from before the
        /// restart is left to answer the asserts that follow.
        /// </summary>
        static void Restart()
        {
            GameSaveManager.Instance.Dispose();
            Singleton<RTDataManager>.Instance.Dispose();
            Singleton<PlayerMgr>.Instance.Dispose();
            LoadTablesAndProgress();
        }

        /// <summary>
        /// Id of the first level of the start stage, read from the loaded stage table. It is valid
        /// only after LoadTablesAndProgress and is read again through the fresh RTDataManager after
        /// each Restart.
        /// </summary>
        static int FirstLevel
        {
            get { return Singleton<RTDataManager>.Instance.GD_Stage[GlobalConfig.startStageId].startLevel; }
        }

        /// <summary>
        /// A fresh load gives full stamina and the first level unlocked. After the changes below
        /// and a restart, each value must read back; stamina must read max - 1, for example 19 when
        /// staminaMax is 20.
        /// </summary>
        [Fact]
        public void ProgressSurvivesSaveAndFreshLoad()
        {
            LoadTablesAndProgress();
            RTDataManager rtd = Singleton<RTDataManager>.Instance;
            int max = rtd.constant.staminaMax;
            Assert.Equal(max, PlayerMgr.Instance.StaminaMgr.Stamina);
            Assert.Equal(GlobalConfig.TrophyType.UnLock, rtd.UD_Level[FirstLevel].curTrophy);

            rtd.UD_Level[FirstLevel].curTrophy = GlobalConfig.TrophyType.Prefect;
            rtd.UD_Level[FirstLevel].useBlock = 3;
            GameSaveManager.Instance.gameData.guideIndex = 2;
            GameSaveManager.Instance.gameData.hintCount = 7;
            GameSaveManager.Instance.localSettingData.MusicOpen = false;
            PlayerMgr.Instance.GoldMgr.AddGold(120);
            PlayerMgr.Instance.StaminaMgr.ExpendStamina(1);

            Restart();
            // The old reference points at the disposed manager, so it is fetched again.
            rtd = Singleton<RTDataManager>.Instance;
            Assert.Equal(GlobalConfig.TrophyType.Prefect, rtd.UD_Level[FirstLevel].curTrophy);
            Assert.Equal(3, rtd.UD_Level[FirstLevel].useBlock);
            Assert.Equal(2, GameSaveManager.Instance.gameData.guideIndex);
            Assert.Equal(7, GameSaveManager.Instance.gameData.hintCount);
            Assert.False(GameSaveManager.Instance.localSettingData.MusicOpen);
            Assert.Equal(120, PlayerMgr.Instance.GoldMgr.GetGoldCount());
            Assert.Equal(max - 1, PlayerMgr.Instance.StaminaMgr.Stamina);
        }

        /// <summary>
        /// Buying the first store entry of type 3 must set hintCount to that entry's num, and
        /// buying the first entry of type 4 must set noAD. Both are checked only after a restart,
        /// so each purchase has to reach the save, not just memory.
        /// </summary>
        [Fact]
        public void BoughtItemsAreGrantedAndSaved()
        {
            LoadTablesAndProgress();
            RTDataManager rtd = Singleton<RTDataManager>.Instance;
            ShopConfig hints = rtd.GD_StoreConfig.Values.First(c => c.type == 3);
            rtd.StoreBuySomething(hints.ID);
            rtd.StoreBuySomething(rtd.GD_StoreConfig.Values.First(c => c.type == 4).ID);

            Restart();
            Assert.Equal(hints.num, GameSaveManager.Instance.gameData.hintCount);
            Assert.True(GameSaveManager.Instance.gameData.noAD);
        }

        [Fact]
        public void DeleteSaveLeavesFirstLaunchState()
        {
            LoadTablesAndProgress();
            GameSaveManager.Instance.gameData.guideIndex = 3;
            PlayerMgr.Instance.GoldMgr.AddGold(50);
            PlayerMgr.Instance.StaminaMgr.ExpendStamina(2);
            Assert.True(GameSaveManager.Instance.IsSaveExist());

            // DeleteSave is called on a bare UDPMain on a new object named PN_Main. The asserts
            // then expect a first launch: no save, guide and gold at 0, stamina full, and a single
            // level record with the first level unlocked.
            new GameObject("PN_Main").AddComponent<UDPMain>().DeleteSave();

            Assert.True(GameMgr.Instance.isFirst);
            Assert.False(GameSaveManager.Instance.IsSaveExist());
            Assert.Equal(0, GameSaveManager.Instance.gameData.guideIndex);
            Assert.Equal(0, PlayerMgr.Instance.GoldMgr.GetGoldCount());
            Assert.Equal(Singleton<RTDataManager>.Instance.constant.staminaMax, PlayerMgr.Instance.StaminaMgr.Stamina);
            Assert.Single(Singleton<RTDataManager>.Instance.UD_Level);
            Assert.Equal(GlobalConfig.TrophyType.UnLock, Singleton<RTDataManager>.Instance.UD_Level[FirstLevel].curTrophy);
        }

        /// <summary>
        /// This test does not call LoadTablesAndProgress. The player GUID is set by hand before
        /// InitLevel, and the round trip goes through Dispose and a second InitLevel of
        /// CusLevelMgr.
        /// </summary>
        [Fact]
        public void CustomLevelsSavedAndReadBackEqual()
        {
            PlayerMgr.Instance.playerGUID = "player1";
            CusLevelMgr mgr = Singleton<CusLevelMgr>.Instance;
            mgr.InitLevel();
            CusLevelSaveInfo info = new CusLevelSaveInfo();
            info.levelGUID = "[Local]level1";
            info.levelName = "My level";
            info.levelStateType = CusLevelSaveInfo.LevelStateType.Issue;
            info.levelTag = CusLevelSaveInfo.LevelTag.Brain;
            info.levelData = ScriptableObject.CreateInstance<LevelData>();
            info.levelData.LevelType = GlobalConfig.LevelType.Gravity;
            info.levelData.GoldNum = 4;
            BaseData cube = new BaseData();
            cube.unit = MapUnit.Wall;
            cube.position = new Vector2(3, 2);
            info.levelData.baseDataList.Add(cube);
            // A gravity level with GoldNum 4 and one wall at (3, 2) is listed and its info saved.
            mgr.allMySpaceLevelSaveInfo.AddLevelInfo(info, false);
            mgr.SaveLevelData();
            // The editor keeps the level data gzipped and Base64 encoded.
            info.SerializeLeveLevelData();
            mgr.cusLevelSaveData.AddDataInfo(info.levelGUID, Singleton<ZipTool>.Instance.GZipData(info.levelDataJson, 7));

            mgr.Dispose();
            mgr = Singleton<CusLevelMgr>.Instance;
            mgr.InitLevel();

            // Assert.Single also shows the reload made no duplicate entry. Comparing the
            // JsonUtility text checks every serialized field at once.
            CusLevelSaveInfo back = Assert.Single(mgr.allMySpaceLevelSaveInfo.levelInfos);
            Assert.Equal(JsonUtility.ToJson(info), JsonUtility.ToJson(back));
            Assert.Equal(GlobalConfig.LevelType.Gravity, back.levelData.LevelType);
            Assert.Equal(4, back.levelData.GoldNum);
            Assert.Equal(new Vector2(3, 2), back.levelData.baseDataList[0].position);

            // The stored compressed string goes through Deserialization, which must turn it back
            // into the same JSON and rebuild levelData from it.
            CusLevelSaveInfo local = new CusLevelSaveInfo();
            local.levelDataJson = mgr.cusLevelSaveData.GetLevelData(info.levelGUID);
            local.Deserialization();
            Assert.Equal(info.levelDataJson, local.levelDataJson);
            Assert.Equal(MapUnit.Wall, local.levelData.baseDataList[0].unit);
        }

        /// <summary>
        /// The first request carries 3000 characters of level data and its result is ignored. The
        /// second, empty request must still yield a texture, so a level too large for one code must
        /// not block the requests after it.
        /// </summary>
        [Fact]
        public void QRcodeIsMadeAfterALevelTooLargeForOne()
        {
            LoadTablesAndProgress();
            CreateQRcode qr = new CreateQRcode();
            System.Random random = new System.Random(1);
            CusLevelSaveInfo large = new CusLevelSaveInfo();
            // The fixed seed gives the same string on every run. Next('a', 'z') excludes its upper
            // bound, so the characters run from a to y.
            large.levelDataJson = new string(Enumerable.Range(0, 3000).Select(i => (char)random.Next('a', 'z')).ToArray());
            Texture2D texture = null;
            qr.GetLevelDataQRcode(large, t => { });
            qr.GetLevelDataQRcode(new CusLevelSaveInfo(), t => texture = t);
            // CreateQRcode works across Update calls, so the test pumps it by hand: at most 500
            // rounds of 20 ms, about 10 s, stopping as soon as the callback has set texture.
            for (int i = 0; i < 500 && texture == null; i++)
            {
                System.Threading.Thread.Sleep(20);
                qr.Update();
            }
            // Called before the assert, so it runs whether or not a texture arrived.
            qr.ClaseCreateQRcode();
            Assert.NotNull(texture);
        }
    }
}
