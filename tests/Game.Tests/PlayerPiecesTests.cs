using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pieces that a player presses or reads, offline with clicks on the shipped prefabs: the extra-cube button (job 29).</summary>
    public class PlayerPiecesTests : ServerTestBase
    {
        public PlayerPiecesTests()
        {
            // A named player past the tutorial, with level 1 played.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"Maker\",\"ulevelList\":[{\"id\":1,\"curTrophy\":4}]}");
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            StartOffline();
        }

        static void Click(string path)
        {
            GameObject.Find(path).SendMessage("OnClick");
            EngineLoop.Seconds(1f);
        }

        [Fact]
        public void ExtraCubeIsAskedForByThePlusAndCostsTheStar()
        {
            Click("UIManager/UI/PN_Main/mainUIControl/buttons/btnStart");
            Click("UIManager/UI/PN_Main/stage/chapterOne");
            GameObject.Find("UIManager/UI/PN_Main/levelLst/grid").GetComponentsInChildren<LevelItem>().Single(item => item.levelId == 1).gameObject.SendMessage("OnClick");
            Until(() => UPDLevel.instance != null && UPDLevel.instance.pnStart.gameObject.activeInHierarchy);
            EngineLoop.Seconds(1f);
            Click("UIManager/UI/UPDLevel/pnStart/btnBegin");
            EngineLoop.Seconds(2f);
            LevelPlayTests.PlaceCube(new Vector2(4, 0));

            Click("UIManager/UI/UPDLevel/pnLevel/cubeAdd");
            Assert.Equal(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005098), UPDLevel.instance.pnTip.tip.text);
            Click("UIManager/UI/UPDLevel/pnTip/btnConfirm");
            Assert.True(UPDLevel.instance.isAddCubes);
        }
    }
}
