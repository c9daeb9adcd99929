using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Xunit;

namespace Game.Tests
{
    public class LevelPlayTests : GameTestBase
    {
        public LevelPlayTests()
        {
            // What each scene itself holds, from the host's table.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
        }

        /// <summary>Tables, settings and an offline progress past the tutorial.</summary>
        internal static void StartGame()
        {
            LoadTablesAndProgress();
            Singleton<PlayerMgr>.Instance.playerItemMar.playerSkin = Singleton<ConfigDataManager>.Instance.GetConfigData<Excel2Json.LevelSkinConfig>(GameSaveManager.Instance.gameData.playerSkinID);
            GameSaveManager.Instance.gameData.guideIndex = 2;
        }

        /// <summary>Enters the level as its chapter button does and lets it load up to its intro.</summary>
        internal static LevelCtrl Load(int levelId)
        {
            if (!Singleton<RTDataManager>.Instance.UD_Level.ContainsKey(levelId))
            {
                Singleton<RTDataManager>.Instance.AddULevel(levelId);
            }
            PlayerMgr.Instance.StaminaMgr.CheckStaminaEnterLevel(levelId, () => Singleton<LevelMgr>.Instance.EnterLevel(levelId));
            EngineLoop.Frames(10);
            return LevelLifeTime.Instance.levelCtrl;
        }

        /// <summary>Enters the level as its chapter button does, lets it load and begins play.</summary>
        static LevelCtrl Enter(int levelId)
        {
            Load(levelId);
            UPDLevel.instance.pnStart.BeginGame();
            EngineLoop.Seconds(3f);
            return LevelLifeTime.Instance.levelCtrl;
        }

        internal static void Tap(Vector2 world)
        {
            EngineLoop.SetPointer(Camera.main.WorldToScreenPoint(world));
            EngineLoop.PressKey(KeyCode.Mouse0);
            EngineLoop.Frames(2);
        }

        /// <summary>Drags a cube from the tray and drops it on the cell.</summary>
        internal static void PlaceCube(Vector2 cell)
        {
            GameObject tray = GameObject.Find("BlockBtn");
            tray.SendMessage("OnDragStart");
            EngineLoop.SetPointer(Camera.main.WorldToScreenPoint(cell));
            tray.SendMessage("OnDrag", Vector2.zero);
            tray.SendMessage("OnDragEnd");
            EngineLoop.Seconds(0.5f);
        }

        static Vector2 PlayerCell
        {
            get { return LevelLifeTime.Instance.levelCtrl.characterControl.NormalizingPlayerPos; }
        }

        [Fact]
        public void LevelIsPlayedToTheGateAndItsTrophyStored()
        {
            StartGame();
            int stamina = PlayerMgr.Instance.StaminaMgr.Stamina;
            LevelCtrl level = Enter(1);
            Assert.Equal(stamina - 1, PlayerMgr.Instance.StaminaMgr.Stamina);
            Assert.Equal("Level1_1", level.LevelData.name);

            // The gap at (4,0) keeps the player from the gate.
            Tap(new Vector2(8, 0));
            EngineLoop.Seconds(3f);
            Assert.Equal(new Vector2(1, 1), PlayerCell);
            Assert.False(level.outGate.effect1.activeSelf || level.outGate.LightFx.activeSelf);

            PlaceCube(new Vector2(4, 0));
            Assert.Equal(1, level.UsedCubeNum);
            Assert.Equal("[FFFFFFFF]1[-]/1", UPDLevel.instance.pnLevel.passCount.text);

            // Over the cube the player takes the coin, the gate opens and takes the player in.
            Tap(new Vector2(8, 0));
            EngineLoop.Seconds(8f);
            Assert.Equal(1, level.totalScore);
            Assert.True(level.outGate.isOpen);
            Assert.True(level.levelComplete);
            // The coin's key effect has flown to the gate and gone back to its pool.
            Assert.Empty(Object.FindObjectsOfType<MoveFx>());
            RTDataManager rtd = Singleton<RTDataManager>.Instance;
            Assert.Equal(GlobalConfig.TrophyType.Prefect, rtd.UD_Level[1].curTrophy);
            Assert.Equal(1, rtd.UD_Level[1].useBlock);
            Assert.Equal(GlobalConfig.TrophyType.UnLock, rtd.UD_Level[2].curTrophy);
            Assert.True(UPDLevel.instance.pnComplete.gameObject.activeSelf);
            // The first clear's reward is paid in coins (the level has no arrival reward).
            Assert.Equal("Icon_Coin", UPDLevel.instance.pnComplete.coinIcon.spriteName);
            // The workshop's part of the panel stays hidden for a story level.
            Assert.False(UPDLevel.instance.pnComplete.eLevel.activeSelf || UPDLevel.instance.pnComplete.likeButton.gameObject.activeSelf);
        }

