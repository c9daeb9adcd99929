using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, through example/'s own entry, against the server stand-in.</summary>
    public class ExampleTests : ServerTestBase
    {
        [Fact]
        public void ReadmeRunGoesFromTheMainMenuIntoALevelAndBack()
        {
            StringWriter output = new StringWriter();
            Program.Run(new StringReader(
                "wait 3\n" +
                "tree UIManager/UI/PN_Main\n" +
                "click UIManager/UI/PN_Main/bgBtnCol\n" +
                "wait 3\n" +
                "tree UIManager/UI\n" +
                "click UIManager/UI/UPDLevel/pnLevel/pauseAnchors/btnPause\n" +
                "wait 1\n" +
                "click UIManager/UI/UPDLevel/pnPause/exitButton\n" +
                "wait 3\n" +
                "click UIManager/UI/PN_Main/mainUIControl/buttons/btnStart\n" +
                "tree UIManager/UI/PN_Main/stage\n" +
                "quit\n"), output);
            string text = output.ToString();
            Assert.Contains("welcomeTip", text);
            Assert.True(GameMgr.Instance.isLogin);
            // A new player was sent to the first guide level, whose HUD showed.
            Assert.Contains("UPDLevel", text);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Contains("chapterOne", text);
            Assert.DoesNotContain("error:", text);
            Assert.DoesNotContain("input is blocked", text);
        }
    }
}
