/*
 * Boots the game through its real objects and checks the session around the login: boot timing,
 * the welcome screen and its music, the clock check, an offline config, a returning player's menu,
 * stamina over pauses, and the debug hooks. Most tests first write GameData.sav through
 * SaveReturningPlayer, then start with StartGame or StartOffline. Time is advanced with
 * EngineLoop, so stamina changes follow from elapsed game seconds. Pause sends OnApplicationPause
 * to the GameMgr object, as happens when the app goes to the background. The last test drives the
 * same kind of steps through the text script of Program.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Proto;
using SyncData;
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>Boot, login and the session around it, and the developer hooks.</summary>
    public class SessionTests : ServerTestBase
    {
        /// <summary>A player past the tutorial: level 1 done perfectly, the given stamina, its last change so long ago.</summary>
        void SaveReturningPlayer(int stamina, int secondsAgo)
        {
            // Local clock ticks from that many seconds ago, stored as the last stamina change.
            // With the 600 s recover time the tests below assume, 590 s ago leaves 10 s until the
            // next point.
            long ticks = DateTime.Now.AddSeconds(-secondsAgo).Ticks;
            // The JSON is built by concatenation, so stamina and ticks go in as bare numbers.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":4,\"playerSkinID\":15,\"userName\":\"\",\"stamina\":"
                + stamina + ",\"lastStaminaChangeTicks\":" + ticks + ",\"ulevelList\":[{\"id\":1,\"curTrophy\":4},{\"id\":2,\"curTrophy\":2}]}");
        }

        static void Pause(bool pause)
        {
            GameMgr.Instance.gameObject.SendMessage("OnApplicationPause", pause);
        }

        static StaminaMgr Stamina
        {
            get { return Singleton<PlayerMgr>.Instance.StaminaMgr; }
        }

        [Fact]
        public void BootOpensTheLoadPanelThenStartsTheAdsAtFive()
        {
            // Reads the private static instance field by reflection, so checking for the
            // ADSManager does not touch Instance, which could create it.
            FieldInfo ads = typeof(Singleton<ADSManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            new GameObject("GameMgr").AddComponent<GameMgr>();
            EngineLoop.Frame();
            Assert.Equal(60, Application.targetFrameRate);
            Until(() => UIManager.Instance.GetPanelDecorator<AssetLoadPanel>() != null);

            // Runs to just before 4.9 s of game time, counted from Time.time, whatever the boot
            // has already used. Another 0.2 s takes it past 5 s, when the ads manager must exist
            // and a rewarded video must be loaded.
            EngineLoop.Seconds(4.9f - Time.time);
            Assert.Null(ads.GetValue(null));
            EngineLoop.Seconds(0.2f);
            Assert.NotNull(ads.GetValue(null));
            Assert.True(GoogleMobileAds.Api.RewardBasedVideoAd.Instance.IsLoaded());
        }

        [Fact]
        public void StartPlaysTheTitleMusicUnderTheWelcomeTip()
        {
            UDPMain main = StartGame();
            // One frame lets the start screen show the welcome tip and start the music.
            EngineLoop.Frame();

            Assert.True(main.welcomeTip.activeInHierarchy);
            Assert.True(GameMgr.Instance.isFirst);
            AudioSource music = AudioManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == "MainTitle");
            Assert.True(music.isPlaying);
            Assert.True(music.loop);

            // CloseAllAudio must stop even the looping title music.
            AudioManager.Instance.CloseAllAudio();
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void DeviceClockSetBackStopsTheLoginWithABubble()
        {
            UDPMain main = StartGame();
            // The clock was ahead of the device an hour ago, at the last close.
            PlayerPrefs.SetString("SystemTime_LastTime", DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds().ToString());
            // An action is queued before the tap. The last assert expects the queue to be empty
            // after the refused login.
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.AlterName, new List<object> { "Offline" });

            main.Tap2Continue();
            EngineLoop.Seconds(0.5f);

            Assert.False(GameMgr.Instance.isLogin);
            Assert.True(main.welcomeTip.activeSelf);
            // The login stays off, the welcome tip stays up, and the first bubble shows the
            // invalid time text.
            Assert.Equal("设备时间无效。", UIManager.Instance.GetPanelDecorator<BubblingHintPanel>().bullWidgets[0].massgeLabel.text);
            Assert.Empty(Singleton<SyncDataManager>.Instance.LoadSyncData().syncBehavior);
        }

        [Fact]
        public void OfflineConfigPlaysWithTheSavedSkinAndQueuesActions()
        {
            // The server entries point at a port that never answers. With isOnline=false, the
            // login must still complete at once, since isLogin is checked right after the tap with
            // no wait.
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "GameConfig.text"), "isOnline=false\nlogicServer=http://127.0.0.1:1\nassetServer=http://127.0.0.1:1\n");
            SaveReturningPlayer(20, 0);
            UDPMain main = StartGame();

            main.Tap2Continue();

            Assert.True(GameMgr.Instance.isLogin);
            Assert.False(Singleton<PlayerMgr>.Instance.isInternet);
            // Skin 15 comes from the save. The queued action shows that offline changes wait in
            // the sync queue.
            Assert.Equal(15, Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin.ID);
            Assert.True(main.mainUIControl.buttons.activeSelf);
            Singleton<SyncDataManager>.Instance.SendBehavior(BehaviorType.AlterName, new List<object> { "Later" });
            Assert.Single(Singleton<SyncDataManager>.Instance.LoadSyncData().syncBehavior);
        }

        [Fact]
        public void ReturningPlayerGetsTheMenuWithStageProgress()
        {
            SaveReturningPlayer(20, 0);
            UDPMain main = StartGame();
            Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main");
            // The stage buttons of the PN_Main prefab, each with its stage id and progress label.
            StageBtn[] buttons = new StageBtn[2];
            for (int i = 0; i < 2; i++)
            {
                // Each button is placed under the stage's chapter object and gets its own label,
                // so the progress text has a place to appear.
                buttons[i] = new GameObject("stage" + (i + 1)).AddComponent<StageBtn>();
                buttons[i].transform.SetParent(main.stage.chapterObj.transform);
                buttons[i].stageID = i + 1;
                buttons[i].main = main;
                buttons[i].passInfo = new GameObject("passInfo").AddComponent<UILabel>();
            }

            // OffLineGame is sent as a message. It must hide the welcome tip, show the menu, and
            // label stage 1 with one passed level and stage 2 with none, each out of its stage's
            // level count.
            main.gameObject.SendMessage("OffLineGame");

            Assert.False(main.welcomeTip.activeSelf);
            Assert.True(main.mainUIControl.buttons.activeSelf);
            int total = Singleton<RTDataManager>.Instance.GetLevelsByStageID(1).Count;
            Assert.Equal("1/" + total, buttons[0].passInfo.text);
            Assert.Equal("0/" + Singleton<RTDataManager>.Instance.GetLevelsByStageID(2).Count, buttons[1].passInfo.text);
        }

        [Fact]
        public void ResumeCatchesUpTheStaminaOfTheTimeAway()
        {
            // One point is due in 10 s.
            SaveReturningPlayer(15, 590);
            StartOffline();
            Assert.Equal(15, Stamina.Stamina);

            // During the 20 s pause, the point due in 10 s must not arrive. On resume the game
            // catches up: 590 + 20 + 1.1 s is past one 600 s period but short of two, so the count
            // is 16.
            Pause(true);
            EngineLoop.Seconds(20f);
            Assert.Equal(15, Stamina.Stamina);
            Pause(false);
            EngineLoop.Seconds(1.1f);

            Assert.Equal(16, Stamina.Stamina);
        }

        [Fact]
        public void StaminaRefilledInPlayIsKeptOverAPause()
        {
            SaveReturningPlayer(15, 590);
            StartOffline();
            EngineLoop.Seconds(11f);
            Assert.Equal(16, Stamina.Stamina);

            // The point already gained at 600 s must not be counted again when the pause ends.
            Pause(true);
            EngineLoop.Seconds(5f);
            Pause(false);
            EngineLoop.Seconds(1.1f);

            Assert.Equal(16, Stamina.Stamina);
        }

        [Fact]
        public void StaminaFilledOverAPauseRefillsAgainAfterTheNextSpend()
        {
            // One point is due in 10 s; the pause outlasts it, so the catch-up fills to the cap.
            SaveReturningPlayer(19, 590);
            StartOffline();
            Pause(true);
            EngineLoop.Seconds(20f);
            Pause(false);
            EngineLoop.Seconds(1.1f);
            Assert.Equal(20, Stamina.Stamina);

            // A spend from the cap must restart the timer, so a full 600 s later the point is
            // back: 20, then 19, then 20.
            Stamina.CheckStaminaEnterLevel(1, () => { });
            Assert.Equal(19, Stamina.Stamina);
            EngineLoop.Seconds(600.1f);

            Assert.Equal(20, Stamina.Stamina);
        }

        [Fact]
        public void DebugLoginTakesTheTypedAccount()
        {
            UDPMain main = StartGame();
            // The account is first named Tester on the server, so the login below can be shown to
            // have used this account.
            Singleton<PlayerMgr>.Instance.playerGUID = "typed-account";
            ProtoResponseBasic named = null;
            NetworkSendManager.Instance.SendAlterPlayerName("Tester", r => named = r);
            Until(() => named != null);
            UPDWelcome welcome = main.testObj.GetComponent<UPDWelcome>();

            // The debug welcome panel takes the typed GUID. After Loging, both the saved GUID and
            // the server's name must belong to the typed account.
            welcome.ClickOk();
            welcome.inputName.value = "typed-account";
            welcome.Loging();
            Until(() => GameMgr.Instance.isLogin);

            Assert.Equal("typed-account", GameSaveManager.Instance.localSettingData.playerGUID);
            Assert.Equal("Tester", Singleton<PlayerMgr>.Instance.playerName);
        }

        [Fact]
        public void CtrlAAddsTenStaminaAndSavesIt()
        {
            SaveReturningPlayer(12, 0);
            StartOffline();

            // Pressing Ctrl and A in one frame adds 10: 12 becomes 22, above the cap of 20, and
            // the save file already holds the new value.
            EngineLoop.PressKey(KeyCode.LeftControl);
            EngineLoop.PressKey(KeyCode.A);
            EngineLoop.Frame();

            Assert.Equal(22, Stamina.Stamina);
            Assert.Contains("\"stamina\":22", File.ReadAllText(Path.Combine(dataDir, "GameData.sav")));
        }

        [Fact]
        public void ResetGameStartsAgainAtTheWelcomeScreen()
        {
            StringWriter output = new StringWriter();
            // Program.Run reads one command per line: wait, send a message to an object by path,
            // print a tree, and quit. The output is checked for the welcome tip and for the
            // absence of any error line.
            Program.Run(new StringReader(
                "wait 3\n" +
                "send UIManager/UI/PN_Main OffLineGame\n" +
                "send GameMgr ResetGame\n" +
                "wait 3\n" +
                "tree UIManager/UI/PN_Main/welcomeTip\n" +
                "quit\n"), output);

            Assert.Contains("welcomeTip", output.ToString());
            Assert.DoesNotContain("error: ", output.ToString());
            // After ResetGame the session is logged out and only one GameMgr exists.
            Assert.False(GameMgr.Instance.isLogin);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GameMgr>());
        }
    }
}
