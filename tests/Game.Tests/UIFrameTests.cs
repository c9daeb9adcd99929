/*
 * Checks the UI framework on its own: panels opened through UIManager, the bubbling hint, the back
 * key on stacked frames, and what a scene switch removes. Panel tests first load the asset
 * manifest through LoadManifest. They then step EngineLoop so open and close tweens can finish
 * before the asserts.
 */
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    public class UIFrameTests : GameTestBase
    {
        static void LoadManifest()
        {
            // The two frames give the asset manager time to finish its setup before any panel is
            // requested.
            SingletonMonoBehaviour<AssetsManagerFor5>.Instance.InitAssetsManagerFor5();
            EngineLoop.Frames(2);
        }

        [Fact]
        public void HintPanelAnswerReachesItsCallBack()
        {
            LoadManifest();
            bool? answer = null;
            // 1005013 is passed as the hint's id. The callback gets false on Cancel and true on
            // OK.
            HintPanel.OpenHintPanel(1005013, isOk => answer = isOk);
            EngineLoop.Frame();
            HintPanel panel = UIManager.Instance.GetPanelDecorator<HintPanel>();
            Assert.True(panel.gameObject.activeInHierarchy);

            panel.Cancel();
            // Half a second lets the close finish. The panel is then no longer listed, yet opening
            // it again returns the same object.
            EngineLoop.Seconds(0.5f);
            Assert.Equal(false, answer);
            Assert.Null(UIManager.Instance.GetPanelDecorator<HintPanel>());

            // Opened again, the same panel answers the new callback.
            HintPanel.OpenHintPanel(1005013, isOk => answer = isOk);
            Assert.Same(panel, UIManager.Instance.GetPanelDecorator<HintPanel>());
            panel.OK();
            EngineLoop.Seconds(0.5f);
            Assert.Equal(true, answer);
        }

        [Fact]
        public void BubblingHintShowsItsText()
        {
            LoadManifest();
            BubblingHintPanel.ShowBubbilingHint("Level {0} is locked", "3");
            // The panel shows a queued hint once 0.2 s have passed.
            EngineLoop.Seconds(0.3f);
            BubblingHintPanel panel = UIManager.Instance.GetPanelDecorator<BubblingHintPanel>();
            Assert.Equal("Level 3 is locked", panel.bullWidgets[0].massgeLabel.text);
            Assert.True(panel.bullWidgets[0].gameObject.activeInHierarchy);
        }

        [Fact]
        public void BackKeyClosesTheTopFrameOnly()
        {
            // Two chapter frames are opened in order. Escape must close only the upper one, which
            // shows as its mask turning off.
            AndroidReturnKeyCtrl.Instance.Init();
            ChooseChapter lower = NewChapterFrame();
            ChooseChapter upper = NewChapterFrame();
            lower.OpenFrame();
            upper.OpenFrame();
            // Frames with no open tweens leave input open.
            Assert.False(UICamera.ignoreAllEvents);

            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.Frame();
            Assert.False(upper.mask.activeSelf);
            Assert.True(lower.mask.activeSelf);

            // Paused (a network wait), the key does nothing.
            AndroidReturnKeyCtrl.Instance.isPause = true;
            // One frame after setting isPause, the key is pressed, and the lower frame must stay
            // open. isPause is set back at the end.
            EngineLoop.Frame();
            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.Frame();
            Assert.True(lower.mask.activeSelf);
            AndroidReturnKeyCtrl.Instance.isPause = false;
        }

        static ChooseChapter NewChapterFrame()
        {
            ChooseChapter chapter = new GameObject("ChooseChapter").AddComponent<ChooseChapter>();
            // The frame tweens its own transform and gets a bare mask object, whose active state
            // the test reads.
            chapter.twObj = chapter.transform;
            chapter.mask = new GameObject("mask");
            return chapter;
        }

        [Fact]
        public void SceneSwitchLeavesOnlyWhatIsKept()
        {
            LoadManifest();
            GameObject sceneObject = new GameObject("SceneObject");
            HintPanel.OpenHintPanel(1005013, null);
            EngineLoop.Frame();
            Assert.NotNull(UIManager.Instance.GetPanelDecorator<HintPanel>());

            // After two frames the Level scene is active and the object made in the old scene is
            // gone (checked with Unity's null compare). The hint panel is closed, while the
            // loading panel remains.
            ChangeSceneController.Instance.SwitchScene(BaseScene.SceneId.Level);
            EngineLoop.Frames(2);
            Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(sceneObject == null);
            Assert.Null(UIManager.Instance.GetPanelDecorator<HintPanel>());
            Assert.True(UIManager.Instance.loadingLevelPanel != null);
        }
    }
}
