using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, through example/'s own entry, against the server stand-in.</summary>
    public class ExampleTests : ServerTestBase
    {
        [Fact]
        public void ReadmeRunGoesFromTheMainMenuThroughTheGuideLevelAndPlaysTheFirstLevel()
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
                "tree UIManager/UI/PN_Main/levelLst\n" +
                "click UIManager/UI/PN_Main/levelLst/grid/item(Clone)\n" +
                "wait 1\n" +
                "click UIManager/UI/UPDLevel/pnStart/btnBegin\n" +
                "wait 3\n" +
                "where Player\n" +
                "pointer UIManager/UI/UPDLevel/pnLevel/DragCubes/BlockBtn\n" +
                "press\n" +
                "pointer 4 0\n" +
                "release\n" +
                "wait 1\n" +
                "pointer 8 0\n" +
                "press\n" +
                "release\n" +
                "wait 6\n" +
                "tree UIManager/UI/UPDLevel/pnComplete\n" +
                "quit\n"), output);
            string text = output.ToString();
            Assert.Contains("welcomeTip", text);
            Assert.True(GameMgr.Instance.isLogin);
            // A new player was sent to the first guide level, whose HUD showed; left, it opened its chapter.
            Assert.Contains("UPDLevel", text);
            Assert.Contains("item(Clone)", text);
            Assert.DoesNotContain("error:", text);
            Assert.DoesNotContain("input is blocked", text);
            // The dragged cube filled the gap; the tap took the player over it into the gate.
            Assert.Equal(1, LevelLifeTime.Instance.levelCtrl.UsedCubeNum);
            Assert.Equal(GlobalConfig.TrophyType.Prefect, Utility.Singleton<RTDataManager>.Instance.UD_Level[1].curTrophy);
            Assert.True(UPDLevel.instance.pnComplete.gameObject.activeSelf);
        }
    }
}
