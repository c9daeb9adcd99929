using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, through example/'s own entry, against the server stand-in.</summary>
    public class ExampleTests : ServerTestBase
    {
        [Fact]
        public void StartShowsTheMainMenuAndTapLogsIn()
        {
            StringWriter output = new StringWriter();
            Program.Run(new StringReader(
                "wait 3\n" +
                "tree UIManager/UI/PN_Main\n" +
                "send UIManager/UI/PN_Main Tap2Continue\n" +
                "wait 3\n" +
                "quit\n"), output);
            string text = output.ToString();
            Assert.Contains("welcomeTip", text);
            Assert.True(GameMgr.Instance.isLogin);
            // A new player is sent to the first guide level.
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
        }
    }
}
