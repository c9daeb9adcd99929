/*
 * Plays levels and the main menu through the game's own singletons and checks what the player sees
 * and what is saved. LessonAndHintTests starts the game in its constructor, loads levels through
 * LevelPlayTests, then steps time with EngineLoop and taps positions to drive rewards, hints and
 * lessons. Offline actions are checked by reading the queued sync behaviours rather than a server.
 * MenuLessonAndMusicTests writes a save file before each test starts the game offline, and both
 * constructors hook sceneLoaded so every scene a test loads is filled by Program.AddSceneObjects.
 */
using System.Linq;
using Excel2Json;
using Proto;
using SyncData;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>In a level: the arrival reward, the hint and its lesson, the lessons the levels name and their messages; panel lookup and tables.</summary>
    public class LessonAndHintTests : GameTestBase
    {
        public LessonAndHintTests()
        {
            // Attached before StartGame so the very first scene the game loads is already
            // populated.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            LevelPlayTests.StartGame();
        }

        /// <summary>
        /// Reads the whole saved sync queue and keeps the entries of one behaviour type; tests pair
        /// it with Assert.Single to require exactly one queued entry, whose param[0] carries the
        /// level id as text.
        /// </summary>
        static SyncDataResponse[] Queued(BehaviorType type)
        {
            return Singleton<SyncDataManager>.Instance.LoadSyncData().syncBehavior.Where(b => b.behaviorType == (int)type).ToArray();
        }

        [Fact]
        public void ArrivalRewardIsShownTakenOfflineAndTheLevelBegins()
        {
            // Level 2 shows its arrival reward of 50 with Begin hidden; claiming it must add
            // exactly 50 gold, queue one GetLevelAward for level 2 and close the start panel
            // within a second.
            LevelPlayTests.Load(2);
            PNStart start = UPDLevel.instance.pnStart;
            Assert.True(start.arrivedRewardInfo.activeSelf);
            Assert.False(start.btnBegin.activeSelf);
            Assert.Equal("50", start.rewardNum.text);

            int gold = PlayerMgr.Instance.GoldMgr.GetGoldCount();
            start.OnClickGet();
            EngineLoop.Seconds(1f);
            Assert.Equal(gold + 50, PlayerMgr.Instance.GoldMgr.GetGoldCount());
            Assert.Equal("2", Assert.Single(Queued(BehaviorType.GetLevelAward)).param[0]);
            Assert.False(start.gameObject.activeSelf);

            // Level 1 has no arrival reward: only Begin.
            LevelPlayTests.Load(1);
            Assert.False(UPDLevel.instance.pnStart.arrivedRewardInfo.activeSelf);
            Assert.True(UPDLevel.instance.pnStart.btnBegin.activeSelf);
        }

        /// <summary>Level 1 begun, with one hint to spend.</summary>
        static LevelCtrl BeginLevelOneWithAHint()
        {
            GameSaveManager.Instance.gameData.hintCount = 1;
            LevelCtrl level = LevelPlayTests.Load(1);
            UPDLevel.instance.pnStart.BeginGame();
            EngineLoop.Seconds(3f);
            return level;
        }

        [Fact]
        public void HintIsSpentOfflineShowsTheSolutionThenItsLessonOnce()
        {
            LevelCtrl level = BeginLevelOneWithAHint();

            // With the one hint, the click must spend it, queue one HintLevel entry for level 1
            // and place a single tip cube at (4, 0, 0).
            UPDLevel.instance.OnClickTip();
            EngineLoop.Seconds(2f);
            Assert.Equal(0, GameSaveManager.Instance.gameData.hintCount);
            Assert.Equal("1", Assert.Single(Queued(BehaviorType.HintLevel)).param[0]);
            Assert.Equal(new Vector3(4, 0, 0), Assert.Single(level.tipCtrl.tipCubes).transform.position);
            // The normal levels' hint lesson holds the level over the solution until a tap.
            Assert.IsType<Guide1_2>(level.guidanceCtrl.guideBaisc);
            // The hint lesson replaces the level's own Guide1_1 rather than running beside it.
            Assert.Null(Object.FindObjectOfType<Guide1_1>());
            Assert.True(LevelLifeTime.Instance.pauseGame);
            LevelPlayTests.Tap(new Vector2(1, 0));
            Assert.Contains((int)GlobalConfig.LevelType.Normal, Singleton<LevelMgr>.Instance.guideHint);
            Assert.False(LevelLifeTime.Instance.pauseGame);

            // No hint left: nothing is spent or shown.
            level.tipCtrl.DisplayTipOff();
            // Assert.Single below counts queued entries across both clicks, so a second spend
            // would show up as two.
            UPDLevel.instance.OnClickTip();
            EngineLoop.Seconds(2f);
            Assert.Single(Queued(BehaviorType.HintLevel));
            Assert.Empty(level.tipCtrl.tipCubes);
        }

        [Fact]
        public void HintTurnedOffBeforeItsCubesLandRaisesNoError()
        {
            LevelCtrl level = BeginLevelOneWithAHint();
            int errors = 0;
            // Only messages of type Exception are counted, and the handler is removed before
            // asserting so it does not outlive the test.
            Application.LogCallback count = (text, stack, type) => { if (type == LogType.Exception) errors++; };
            Application.logMessageReceived += count;
            UPDLevel.instance.OnClickTip();
            EngineLoop.Seconds(0.5f);
            // Turned off half a second after the click; the further second pumped gives any error
            // from the interrupted hint time to be logged.
            level.tipCtrl.DisplayTipOff();
            EngineLoop.Seconds(1f);
            Application.logMessageReceived -= count;
            Assert.Equal(0, errors);
        }

        [Fact]
        public void LessonStoppedWhileItsCameraZoomsLeavesTheLevelRunning()
        {
            LevelCtrl level = LevelPlayTests.Load(5);
            UPDLevel.instance.pnStart.BeginGame();
            EngineLoop.Seconds(3f);
            // Past the lesson's messages and over the sleeping block: stepping off it pauses the
            // level and zooms the camera onto the block.
            LevelPlayTests.Tap(new Vector2(12, 12));
            LevelPlayTests.Tap(new Vector2(11, 8));
            EngineLoop.Seconds(4f);
            LevelPlayTests.Tap(new Vector2(12, 12));
            LevelPlayTests.Tap(new Vector2(9, 8));
            // Waits up to 300 frames for the step off the block to pause the level, so the lesson
            // is stopped while its camera zoom is still under way.
            for (int i = 0; i < 300 && !LevelLifeTime.Instance.pauseGame; i++)
            {
                EngineLoop.Frame();
            }
            Assert.True(LevelLifeTime.Instance.pauseGame);
            // The lesson gives way, as to a replay or a hint lesson, before the zoom ends.
            level.guidanceCtrl.OffLine();
            EngineLoop.Seconds(1f);
            Assert.False(LevelLifeTime.Instance.pauseGame);
        }

        [Fact]
        public void LessonMessagesKeepEachOfTheirIcons()
        {
            GuideUIPanel.OpenGuidePanel(null);
            EngineLoop.Frames(3);
            GuideUIPanel guide = SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<GuideUIPanel>();
            // The third message holds both icons; expecting exactly two sprites, A then B, means
            // the label keeps one sprite per icon of the current message and none from the earlier
            // two.
            guide.ShowMassge("&Icon_A&", Vector3.zero);
            guide.ShowMassge("&Icon_B&", Vector3.zero);
            guide.ShowMassge("&Icon_A& &Icon_B&", Vector3.zero);
            Assert.Equal(new[] { "Icon_A", "Icon_B" }, guide.massageHint.massgeLabel.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
        }

        [Fact]
        public void EachShippedLevelRunsTheLessonItNames()
        {
            // lessons[id - 1] is the lesson level id names, so level 2 expects Guide5_1 and level
            // 5 Guide2_1.
            string[] lessons = { "Guide1_1", "Guide5_1", "Guide4_1", "Guide3_1", "Guide2_1" };
            for (int id = 1; id <= 5; id++)
            {
                LevelCtrl level = LevelPlayTests.Load(id);
                // SendMessage calls BeginGame by name on the start panel's object rather than
                // through a typed reference.
                UPDLevel.instance.pnStart.gameObject.SendMessage("BeginGame");
                EngineLoop.Seconds(3f);
                Assert.Equal(lessons[id - 1], level.LevelData.guideObjName);
                Assert.Equal(lessons[id - 1], level.guidanceCtrl.guideBaisc.GetType().Name);
                Assert.NotNull(SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<GuideUIPanel>());
                Assert.NotEmpty(level.LevelData.TipData);
            }
        }

        [Fact]
        public void PanelLookupFindsHiddenPanelsButLoadsNone()
        {
            UIManager ui = SingletonMonoBehaviour<UIManager>.Instance;
            // The true argument widens the lookup to hidden panels; Null before any panel is
            // opened shows the lookup never loads one.
            Assert.Null(ui.GetPanelDecorator<GuideUIPanel>(true));

            GuideUIPanel.OpenGuidePanel(null);
            EngineLoop.Frames(3);
            ui.HidePanel("GuideUIPanel", PanelHideType.Hide);
            Assert.NotNull(ui.GetPanelDecorator<GuideUIPanel>(true));
            // One closed to be destroyed is not brought back.
            ui.HidePanel("GuideUIPanel", PanelHideType.DelayDestroy);
            Assert.Null(ui.GetPanelDecorator<GuideUIPanel>(true));
        }

        [Fact]
        public void TableListHandedOutMayChangeWithoutTheTable()
        {
            ConfigDataManager tables = Singleton<ConfigDataManager>.Instance;
            // Adding a row to the returned collection must not change the count a later call
            // reports, so each call hands out a collection the table does not share.
            int rows = tables.GetConfigDataDictionary<ShopConfig>().Count;
            tables.GetConfigDataDictionary<ShopConfig>().Add(new ShopConfig());
            Assert.Equal(rows, tables.GetConfigDataDictionary<ShopConfig>().Count);
        }
    }
}

