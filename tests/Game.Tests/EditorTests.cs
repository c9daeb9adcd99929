extern alias ServerStandIn;
using System;
using System.IO;
using System.Linq;
using Proto;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Xunit;
using GameServer = ServerStandIn::GameServerStandIn.GameServer;

namespace Game.Tests
{
    /// <summary>The workshop (rlevel scene, as the host fills it) against the server stand-in.</summary>
    public class EditorTests : ServerTestBase
    {
        /// <summary>
        /// The singleton is read again on every access, so a wait can see the manager as soon as it
        /// exists. Before the workshop scene loads it can be null, which is why EnterWorkshop's
        /// wait checks it first.
        /// </summary>
        static CustomEditorLevelManager Manager
        {
            get { return CustomEditorLevelManager.instance; }
        }

        /// <summary>The start as the host runs it, logged in as the given player.</summary>
        static UDPMain Login(string playerGUID)
        {
            // The handler fills each loaded scene by name, as the host does. It is added before
            // StartGame so the first load is caught. Loads run only at the start of the next
            // frame, in RunPendingLoads, so a scene's objects appear one frame after the request.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            UDPMain main = StartGame();
            // The GUID is set before Tap2Continue so that the login uses it. The save file that
            // later tests look for is named from it, for example "makerCusLocalLevelInf.cl" for
            // "maker".
            GameSaveManager.Instance.localSettingData.playerGUID = playerGUID;
            main.Tap2Continue();
            Until(() => GameMgr.Instance.isLogin);
            // The name is set only once the login has finished.
            Singleton<PlayerMgr>.Instance.playerName = "Maker";
            return main;
        }

        /// <summary>The main menu's workshop button, up to the workshop's lobby (My Space).</summary>
        static EditorLevelPanel EnterWorkshop(UDPMain main)
        {
            main.LoadCusLevel();
            // Each link of the chain is checked for null in turn, because the manager, its UI and
            // the shown space appear over several frames.
            Until(() => Manager != null && Manager.editorLevelUI != null && Manager.editorLevelUI.editorMainInter.currShowSpace != null);
            return Manager.editorLevelUI;
        }

        /// <summary>A new blank level (the "create" card), with the cube brush chosen.</summary>
        static EditorLevelModePanel NewLevel(EditorLevelPanel panel)
        {
            panel.ShowEditorLevelPanel();
            panel.editorLevelPanel.newLevelPanel.CreateLevel();
            Until(() => Manager.isUpdate && Manager.doorPatr != null);
            // brushType 1 is the cube brush. First throws if no widget has that type.
            BrushUIWidget cube = panel.editorLevelPanel.brushPanel.partRoot.GetComponentsInChildren<BrushUIWidget>()
                .First(w => w.useConfig.editirLevelConfig.brushType == 1);
            // SendMessage with "OnClick" stands in for a click on the widget.
            cube.gameObject.SendMessage("OnClick");
            return panel.editorLevelPanel;
        }

        /// <summary>A tap on a grid cell with the mouse.</summary>
        static void Tap(int x, int y)
        {
            Tap(Manager.wordCame, x, y);
        }

        static void Tap(Camera camera, int x, int y)
        {
            // Grid cells are integer world coordinates at z 0, so the cell (x, y) is projected to
            // the screen through the given camera.
            Vector3 screen = camera.WorldToScreenPoint(new Vector3(x, y, 0f));
            EngineLoop.SetPointer(new Vector2(screen.x, screen.y));
            // PressKey holds the button down for the next frame only. Of the two frames that
            // follow, the first sees the press and the second sees the release.
            EngineLoop.PressKey(KeyCode.Mouse0);
            EngineLoop.Frames(2);
        }

        /// <summary>A press on a grid cell, moved to another and let go there.</summary>
        static void Drag(int fromX, int fromY, int toX, int toY)
        {
            // The Vector3 screen point converts to the Vector2 that SetPointer takes, and its z is
            // dropped.
            EngineLoop.SetPointer(Manager.wordCame.WorldToScreenPoint(new Vector3(fromX, fromY, 0f)));
            EngineLoop.HoldKey(KeyCode.Mouse0, true);
            // One frame with the button down at the start cell. The pointer then moves with the
            // button still held for a second frame.
            EngineLoop.Frame();
            EngineLoop.SetPointer(Manager.wordCame.WorldToScreenPoint(new Vector3(toX, toY, 0f)));
            EngineLoop.Frame();
            EngineLoop.HoldKey(KeyCode.Mouse0, false);
            // After the release, two more frames let the editor see the button go up and finish
            // the drop.
            EngineLoop.Frames(2);
        }

