/*
 * Runs the game's login, offline-action sync, asset update and progress-transfer paths against the
 * test server and checks which side's data wins. Tests usually reach the welcome screen with
 * StartGame, seed the server with Send calls made under a chosen player GUID, and write different
 * local progress with SaveLocalProgress. The tap to continue then starts the login that reconciles
 * the two. The asset tests write the server's update list and package files before the game
 * starts, because the update check runs during start-up. Assertions read both the singletons and
 * the files in dataDir.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Proto;
using SyncData;
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game against the server stand-in.</summary>
    public class NetworkTests : ServerTestBase
    {
        /// <summary>Local progress of a player past the guide levels, on this device.</summary>
        static void SaveLocalProgress(string playerGUID, int gold)
        {
            // The GUID goes into the local settings, which decide which player the next login
            // claims.
            GameSaveManager.Instance.localSettingData.playerGUID = playerGUID;
            // InitData comes first so that the guide index, gold and level written after it are
            // not replaced by the reset.
            Singleton<RTDataManager>.Instance.InitData();
            GameSaveManager.Instance.gameData.guideIndex = 4;
            Singleton<PlayerMgr>.Instance.GoldMgr.SetGold(gold);
            ULevel level = new ULevel();
            level.id = 2;
            level.curTrophy = GlobalConfig.TrophyType.Pass;
            // Level 2 marked as passed only on this device; the login test expects it to come back
            // from the server merely unlocked.
            Singleton<RTDataManager>.Instance.UD_Level[2] = level;
            // Writes everything above to the save file, which is the local side that the login has
            // to reconcile.
            GameSaveManager.Instance.SaveGameData();
        }

        /// <summary>The tap on the welcome screen: the login, or the offline start.</summary>
        static void Tap2Continue(UDPMain main)
        {
            main.Tap2Continue();
            // Returns only after isLogin is set, whether the login succeeded or the game fell back
            // to offline.
            Until(() => GameMgr.Instance.isLogin);
        }

        [Fact]
        public void LoginReplacesLocalProgressWithTheServers()
        {
            UDPMain main = StartGame();
            // What this player did on another device: level 1 done perfectly, a name.
            Singleton<PlayerMgr>.Instance.playerGUID = "player-1";
            Send(done => NetworkSendManager.Instance.SendStoryLevelClearing(1, 3, true, done, error => { }));
            Send(done => NetworkSendManager.Instance.SendAlterPlayerName("Server", done));
            // The same player with different progress on this device; the login has to choose
            // between the two.
            SaveLocalProgress("player-1", 999);

            Tap2Continue(main);

            Assert.True(Singleton<PlayerMgr>.Instance.isInternet);
            Assert.Equal("player-1", Singleton<PlayerMgr>.Instance.playerGUID);
            Assert.Equal("Server", Singleton<PlayerMgr>.Instance.playerName);
            // Level 1's normal reward (10) and first perfect reward (20), not the local 999.
            Assert.Equal(30, Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount());
            // Level 1 comes from the server's perfect clear; level 2 is the next level, now only
            // unlocked rather than the local Pass.
            Assert.Equal(new[] { 1, 2 }, Singleton<RTDataManager>.Instance.UD_Level.Keys.ToArray());
            Assert.Equal(GlobalConfig.TrophyType.Prefect, Singleton<RTDataManager>.Instance.UD_Level[1].curTrophy);
            Assert.Equal(GlobalConfig.TrophyType.UnLock, Singleton<RTDataManager>.Instance.UD_Level[2].curTrophy);
        }

        [Fact]
        public void OfflineActionIsSentWithTheNextLogin()
        {
            UDPMain main = StartGame();
            SaveLocalProgress("player-2", 0);
            // Queued while there is no login; it is stored in the sync data until it can be sent.
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.AlterName, new List<object> { "Offline" });

            Tap2Continue(main);

            Assert.Equal("Offline", Singleton<PlayerMgr>.Instance.playerName);
            // The queue is emptied once the server has taken the action.
            Assert.Empty(Singleton<SyncDataManager>.Instance.LoadSyncData().syncBehavior);
        }

        [Fact]
        public void StartTakesAssetUpdateFromTheAssetServer()
        {
            // Version 2 brings a new copy of the bundle "setting", one asset changed.
            string updates = UpdateListWith("setting.zip");
            // The asset text with _EN replaced by _UK, so that after start-up it is clear which
            // copy the game is using.
            string asset = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "setting", "LanguageSettimng.asset")).Replace("_EN", "_UK");
            using (ZipArchive zip = ZipFile.Open(Path.Combine(updates, "setting.zip"), ZipArchiveMode.Create))
            {
                // The folder's own entry, as zip tools add it.
                zip.CreateEntry("setting/");
                // The writer is disposed before the archive, so the entry's data is flushed and
                // closed before the zip is finalised.
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("setting/LanguageSettimng.asset").Open()))
                {
                    writer.Write(asset);
                }
            }

            StartGame();

            Assert.Equal(asset, File.ReadAllText(Path.Combine(dataDir, "BundlAsset", "setting", "LanguageSettimng.asset")));
            // The version file records 2, the highest version in the list, which shows the update
            // was applied.
            Assert.Equal("issueVerion=2", File.ReadAllText(Path.Combine(dataDir, "VersionConfig.text")));
            // The language setting now reads _UK, so the game loaded the new copy of the bundle
            // and not the shipped one.
            Assert.Equal("_UK", GameMgr.Instance.languageSetting.GetSettingInfo(LanguageSetting.English).textureSuffix);
        }

        /// <summary>The asset server's list of updates: version 2 brings the named package.</summary>
        string UpdateListWith(string package)
        {
            // The folder the asset server serves updates from, under the test server's folder.
            string updates = Path.Combine(serverFolder, "UpdateAsset", "Bundles");
            Directory.CreateDirectory(updates);
            // A header line, then one version=package entry per line: version 1 names first and
            // version 2 names the given package.
            File.WriteAllText(Path.Combine(updates, "UpdateList.txt"), "UpdateList\n1=first\n2=" + package + "\n");
            // Returned so callers can place the package file, or leave it missing, in the same
            // folder.
            return updates;
        }

        [Fact]
        public void PackageMissingOnTheServerIsAskedForAgainNextStart()
        {
            UpdateListWith("setting.zip");

            StartGame();

            // With no version file written, the next start still sees version 2 as pending and
            // asks for the package again.
            Assert.False(File.Exists(Path.Combine(dataDir, "VersionConfig.text")));
        }

        [Fact]
        public void CorruptPackageStillLetsTheGameStart()
        {
            // A text file under the zip's name, so the download succeeds but unpacking cannot.
            File.WriteAllText(Path.Combine(UpdateListWith("setting.zip"), "setting.zip"), "not a zip archive");

            // Reaching the assertion means start-up still finished despite the bad package.
            StartGame();

            // No version file is written, so the update is still pending after the failure.
            Assert.False(File.Exists(Path.Combine(dataDir, "VersionConfig.text")));
        }

        [Fact]
        public void ProgressMovesToAnotherDeviceByItsCodeOnce()
        {
            UDPMain main = StartGame();
            Singleton<PlayerMgr>.Instance.playerGUID = "old-device";
            // The code is issued for old-device; Send returns the response object, which is cast
            // to read the code.
            int code = ((PlayerCodeResponse)Send(done => NetworkSendManager.Instance.SendGetPlayerCode(done))).playerCode;
            // This device now claims a different player, and the login below is made as that
            // player.
            SaveLocalProgress("new-device", 0);
            Tap2Continue(main);

            List<GameProgressControl.HandleResult> results = new List<GameProgressControl.HandleResult>();
            Singleton<GameProgressControl>.Instance.TransferProgressWithCode(results.Add, code);
            Until(() => results.Count == 1);
            Singleton<GameProgressControl>.Instance.TransferProgressWithCode(results.Add, code);
            Until(() => results.Count == 2);

            // The first use of the code succeeds; the second use of the same code fails.
            Assert.Equal(new[] { GameProgressControl.HandleResult.Succeed, GameProgressControl.HandleResult.Failure }, results);
            // After the transfer this device takes on the old device's GUID.
            Assert.Equal("old-device", GameSaveManager.Instance.localSettingData.playerGUID);
        }

        [Fact]
        public void ChangeDeviceShowsTheCodeInItsBox()
        {
            UDPMain main = StartGame();
            SaveLocalProgress("old-device", 0);
            Tap2Continue(main);
            // Pressed as the player would, by sending OnClick to the button's scene path; the
            // second wait lets the settings frame finish opening.
            GameObject.Find("UIManager/UI/PN_Main/mainUIControl/buttons/btnSetting").SendMessage("OnClick");
            EngineLoop.Seconds(1f);
            ProgressUIHandler progress = main.settingFrame.progressUIHandler;
            // The code box waits inside the import dialog until it is asked for.
            Assert.False(progress.progressCode.activeInHierarchy);

            GameObject.Find("UIManager/UI/PN_Main/settingFrame/btnChangeDev").SendMessage("OnClick");
            // Waited for rather than asserted at once, since the code box appears only after the
            // code request completes.
            Until(() => progress.progressCode.activeInHierarchy);
            Assert.Equal(GameMgr.Instance.curPlayerCode.ToString(), progress.playerCodeValue.text);
            // The box's countdown starts at 300.
            Assert.Equal("300", progress.progressCode.GetComponent<PlayerCodeCountdown>().countdown.text);
        }

        [Fact]
        public void ServerDownStartsOffline()
        {
            // The server is stopped before start-up, so the login below cannot reach it.
            server.Stop();
            UDPMain main = StartGame();
            SaveLocalProgress("player-3", 50);

            Tap2Continue(main);

            Assert.False(Singleton<PlayerMgr>.Instance.isInternet);
            Assert.False(Singleton<GameConfigManager>.Instance.isOnline);
            // The local gold of 50 is kept because no server data replaces it.
            Assert.Equal(50, Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount());
            // No network-wait indicator is left counting after the failed login.
            Assert.Equal(0, UIManager.Instance.netWorkAwaitObj.count);
        }
    }
}