        [Fact]
        public void ReplayPutsTheLevelBackToItsStart()
        {
            StartGame();
            LevelCtrl level = Enter(1);
            PlaceCube(new Vector2(4, 0));
            Tap(new Vector2(3, 0));
            EngineLoop.Seconds(2f);
            Assert.Equal(new Vector2(3, 1), PlayerCell);

            UPDLevel.instance.DisplayPausePanel();
            UPDLevel.instance.pnPause.Replay();
            EngineLoop.Seconds(3f);
            Assert.Equal(0, level.UsedCubeNum);
            Assert.Empty(level.BlockList);
            Assert.Equal(new Vector2(1, 1), PlayerCell);
            Assert.Equal("[FFFFFFFF]0[-]/1", UPDLevel.instance.pnLevel.passCount.text);
            // The gap is open again.
            Assert.Null(level.gridInfo.GetGridInfo(new Vector2(4, 0)));
        }

        [Fact]
        public void WallDecorationKeepsItsRestrictionWhenSerialized()
        {
            WallDecorate wall = new GameObject("grass").AddComponent<WallAstrict>();
            wall.astrictPos = new[] { Vector2.up };
            WallAstrict copy = new GameObject("grass").AddComponent<WallAstrict>();
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(wall), copy);
            // A part above the cell bars the decoration there.
            Assert.True(copy.IsAstrict(Vector2.zero, pos => pos.Equals(Vector2.up)));
        }

        [Fact]
        public void GravityCubeTurnsTheWorld()
        {
            StartGame();
            LevelCtrl level = Enter(2);
            PlaceCube(new Vector2(4, 0));
            Tap(new Vector2(4, 0));
            EngineLoop.Seconds(2f);
            Assert.Equal(new Vector2(4, 1), PlayerCell);

            // A tap on the gravity cube the player stands on turns gravity clockwise to the left.
            Tap(new Vector2(4, 0));
            EngineLoop.Seconds(1f);
            Assert.Equal(GlobalConfig.Gravity.Left, level.gravityConvter.CurGravity);
            Assert.False(level.gravityConvter.isRotating);
            // The player turned with the cube and stands beside it, on it under the new gravity.
            Assert.Equal(new Vector2(5, 0), PlayerCell);
            Assert.Same(level.BlockList[0].GetComponent<Cube>(), level.characterControl.standingCube);

            // Once more to hang under it; under the second cube, past the coin, into the gate that hangs there too.
            Tap(new Vector2(4, 0));
            EngineLoop.Seconds(1f);
            Assert.Equal(GlobalConfig.Gravity.Up, level.gravityConvter.CurGravity);
            PlaceCube(new Vector2(5, 0));
            Tap(new Vector2(8, -1));
            EngineLoop.Seconds(8f);
            Assert.True(level.levelComplete);
        }

        [Fact]
        public void SidewaysGravityFindsTheCubeBelowThePlayer()
        {
            StartGame();
            LevelCtrl level = Enter(2);
            PlaceCube(new Vector2(4, 1));
            Tap(new Vector2(4, 1));
            EngineLoop.Seconds(2f);
            Cube cube = level.BlockList[0].GetComponent<Cube>();
            Vector2 from = PlayerCell;
            // Each tap on the gravity cube turns the player round it; sideways it stands beside the cube, on it.
            GlobalConfig.Gravity[] turns = { GlobalConfig.Gravity.Left, GlobalConfig.Gravity.Up, GlobalConfig.Gravity.Left, GlobalConfig.Gravity.Down, GlobalConfig.Gravity.Right };
            foreach (GlobalConfig.Gravity gravity in turns)
            {
                Tap(new Vector2(4, 1));
                EngineLoop.Seconds(1f);
                Assert.Equal(gravity, level.gravityConvter.CurGravity);
                if (gravity == GlobalConfig.Gravity.Left || gravity == GlobalConfig.Gravity.Right)
                {
                    Assert.Same(cube, level.gravityConvter.CurGravityState.GetPlayerPosState(PlayerCell, from).belowCube);
                }
                from = PlayerCell;
            }
        }

        [Fact]
        public void LightCubeWakesTheHiddenWayToTheGate()
        {
            StartGame();
            LevelCtrl level = Enter(4);
            // A tap takes the lesson's message away; one on the player's own cell leaves the tray free.
            Tap(new Vector2(1, 1));
            Tap(new Vector2(1, 1));
            PlaceCube(new Vector2(4, 0));
            Assert.Equal(1, level.UsedCubeNum);

            // Onto the light cube past the lesson's message: it lights the hidden cubes; over them to the gate.
            Tap(new Vector2(1, 1));
            Tap(new Vector2(4, 1));
            EngineLoop.Seconds(2f);
            Assert.All(level.cubeCtrl.visibleCubeList, cube => Assert.True(cube.isWake));
            Tap(new Vector2(4, 1));
            Tap(new Vector2(9, 1));
            EngineLoop.Seconds(8f);
            Assert.True(level.levelComplete);
        }

