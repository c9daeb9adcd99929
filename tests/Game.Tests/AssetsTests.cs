/*
 * Exercises the game's asset side through its singletons, pumping the engine with EngineLoop so
 * callbacks run only when a frame is stepped. One test boots GameMgr's bundle chain from scratch
 * and reads back tables and the game config. The rest load prefabs and setting assets as
 * AssetsManagerFor5 tasks, alone or in groups whose callback fires after all their tasks. They
 * also cover shared prefab instances, callbacks that throw, ZipTool's unzip callback and a file in
 * persistentDataPath taking precedence. ReadyManager is the common precondition for the manager
 * tests.
 */
using System.IO;
using Excel2Json;
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    public class AssetsTests : GameTestBase
    {
        /// <summary>
        /// The ready handler is attached only after InitAssetsManagerFor5 returns, so the assertion
        /// passes only when readiness is reported during the three pumped frames, not inside the
        /// init call itself.
        /// </summary>
        static AssetsManagerFor5 ReadyManager()
        {
            bool ready = false;
            AssetsManagerFor5.Instance.InitAssetsManagerFor5();
            AssetsManagerFor5.Instance.OnAssetsManagerReady = () => ready = true;
            EngineLoop.Frames(3);
            Assert.True(ready);
            return AssetsManagerFor5.Instance;
        }

        [Fact]
        public void BootChainLoadsTablesThenGameConfig()
        {
            // A fresh start: the config path is taken from streamingAssetsPath when it is made.
            Singleton<GameConfigManager>.Instance.Dispose();
            GameObject go = new GameObject("GameMgr");
            go.SetActive(false);
            // InitBundle is called directly on an object left inactive, so the test starts the
            // chain itself rather than through the component's own start-up methods.
            go.AddComponent<GameMgr>().InitBundle();
            // Ten frames leave room for the tables to load before the game config; the asserts
            // then read a value from each table and the two config fields.
            EngineLoop.Frames(10);

            Assert.Equal("1", Singleton<ConfigDataManager>.Instance.GetConfigData<LevelConfig>(1).levelName);
            Assert.Equal("OK", Singleton<ConfigDataManager>.Instance.GetConfigData<LanguageConfig>(1005013).GetText(LanguageSetting.English));
            Assert.True(Singleton<GameConfigManager>.Instance.isOnline);
            Assert.Equal("http://127.0.0.1:18080", Singleton<GameConfigManager>.Instance.assetServer);
        }

        [Fact]
        public void AssetTasksLoadPrefabAndScriptableObject()
        {
            AssetsManagerFor5 manager = ReadyManager();
            Object fx = null, setting = null;
            bool done = false;
            LoadResourceTaskGroup group = manager.AddAssetsGroup(() => done = true);
            group.AddTask(manager.AddAssetTask("FX_Gold.prefab", (o, userData) => fx = o));
            group.AddTask(manager.AddAssetTask("LanguageSettimng.asset", (o, userData) => setting = o));
            group.StartUpdate();
            // The group callback has not fired on StartUpdate itself; one frame is enough for both
            // tasks and the group to finish.
            Assert.False(done);
            EngineLoop.Frame();

            Assert.True(done);
            Assert.NotNull(((GameObject)fx).GetComponent<ParticleSystemClipper>());
            Assert.Equal("_EN", ((LanguageSettimngConfig)setting).GetSettingInfo(LanguageSetting.English).textureSuffix);
        }

        [Fact]
        public void PrefabInstancesAreSharedUnlessMultipleAllowed()
        {
            AssetsManagerFor5 manager = ReadyManager();
            Object[] got = new Object[3];
            manager.AddAssetTask("FX_Gold.prefab", (o, userData) => got[0] = o);
            manager.AddAssetTask("FX_Gold.prefab", (o, userData) => got[1] = o);
            // No group here, and plain tasks also run on the next frame; the first two requests
            // must receive the same instance, and the third, flagged for multiple instances, a new
            // one.
            manager.AddAssetTask("FX_Gold.prefab", (o, userData) => got[2] = o).allowMultiPrefabInstances = true;
            EngineLoop.Frame();

            Assert.Same(got[0], got[1]);
            Assert.NotSame(got[0], got[2]);
        }

        [Fact]
        public void FailingCallbackStopsNoOtherTask()
        {
            AssetsManagerFor5 manager = ReadyManager();
            bool done = false;
            Object setting = null;
            // The group callback and the task callback for missing.prefab both throw; the second
            // group, queued for the same single frame, must still complete and deliver its asset.
            LoadResourceTaskGroup group = manager.AddAssetsGroup(() => { throw new System.InvalidOperationException(); });
            group.AddTask(manager.AddAssetTask("missing.prefab", (o, userData) => { throw new System.InvalidOperationException(); }));
            group.StartUpdate();
            LoadResourceTaskGroup other = manager.AddAssetsGroup(() => done = true);
            other.AddTask(manager.AddAssetTask("LanguageSettimng.asset", (o, userData) => setting = o));
            other.StartUpdate();
            EngineLoop.Frame();

            Assert.True(done);
            Assert.NotNull(setting);
        }

        [Fact]
        public void UnzipCallBackThatThrowsRunsOnce()
        {
            MemoryStream zip = new MemoryStream();
            // leaveOpen is true and the archive is disposed before zip.ToArray, because disposing
            // is what writes the archive's directory; the single entry has no content.
            using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                archive.CreateEntry("setting/a.asset");
            }
            int thrown = 0, done = 0;
            Singleton<ZipTool>.Instance.UnFileZipData(zip.ToArray(), map => { thrown++; throw new System.InvalidOperationException(); });
            Singleton<ZipTool>.Instance.UnFileZipData(zip.ToArray(), map => done++);
            // Pumps frames with 10 ms sleeps until both callbacks have run, giving up after 500
            // rounds, about five seconds; the three extra frames then show the throwing callback
            // is not called again.
            for (int i = 0; i < 500 && (thrown == 0 || done == 0); i++)
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(10);
            }
            EngineLoop.Frames(3);

            Assert.Equal(1, thrown);
            Assert.Equal(1, done);
        }

        [Fact]
        public void UpdatedBundleWinsOverStreamingAssets()
        {
            string folder = Path.Combine(Application.persistentDataPath, "BundlAsset", "setting");
            // Written before ReadyManager so it is in place when the manager starts; the text
            // holds the type name on its first line and the JSON fields on the second.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "LanguageSettimng.asset"),
                "LanguageSettimngConfig\n{\"settingInfo\":[{\"languageType\":2,\"textureSuffix\":\"_NEW\"}]}\n");
            AssetsManagerFor5 manager = ReadyManager();
            LanguageSettimngConfig setting = null;
            manager.AddAssetTask("LanguageSettimng.asset", (o, userData) => setting = (LanguageSettimngConfig)o);
            EngineLoop.Frame();

            Assert.Equal("_NEW", setting.GetSettingInfo(LanguageSetting.English).textureSuffix);
        }
    }
}
