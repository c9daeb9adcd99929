/*
 * Opens the name input with only tables and progress loaded and no server, submits a typed name,
 * and checks that the name reaches the callback and the player, that one sync action is queued and
 * that the panel is gone once its tween has played.
 */
using UnityEngine;
using Utility;
using Xunit;

namespace Game.Tests
{
    public class PlayerNameTests : GameTestBase
    {
        [Fact]
        public void NameTypedOfflineIsTakenAndThePanelClosesAfterItsTween()
        {
            LoadTablesAndProgress();
            string named = null;
            PlayerNameInputPanel.OpenPlayerNameInputPanel(name => named = name);
            // Gives the panel a frame to register with the UI manager before it is looked up.
            EngineLoop.Frame();
            PlayerNameInputPanel panel = UIManager.Instance.GetPanelDecorator<PlayerNameInputPanel>();
            EngineLoop.Seconds(1f);

            panel.nameInput.value = "Maker";
            panel.SubmitInput();
            Assert.Equal("Maker", named);
            Assert.Equal("Maker", Singleton<PlayerMgr>.Instance.playerName);
            // The single queued entry holds the change for a later login to send.
            Assert.Single(Singleton<SyncDataManager>.Instance.LoadSyncData().syncBehavior);
            EngineLoop.Seconds(1f);
            Assert.False(panel.gameObject.activeInHierarchy);
        }
    }
}
