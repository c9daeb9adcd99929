/*
 * Gives each test a fresh start and tears it down again. The constructor and Dispose both reset
 * the engine loop and every game singleton. The constructor also turns UI events back on, stops
 * forced fake-store use, and points streaming assets at the shipped copy and persistent data at a
 * new temp folder. LoadTablesAndProgress steps frames until the asset manager and config tables
 * report ready, then loads settings, the clock and progress in that order. Tests run one at a time
 * because this state is static.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts on a fresh engine stand-in, with the shipped StreamingAssets and an empty data folder.</summary>
    public abstract class GameTestBase : IDisposable
    {
        protected readonly string dataDir;

        protected GameTestBase()
        {
            EngineLoop.Reset();
            ForgetSingletons();
            UICamera.ignoreAllEvents = false;
            UnityEngine.Purchasing.StandardPurchasingModule.Instance().useFakeStoreAlways = false;
            // A GUID in "N" form gives each test its own folder name.
            dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Application.persistentDataPath = dataDir;
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            ForgetSingletons();
            // An IOException is swallowed, so a folder that can't be deleted doesn't fail the
            // test.
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }

        /// <summary>The offline start as GameMgr and UDPMain.OffLineGame run it: tables, settings, the clock, then the progress.</summary>
        protected static void LoadTablesAndProgress()
        {
            bool ready = false;
            AssetsManagerFor5 assets = SingletonMonoBehaviour<AssetsManagerFor5>.Instance;
            // The hook is set before InitAssetsManagerFor5, so it is in place when readiness is
            // reported.
            assets.OnAssetsManagerReady = () => Singleton<ConfigDataManager>.Instance.Init(() => ready = true);
            assets.InitAssetsManagerFor5();
            // At most 200 frames; if loading never finishes, the assert below fails instead of
            // looping forever.
            for (int i = 0; i < 200 && !ready; i++)
            {
                EngineLoop.Frame();
            }
            Assert.True(ready);
            Singleton<RTDataManager>.Instance.InitSettingData();
            Singleton<SystemTime>.Instance.OpenTime();
            Singleton<RTDataManager>.Instance.InitData();
        }

        /// <summary>Every Singleton&lt;T&gt; of the game starts fresh, as after a new start of the program.</summary>
        static void ForgetSingletons()
        {
            foreach (Type t in typeof(Singleton<>).Assembly.GetTypes())
            {
                // Only concrete, non-generic classes with a parameterless constructor are used to
                // close Singleton<>.
                if (!t.IsClass || t.IsAbstract || t.ContainsGenericParameters || t.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                FieldInfo field = typeof(Singleton<>).MakeGenericType(t).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
                // Clearing the private static field drops the instance an earlier test left
                // behind.
                field.SetValue(null, null);
            }
        }
    }
}