namespace Game.Tests
{
    /// <summary>On the main menu, from the offline start as the host runs it: the chapter lesson and the music after a level.</summary>
    public class MenuLessonAndMusicTests : ServerTestBase
    {
        public MenuLessonAndMusicTests()
        {
            // A player past the tutorial.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"\"}");
            // The save file is written before the hook and before StartOffline in each test, so
            // the game reads it when it starts.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
        }

        /// <summary>
        /// Finds the child AudioSource playing the named clip; SingleOrDefault gives null when none
        /// is playing and throws if two are.
        /// </summary>
        static AudioSource Playing(string clip)
        {
            return AudioManager.Instance.GetComponentsInChildren<AudioSource>().SingleOrDefault(s => s.clip != null && s.clip.name == clip && s.isPlaying);
        }

        [Fact]
        public void ChapterLessonLeadsToTheFirstLevelOnce()
        {
            UDPMain main = StartOffline();
            main.EnterGame();
            EngineLoop.Frames(5);
            GuideUIPanel guide = UIManager.Instance.GetPanelDecorator<GuideUIPanel>();
            // The chapter lesson opens with text 3001033, and the tap below advances it to
            // 3001034.
            Assert.Equal(RTDataManager.Instance.GetLanguageTxtById(3001033), guide.massageHint.massgeLabel.text);

            // A tap, then chapter one, then its first level.
            EngineLoop.PressKey(KeyCode.Mouse0);
            EngineLoop.Frames(3);
            Assert.Equal(RTDataManager.Instance.GetLanguageTxtById(3001034), guide.massageHint.massgeLabel.text);
            main.stage.chapterOne.SendMessage("OnClick");
            EngineLoop.Seconds(2f);
            // The level list's oneLevelObj must be the first item's object before that item is
            // opened.
            Assert.Same(main.levelLst.allItem[0].gameObject, main.levelLst.oneLevelObj);
            main.levelLst.allItem[0].OnClickItem();
            EngineLoop.Seconds(1f);
            // Entering the first level stores 1 in PlayerPrefs under the player's GUID followed by
            // GuideChapter.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerMgr.Instance.playerGUID + "GuideChapter"));

            // Back on the menu the stage frame opens without the lesson.
            UPDLevel.instance.BackMainScene();
            EngineLoop.Seconds(3f);
            UIManager.Instance.GetPanelDecorator<UDPMain>().EnterGame();
            EngineLoop.Frames(5);
            Assert.Null(UIManager.Instance.GetPanelDecorator<GuideUIPanel>());
        }

        [Fact]
        public void MenuMusicPlaysAgainAfterALevelAndIsTheOneResumed()
        {
            UDPMain main = StartOffline();
            // The BGM switch is flipped before the level and again after it; currBGM must name the
            // menu track after returning, and Playing checks that its source is really running,
            // not only named.
            main.OnClickSetting();
            main.settingFrame.OnClickSwitchBGM();
            PlayerMgr.Instance.StaminaMgr.CheckStaminaEnterLevel(1, () => Singleton<LevelMgr>.Instance.EnterLevel(1));
            EngineLoop.Seconds(3f);
            UPDLevel.instance.BackMainScene();
            EngineLoop.Seconds(3f);
            Assert.Equal(AudionClipName.MainTitle.ToString(), AudioManager.Instance.currBGM);

            main = UIManager.Instance.GetPanelDecorator<UDPMain>();
            main.OnClickSetting();
            main.settingFrame.OnClickSwitchBGM();
            Assert.NotNull(Playing(AudionClipName.MainTitle.ToString()));
        }
    }
}