        [Fact]
        public void BalanceCubeTiltsTheHalvesLevel()
        {
            StartGame();
            LevelCtrl level = Enter(3);
            // The lesson's taps: its opening message, then the two after the drag.
            Tap(new Vector2(1, 2));
            PlaceCube(new Vector2(9, 4));
            EngineLoop.Seconds(1f);
            Tap(new Vector2(1, 3));
            Tap(new Vector2(1, 3));
            Assert.Equal(-1, level.BalanceCtrl.offset);
            Assert.Equal(new Vector2(1, 4), PlayerCell);
            Assert.NotNull(level.gridInfo.GetGridInfo(new Vector2(4, 3)));
            Assert.NotNull(level.gridInfo.GetGridInfo(new Vector2(5, 3)));
            // One border marker sits above the camera, the other below it.
            float cameraY = level.folCamera.transform.position.y;
            Assert.True(level.BalanceCtrl.Upborder.transform.position.y > cameraY);
            Assert.True(level.BalanceCtrl.Downborder.transform.position.y < cameraY);

            Tap(new Vector2(8, 3));
            EngineLoop.Seconds(8f);
            Assert.True(level.levelComplete);
        }

        [Fact]
        public void SleepingBlockWokenBridgesThenIsDraggedToTheWayOut()
        {
            StartGame();
            LevelCtrl level = Enter(5);
            BlockSleep block = (BlockSleep)level.BlockList[0];
            // Past the lesson's messages, over the sleeping block that wakes, down the steps.
            Tap(new Vector2(12, 12));
            Tap(new Vector2(11, 8));
            EngineLoop.Seconds(4f);
            Tap(new Vector2(12, 12));
            Tap(new Vector2(9, 8));
            EngineLoop.Seconds(4f);
            Assert.Equal(BlockSleep.BlockSleepStatus.Fixed, block._statu);
            Tap(new Vector2(12, 12));
            EngineLoop.Seconds(3f);
            Tap(new Vector2(6, 8));
            EngineLoop.Seconds(4f);

            // The woken block is dragged up to the gap of the way out, used up on the way over it.
            EngineLoop.SetPointer(Camera.main.WorldToScreenPoint(new Vector2(10, 7)));
            EngineLoop.HoldKey(KeyCode.Mouse0, true);
            EngineLoop.Frame();
            EngineLoop.SetPointer(Camera.main.WorldToScreenPoint(new Vector2(5, 8)));
            EngineLoop.Frame();
            EngineLoop.HoldKey(KeyCode.Mouse0, false);
            EngineLoop.Seconds(1f);
            Assert.Equal(new Vector3(5, 8, 0), block.transform.position);
            Tap(new Vector2(1, 8));
            EngineLoop.Seconds(10f);
            Assert.Equal(BlockSleep.BlockSleepStatus.Decease, block._statu);
            Assert.Equal(1, level.UsedCubeNum);
            Assert.True(level.levelComplete);
        }

        [Fact]
        public void TutorialLevelsFollowEachOtherThenLeaveForTheMenu()
        {
            StartGame();
            GameSaveManager.Instance.gameData.guideIndex = 0;
            Assert.True(Singleton<LevelMgr>.Instance.EnterGuideLevel());
            EngineLoop.Seconds(4f);
            Assert.IsType<GuideLevelCtrl>(LevelLifeTime.Instance.levelCtrl);

            // The first lesson: its camera panel, the walk to the gap, a cube into it.
            SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<GuideCameraPanel>().OkClick();
            EngineLoop.Seconds(1f);
            Tap(new Vector2(6, 7));
            EngineLoop.Seconds(4f);
            Assert.True(LevelLifeTime.Instance.pauseGame);
            PlaceCube(new Vector2(9, 7));
            Assert.False(LevelLifeTime.Instance.pauseGame);
            // On over the cube, a tap past its message, up the steps to the next gap.
            Tap(new Vector2(11, 7));
            EngineLoop.Seconds(3f);
            Tap(new Vector2(11, 7));
            EngineLoop.Seconds(2f);
            Tap(new Vector2(13, 7));
            EngineLoop.Seconds(3f);
            Tap(new Vector2(17, 11));
            EngineLoop.Seconds(4f);
            Assert.True(LevelLifeTime.Instance.pauseGame);
            // Up onto the top floor over the second cube, a tap past its message, on to the gate.
            PlaceCube(new Vector2(16, 12));
            Tap(new Vector2(14, 13));
            EngineLoop.Seconds(5f);
            Tap(new Vector2(14, 13));
            Tap(new Vector2(12, 13));
            EngineLoop.Seconds(10f);
            Assert.Equal(1, GameSaveManager.Instance.gameData.guideIndex);
            Assert.Equal("Guide0_0_1", LevelLifeTime.Instance.levelCtrl.LevelData.name);
            // Its lesson holds the level until the mask is tapped.
            Assert.True(LevelLifeTime.Instance.pauseGame);
            SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<GuideUIPanel>().bgSprite.gameObject.SendMessage("OnClick");
            EngineLoop.Frames(2);

            PlaceCube(new Vector2(3, 0));
            Tap(new Vector2(6, 0));
            EngineLoop.Seconds(8f);
            Assert.Equal(2, GameSaveManager.Instance.gameData.guideIndex);
            Assert.Null(LevelLifeTime.Instance);
            // The menu opens on its stage frame.
            Assert.True(SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<UDPMain>().stage.mask.activeSelf);
        }
    }
}