        static PartObj PartAt(int x, int y)
        {
            // Returns null for an empty cell, which the Assert.Null checks depend on.
            return Manager.partCtl.GetPartObj(new Vector2(x, y));
        }

        /// <summary>A floor under the player (who stands in the middle, the gate one cell right of him).</summary>
        static void BuildFloor()
        {
            // Taps four cells in the row below the player, from x - 1 to x + 2. For a player at
            // (5,4) that is (4,3) through (7,3), which also lies under the gate one cell to his
            // right at (6,4).
            Vector2 player = Manager.playerPatr.pos;
            for (int x = -1; x <= 2; x++)
            {
                Tap((int)player.x + x, (int)player.y - 1);
            }
        }

        [Fact]
        public void BrushPlacesPartsAndUndoBringsBackTheErasedOne()
        {
            EditorLevelModePanel mode = NewLevel(EnterWorkshop(Login("maker")));
            // A new blank level is 20 cells wide.
            Assert.Equal(20, Manager.wide);
            Assert.NotNull(Manager.playerPatr);
            // The editor camera opens over the middle of the map.
            Assert.Equal(new Vector3(9.5f, 7.5f, 0f), Manager.wordCame.transform.position);

            Tap(3, 2);
            Tap(4, 2);
            Assert.NotNull(PartAt(3, 2));
            Assert.NotNull(PartAt(4, 2));
            // Placing parts marks the level as not saved.
            Assert.False(Manager.cusLevelInfo.isSave);

            mode.EraserMode();
            Tap(3, 2);
            Assert.Null(PartAt(3, 2));
            Assert.NotNull(PartAt(4, 2));

            mode.Undo();
            Assert.NotNull(PartAt(3, 2));
            // skinId 11 is the cube's skin. Two cubes are counted: (4,2), and (3,2) brought back
            // by Undo.
            Assert.Equal(2, Manager.GetEditorLevelData().levelData.baseDataList.Count(b => b.skinId == 11));
        }

        [Fact]
        public void LoadedLevelKeepsItsPartsWhenAModelIsMissing()
        {
            EditorLevelPanel panel = EnterWorkshop(Login("maker"));
            NewLevel(panel);
            LevelData map = ScriptableObject.CreateInstance<LevelData>();
            // Line index 1 of the asset file (its second line) is read as JSON into the LevelData.
            JsonUtility.FromJsonOverwrite(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "level", "Level1_1.asset"))[1], map);
            // A part whose model is not in the pool, and one listing a decoration that the pool does not hold.
            map.baseDataList[0].prefabName = "Cube_Lost";
            map.baseDataList[1].decorates.Add(new DecorateInfo { grassName = "Cube_Decorate_Up_1" });
            panel.editorLevelPanel.newLevelPanel.ClickNewLevel(new CusLevelSaveInfo { levelData = map });
            // The wait ends only when the player stands at (1,1), the map's player position, so
            // the loaded map is in place.
            Until(() => Manager.isUpdate && Manager.playerPatr.pos.Equals(new Vector2(1, 1)));

            Assert.NotNull(PartAt(0, 0));
            Assert.NotNull(PartAt(1, 0));
            Assert.Equal(new Vector2(8, 1), Manager.doorPatr.pos);
            // All 11 entries of the map are kept, the one with the missing model included.
            Assert.Equal(11, Manager.GetEditorLevelData().levelData.baseDataList.Count);
        }

        [Fact]
        public void GridLinesAllFaceTheCamera()
        {
            DrawGrid grid = new GameObject("grid").AddComponent<DrawGrid>();
            grid.interval = 1f;
            grid.lineW = 0.1f;
            grid.Init(3, 2);
            Mesh mesh = grid.GetComponentInChildren<MeshFilter>().mesh;
            // Unity draws the clockwise side: every triangle, of the horizontal and the vertical lines alike.
            for (int t = 0; t < mesh.triangles.Length; t += 3)
            {
                Vector3 a = mesh.vertices[mesh.triangles[t]], b = mesh.vertices[mesh.triangles[t + 1]], c = mesh.vertices[mesh.triangles[t + 2]];
                // This is the z of the cross product (b - a) × (c - a); a negative value means the
                // triangle is clockwise in the x-y plane. For a(0,0), b(0,1), c(1,0): 0·0 - 1·1 =
                // -1. The message names the triangle's index.
                Assert.True((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x) < 0f, "triangle " + t / 3);
            }
        }

        [Fact]
        public void EraserTapLetsGoOfTheTappedBlockAndTheCamera()
        {
            EditorLevelModePanel mode = NewLevel(EnterWorkshop(Login("maker")));
            Tap(3, 2);
            mode.EraserMode();
            Tap(3, 2);
            // The erased cube is gone.
            Assert.Null(PartAt(3, 2));
            // The editor view can be dragged again.
            Assert.True(Manager.followCamera.isStart);

            // The gate is never erased; a drag over empty cells after a tap on it moves nothing.
            Vector2 gate = Manager.doorPatr.pos;
            // A tap on the gate in eraser mode.
            Tap((int)gate.x, (int)gate.y);
            // A drag from (6,5) to (8,5), over cells with nothing in them.
            Drag(6, 5, 8, 5);
            Assert.Equal(gate, Manager.doorPatr.pos);
            // Nothing was carried to the drop cell.
            Assert.Null(PartAt(8, 5));
        }

        [Fact]
        public void TestRunPlaysTheLevelAndReturnsToTheBrush()
        {
            EditorLevelPanel panel = EnterWorkshop(Login("maker"));
            EditorLevelModePanel mode = NewLevel(panel);
            BuildFloor();

            mode.menuPanel.BetaRun();
            // The running level's controller is the editor's own, which marks this as a test run
            // and not a story level.
            Until(() => LevelLifeTime.Instance != null && LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl);
            // The editor's player object is hidden while the run plays.
            Assert.False(Manager.playerPatr.gameObject.activeSelf);
            // Played again from the pause panel: a new run, with its own camera.
            UPDLevel.instance.pnPause.Replay();
            // Two seconds of simulated time is 100 frames of 0.02 s. The end mark is set 0.0001 s
            // short, so the last frame is not skipped by float rounding.
            EngineLoop.Seconds(2f);
            // A tap on the floor under the gate: the player walks in.
            Vector2 gate = Manager.doorPatr.pos;
            // Camera.main is now the run's camera, so the tap goes through it and not through the
            // editor camera.
            Tap(Camera.main, (int)gate.x, (int)gate.y - 1);
            Until(() => LevelLifeTime.Instance.levelCtrl.levelComplete);

            panel.ExitBetaRun();
            // Each frame ends with the destroy queue, so two frames leave the run's objects
            // destroyed before the checks.
            EngineLoop.Frames(2);
            // The played level, its camera and its HUD are gone; the editor is back.
            Assert.Null(LevelLifeTime.Instance);
            Assert.Null(UIManager.Instance.GetPanelDecorator<UPDLevel>());
            // The same camera object, not an equal one.
            Assert.Same(Manager.wordCame, Camera.main);
            Assert.Equal(CustomEditorLevelManager.ModeType.Brush, Manager.currModeType);
            Assert.True(Manager.playerPatr.gameObject.activeSelf);
            Assert.True(mode.gameObject.activeSelf);
        }

        [Fact]
        public void TestRunTipsLeaveOutABlockThatIsGone()
        {
            EditorLevelModePanel mode = NewLevel(EnterWorkshop(Login("maker")));
            BuildFloor();
            mode.menuPanel.BetaRun();
            Until(() => LevelLifeTime.Instance != null && LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl);
            EngineLoop.Seconds(2f);
            LevelCtrl level = LevelLifeTime.Instance.levelCtrl;
            Vector2 player = Manager.playerPatr.pos;
            // Two cubes, one and two cells left of the player.
            LevelPlayTests.PlaceCube(player + new Vector2(-1, 0));
            LevelPlayTests.PlaceCube(player + new Vector2(-2, 0));
            Assert.Equal(2, level.BlockList.Count);
            // The first block's object is gone while the list still holds it.
            UnityEngine.Object.Destroy(level.BlockList[0].gameObject);
            EngineLoop.Frame();

            // Ctrl+Q saves the run's tips: one, at the block that is left.
            EngineLoop.HoldKey(KeyCode.LeftControl, true);
            // Control is held across the frame and Q is down in that same frame, so the frame sees
            // the combination.
            EngineLoop.PressKey(KeyCode.Q);
            EngineLoop.Frame();
            EngineLoop.HoldKey(KeyCode.LeftControl, false);
            // Exactly one tip, and its end position is the cube that is left, two cells left of
            // the player.
            Assert.Equal(new[] { player + new Vector2(-2, 0) }, level.LevelData.TipData.Select(t => t.endPos));
        }

        [Fact]
        public void PassRunIsPlayedAgainFromThePublishFormAndPublished()
        {
            EditorLevelPanel panel = EnterWorkshop(Login("maker"));
            EditorLevelModePanel mode = NewLevel(panel);
            BuildFloor();
            GamePass form = panel.betaRunPanel.gamePass;
            // A tap on the floor under the gate once the run has begun: cleared, the publish form shows.
            Action clear = () =>
            {
                EngineLoop.Seconds(2f);
                // The wait in clear runs before the tap, so the run has begun when the floor under
                // the gate is tapped.
                Tap(Camera.main, (int)Manager.doorPatr.pos.x, (int)Manager.doorPatr.pos.y - 1);
                Until(() => form.gameObject.activeSelf);
            };

            mode.menuPanel.PassLevel();
            Until(() => LevelLifeTime.Instance != null);
            // First clear, then AnewStart from the publish form, which plays the level again, and
            // a second clear.
            clear();
            form.AnewStart();
            clear();

            // The publish form is given a name before SaveLevelData.
            form.levelName.value = "Tower";
            form.SaveLevelData();
            // Issue is the state the level takes once it is published.
            Until(() => Manager.cusLevelInfo.levelStateType == CusLevelSaveInfo.LevelStateType.Issue);
            Assert.Null(LevelLifeTime.Instance);
            // The local My Space file holds the level as published.
            Assert.Contains("\"levelStateType\":3", File.ReadAllText(Path.Combine(dataDir, "makerCusLocalLevelInf.cl")));
        }

        [Fact]
        public void PassRunOfASleepLevelRecordsItsSleepingBlockAsTheHint()
        {
            // The level list is changed after login, so the workshop's load list sees level 5.
            UDPMain main = Login("maker");
            // Story level 5 (a sleep level) was played, so it can be loaded into the editor.
            GameSaveManager.Instance.gameData.ulevelList.Add(new ULevel { id = 5 });
            EditorLevelPanel panel = EnterWorkshop(main);
            panel.ShowEditorLevelPanel();
            EditorLevelModePanel mode = panel.editorLevelPanel;
            mode.newLevelPanel.OnClickLoadClick();
            LoadLevelWidget card = null;
            // The card is assigned inside the lambda; FirstOrDefault gives null until the list
            // holds the card with GUID "5", and the wait ends then.
            Until(() => (card = mode.loadLevelPanel.GetComponentsInChildren<LoadLevelWidget>()
                .FirstOrDefault(w => w.data != null && w.data.levelGUID == "5")) != null);
            // A click on the card shows a hint panel, and the level loads only after its OK.
            card.gameObject.SendMessage("OnClick");
            HintPanel hint = null;
            Until(() => (hint = UIManager.Instance.GetPanelDecorator<HintPanel>()) != null);
            hint.OK();
            // The wait ends when the sleeping block at (10,7) is in the editor.
            Until(() => Manager.isUpdate && PartAt(10, 7) != null);
            // Level1_5: the sleeping block at (10,7) is moved off the way to the gate, whose gaps are filled.
            mode.SelecMode();
            // In select mode a drag moves the part, here from (10,7) to (10,3).
            Drag(10, 7, 10, 3);
            Assert.NotNull(PartAt(10, 3));
            mode.BrushMode();
            mode.brushPanel.partRoot.GetComponentsInChildren<BrushUIWidget>()
                .First(w => w.useConfig.editirLevelConfig.brushType == 1).gameObject.SendMessage("OnClick");
            Tap(10, 7);
            Tap(5, 7);

            mode.menuPanel.PassLevel();
            Until(() => LevelLifeTime.Instance != null);
            EngineLoop.Seconds(2f);
            // The tap at (1,7) goes through the run's camera.
            Tap(Camera.main, 1, 7);
            Until(() => panel.betaRunPanel.gamePass.gameObject.activeSelf);
            // The hint: the sleeping block, where it lay and where it ended.
            BlockTipData tip = Assert.Single(LevelLifeTime.Instance.levelCtrl.LevelData.TipData);
            Assert.Equal(new Vector2(10, 3), tip.objPos);
            Assert.Equal(new Vector2(10, 3), tip.endPos);
        }

        [Fact]
        public void SavedLevelIsKeptLocallyAndOnTheServerAndListedInMySpace()
        {
            EditorLevelPanel panel = EnterWorkshop(Login("maker"));
            EditorLevelModePanel mode = NewLevel(panel);
            BuildFloor();
            mode.levelNameInput.value = "Tower";

            mode.menuPanel.SaveLevel();
            Until(() => Manager.cusLevelInfo.isSave);
            string guid = Manager.cusLevelInfo.levelGUID;
            // The GUID kept after the save does not start with "[Local]".
            Assert.False(guid.StartsWith("[Local]"));
            Assert.True(File.Exists(Path.Combine(dataDir, "makerCusLocalLevelInf.cl")));
            // The small thumbnail, named from the GUID with "Small.png", shows up in the server
            // folder. The wait covers the time this takes after the save.
            Until(() => File.Exists(Path.Combine(serverFolder, "LevelTextrue", guid + "Small.png")));

            mode.menuPanel.TuiChu();
            Until(() => panel.editorMainInter.gameObject.activeSelf);
            panel.editorMainInter.mySpace.ClickMyLevel();
            // One frame after ClickMyLevel before the list widgets are read.
            EngineLoop.Frame();
            Assert.Contains(panel.editorMainInter.myLevelListPanel.GetComponentsInChildren<CusMyLevelWidget>(),
                w => w.data != null && w.data.levelGUID == guid && w.data.levelName == "Tower");
        }

        [Fact]
        public void SavedThumbnailsCallBackOnce()
        {
            // The same scene handler as in Login, since this test starts offline and does not go
            // through Login.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            NewLevel(EnterWorkshop(StartOffline()));
            int calls = 0;
            Texture2D picture = new Texture2D(4, 4);
            // The callback raises the counter, so the assert counts how often it ran.
            Manager.SaveTextrue(picture, picture, () => calls++);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void ClearedLevelCardShowsNothingOfTheCardBefore()
        {
            UDPMain main = Login("maker");
            // Two levels of this player on the server, the first cleared by him.
            Func<string, string> save = name =>
            {
                CusLevelSaveInfo level = new CusLevelSaveInfo();
                level.levelName = name;
                level.levelData = ScriptableObject.CreateInstance<LevelData>();
                level.SerializeLeveLevelData();
                // Send passes its completion to the request and returns the response, which is
                // cast to read the GUID the server gave the level.
                return ((ESaveLevelResponse)Send(done => NetworkSendManager.Instance.SendSaveLevel(level, done))).levelGUID;
            };
            string cleared = save("Cleared");
            save("Open");
            // Marks the first level as cleared by this player on the server.
            Send(done => NetworkSendManager.Instance.SendLevelClearing(cleared, true, 1, done));

            EditorLevelPanel panel = EnterWorkshop(main);
            // The not cleared filter first, so the cleared level's card was the other level's.
            panel.editorMainInter.mySpace.LevelStateNoPass();
            panel.editorMainInter.mySpace.LevelStateAll();
            CusMyLevelWidget card = panel.editorMainInter.myLevelListPanel.GetComponentsInChildren<CusMyLevelWidget>()
                .First(w => w.data != null && w.data.levelGUID == cleared);
            Assert.Equal(CusLevelSaveInfo.LevelStateType.Pass, card.data.levelStateType);
            // The reused card's state label keeps no text from the level it showed before.
            Assert.Equal(string.Empty, card.levelStateWidget.label.text);
        }

        [Fact]
        public void StoryLevelIsLoadedIntoTheEditor()
        {
            EditorLevelPanel panel = EnterWorkshop(Login("maker"));
            panel.ShowEditorLevelPanel();
            panel.editorLevelPanel.newLevelPanel.OnClickLoadClick();
            LoadLevelWidget card = null;
            Until(() => (card = panel.editorLevelPanel.loadLevelPanel.GetComponentsInChildren<LoadLevelWidget>()
                .FirstOrDefault(w => w.data != null && w.data.levelGUID == "1")) != null);
            // The type filter: level 1 is no light level.
            Transform types = panel.editorLevelPanel.loadLevelPanel.levelTypeToggleGurop.transform;
            // The type toggles are found by child name and clicked with SendMessage.
            types.Find("typeLight").gameObject.SendMessage("OnClick");
            Assert.False(card.gameObject.activeSelf);
            types.Find("typeAll").gameObject.SendMessage("OnClick");
            // A search with part of the level's name finds it.
            LoadLevelPanel load = panel.editorLevelPanel.loadLevelPanel;
            // The name less its first character, so the search has to match part of the name;
            // "Bridge" would give "ridge".
            load.cullInput.value = card.data.levelName.Substring(1);
            load.CullWidget();
            Assert.True(card.gameObject.activeSelf);
            load.CloseCull();
            card.gameObject.SendMessage("OnClick");
            HintPanel hint = null;
            Until(() => (hint = UIManager.Instance.GetPanelDecorator<HintPanel>()) != null);
            hint.OK();
            // The wait ends once the coin at (6,1) is in the editor, so the map has loaded.
            Until(() => Manager.isUpdate && PartAt(6, 1) != null);

            // Level1_1: the player at (1,1), the gate at (8,1), the coin at (6,1) over a floor with a gap at (4,0).
            Assert.Equal(new Vector2(1, 1), Manager.playerPatr.pos);
            Assert.Equal(new Vector2(8, 1), Manager.doorPatr.pos);
            Assert.Equal(MapUnit.Coin, PartAt(6, 1).configurable.baseData.unit);
            // Config ID 11 is the cube, the same value as the skinId counted in the first test.
            Assert.Equal(11, PartAt(0, 0).config.ID);
            Assert.Null(PartAt(4, 0));
            Assert.Equal(11, Manager.GetEditorLevelData().levelData.baseDataList.Count);
        }

        [Fact]
        public void AnotherPlayersLevelIsFoundLikedCollectedAndCleared()
        {
            UDPMain main = Login("fan");
            // Another player's published level on the server: Level1_1's map.
            LevelData map = ScriptableObject.CreateInstance<LevelData>();
            JsonUtility.FromJsonOverwrite(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "level", "Level1_1.asset"))[1], map);
            // Another player's level is published with the All tag, so the tag filter does not
            // hide it.
            CusLevelSaveInfo level = Publish("other", "Bridge", map, CusLevelSaveInfo.LevelTag.All);
            // Story level 1 entered and left first.
            LevelPlayTests.Load(1);
            // Story level 1 is played and left, and the wait catches the main menu panel, which is
            // assigned to main again.
            UPDLevel.instance.BackMainScene();
            Until(() => (main = UIManager.Instance.GetPanelDecorator<UDPMain>()) != null);

            EditorLevelPanel panel = EnterWorkshop(main);
            panel.editorMainInter.ClickFindSpace();
            CusOtherLevelWidget card = null;
            Until(() => (card = panel.editorMainInter.otherLevelListPanel.GetComponentsInChildren<CusOtherLevelWidget>()
                .FirstOrDefault(w => w.data != null && w.data.levelGUID == level.levelGUID)) != null);
            card.gameObject.SendMessage("OnClick");
            // The detail panel is cast to the other-level type for its like, collect and challenge
            // members.
            CusOtherlLevelDetailed detail = panel.editorMainInter.otherLevelListPanel.detaPanel as CusOtherlLevelDetailed;
            Assert.True(detail.gameObject.activeSelf);

            detail.PraiseLevel();
            Until(() => Singleton<PlayerMgr>.Instance.IsExistLikeLevel(level.levelGUID));
            // The like count becomes "1" once the like is stored.
            Assert.Equal("1", detail.praiseLabel.text);

            detail.EnshrineLevel();
            Until(() => Singleton<PlayerMgr>.Instance.IsExistCollectLevel(level.levelGUID));
            // The collect icon's sprite changes to "Icon_Collec1".
            Assert.Equal("Icon_Collec1", detail.collectSprite.spriteName);

            // Cleared within its one cube the first time: the normal and the perfect coins.
            detail.ChallengeLevel();
            Until(() => UPDLevel.instance != null && UPDLevel.instance.pnStart.gameObject.activeInHierarchy);
            UPDLevel.instance.pnStart.BeginGame();
            // Three seconds is 150 frames of 0.02 s.
            EngineLoop.Seconds(3f);
            // The one cube fills the gap at (4,0); the tap at (8,0) is the floor under the gate at
            // (8,1).
            LevelPlayTests.PlaceCube(new Vector2(4, 0));
            LevelPlayTests.Tap(new Vector2(8, 0));
            Until(() => UPDLevel.instance.pnComplete.gameObject.activeSelf);
            // The reward of 30 coins shows on the complete panel and is in the player's gold.
            Assert.Equal("30", UPDLevel.instance.pnComplete.rewardCoinNum.text);
            Assert.Equal(30, Singleton<PlayerMgr>.Instance.GoldMgr.GetGoldCount());
            // Level 1's own rewards stay as the table holds them.
            Assert.Equal(new[] { 20, 1 }, RTDataManager.Instance.GD_Level[1].perfectRewardAmount);
        }

        [Fact]
        public void CollectedListIsPagedByItsMoreButtonAndFilteredByTag()
        {
            UDPMain main = Login("fan");
            // Another player's published levels, one more than a page holds, collected by this player.
            int page = RTDataManager.Instance.constant.findLevelMaxCount;
            // i runs from 0 to page inclusive, so page + 1 levels are made. The even ones are
            // Brain: for page 10 that is 0, 2, …, 10, six levels, which is page / 2 + 1. For page
            // 9 it is five, also 9 / 2 + 1.
            for (int i = 0; i <= page; i++)
            {
                CusLevelSaveInfo level = Publish("other", "Level" + i, null, i % 2 == 0 ? CusLevelSaveInfo.LevelTag.Brain : CusLevelSaveInfo.LevelTag.Leisure);
                Send(done => NetworkSendManager.Instance.SendEnshrineLevel(level.levelGUID, true, done));
            }

            EditorLevelPanel panel = EnterWorkshop(main);
            MySpacePanel mySpace = panel.editorMainInter.mySpace;
            Transform root = panel.editorMainInter.otherLevelListPanel.root.transform;
            mySpace.ClickEnshrine();
            // The first fetch fills exactly one page.
            Until(() => root.GetComponentsInChildren<CusOtherLevelWidget>().Length == page);
            mySpace.MoreButton();
            // The more button adds the last level.
            Until(() => root.GetComponentsInChildren<CusOtherLevelWidget>().Length == page + 1);

            mySpace.tagPanel.OnClickTag(CusLevelSaveInfo.LevelTag.Brain);
            // The Brain tag keeps only the even-indexed levels, counted as above.
            Assert.Equal(page / 2 + 1, root.GetComponentsInChildren<CusOtherLevelWidget>().Length);
            mySpace.tagPanel.OnClickTag(CusLevelSaveInfo.LevelTag.All);
            Assert.Equal(page + 1, root.GetComponentsInChildren<CusOtherLevelWidget>().Length);
        }

        [Fact]
        public void CollectedListIsAskedAgainAfterAFailedFirstFetch()
        {
            EditorLevelPanel panel = EnterWorkshop(Login("fan"));
            MySpacePanel mySpace = panel.editorMainInter.mySpace;
            Transform root = panel.editorMainInter.otherLevelListPanel.root.transform;
            // The server is away at the first look, then back, with a collected level.
            server.Stop();
            mySpace.ClickEnshrine();
            // A network wait count of zero means the failed fetch is over.
            Until(() => UIManager.Instance.netWorkAwaitObj.count == 0);
            // A new server starts on the port of the configured logic server URL, with the same
            // server folder and config, so the game reaches it at its usual address.
            GameServer again = GameServer.Start(new Uri(Singleton<GameConfigManager>.Instance.logicServer).Port, serverFolder,
                Path.Combine(Application.streamingAssetsPath, "config"));
            CusLevelSaveInfo level = Publish("other", "Bridge", null, CusLevelSaveInfo.LevelTag.All);
            Send(done => NetworkSendManager.Instance.SendEnshrineLevel(level.levelGUID, true, done));

            // The second look has to fetch again and show the newly collected level.
            mySpace.ClickEnshrine();
            Until(() => root.GetComponentsInChildren<CusOtherLevelWidget>().Any(w => w.data.levelGUID == level.levelGUID));
            // The restarted server is stopped once the test is done.
            again.Stop();
        }
    }
}
