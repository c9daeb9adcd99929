/*
 * Checks small player-facing pieces of the level screen and the editor by clicking shipped prefabs
 * offline and reading labels, positions and flags afterwards. The constructor writes a save with
 * both tutorials done and level 1 played, then starts offline, so each test begins on the main
 * menu. The editor tests reach the new-level panel through NewLevelPanel and then read the brush
 * panel through the Brushes property. Clicks go through PanelClickTests.Click, so each one also
 * gets its blocked-input check and its second of tween time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pieces that a player presses or reads, offline with clicks on the shipped prefabs: the extra-cube button, the
    /// editor's trays, its skin cards, its recent levels and the load list's search.</summary>
    public class PlayerPiecesTests : ServerTestBase
    {
        const string Panel = "UIManager/UI/EditorLevelPanel/editorLevelPanel/";

        public PlayerPiecesTests()
        {
            // A named player past both tutorials, with level 1 played.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"Maker\",\"editorGuideEnd\":true,\"ulevelList\":[{\"id\":1,\"curTrophy\":4}]}");
            // Sends each loaded scene's name to Program.AddSceneObjects, so the scenes opened here
            // get their objects added.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
            // Each test gets its own instance, so every test starts offline from this save.
            StartOffline();
        }

        /// <summary>The main menu's workshop button, then the "create" card of My Space.</summary>
        static void NewLevelPanel()
        {
            // The create card appears once the workshop has loaded; it is waited for and given a
            // second to tween in before the click.
            const string create = "UIManager/UI/EditorLevelPanel/editorMainInter/myLevelListPanel/root/create";
            PanelClickTests.Click("UIManager/UI/PN_Main/mainUIControl/buttons/btnWorkshop");
            Until(() => GameObject.Find(create) != null);
            EngineLoop.Seconds(1f);
            PanelClickTests.Click(create);
        }

        static BrushPanel Brushes
        {
            // Looked up again on every read, so it reflects the brush panel that is currently
            // active.
            get { return GameObject.Find(Panel + "brushPanel").GetComponent<BrushPanel>(); }
        }

        [Fact]
        public void ExtraCubeIsAskedForByThePlusAndCostsTheStar()
        {
            PanelClickTests.Click("UIManager/UI/PN_Main/mainUIControl/buttons/btnStart");
            PanelClickTests.Click("UIManager/UI/PN_Main/stage/chapterOne");
            // Level 1 is picked by levelId, then the start panel is waited for, just as in the
            // story-level test.
            GameObject.Find("UIManager/UI/PN_Main/levelLst/grid").GetComponentsInChildren<LevelItem>().Single(item => item.levelId == 1).gameObject.SendMessage("OnClick");
            Until(() => UPDLevel.instance != null && UPDLevel.instance.pnStart.gameObject.activeInHierarchy);
            EngineLoop.Seconds(1f);
            PanelClickTests.Click("UIManager/UI/UPDLevel/pnStart/btnBegin");
            EngineLoop.Seconds(2f);
            // One cube is placed before the extra-cube button is pressed.
            LevelPlayTests.PlaceCube(new Vector2(4, 0));

            PanelClickTests.Click("UIManager/UI/UPDLevel/pnLevel/cubeAdd");
            // The tip shows language text 1005098, read from the table so the check does not
            // depend on the current language.
            Assert.Equal(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005098), UPDLevel.instance.pnTip.tip.text);
            PanelClickTests.Click("UIManager/UI/UPDLevel/pnTip/btnConfirm");
            // Confirming the tip sets the level's add-cubes flag.
            Assert.True(UPDLevel.instance.isAddCubes);
        }

        [Fact]
        public void BrushTraysSlideAtTheirButtons()
        {
            NewLevelPanel();
            PanelClickTests.Click(Panel + "newLevelPanel/allWidget/nullLevelWidget");
            Transform brush = Brushes.partRoot.transform.GetChild(0), fixedPart = Brushes.fixationRoot.transform.GetChild(0);
            // Positions taken before the clicks; the assertions compare against them, not against
            // fixed coordinates.
            Vector3 brushAt = brush.position, fixedAt = fixedPart.position;

            // The part-state button swaps the brush tray for the fixed parts' tray.
            PanelClickTests.Click(Panel + "brushPanel/btnPartState");
            // After the part-state button the brush tray has moved down and the fixed-part tray
            // up.
            Assert.True(brush.position.y < brushAt.y && fixedPart.position.y > fixedAt.y);
            PanelClickTests.Click(Panel + "skinButtonObj");
            // The skin button moves both trays to the left.
            Assert.True(brush.position.x < brushAt.x && fixedPart.position.x < fixedAt.x);
        }

        [Fact]
        public void SkinCardsShowThePriceOrThatTheSkinIsOwned()
        {
            NewLevelPanel();
            PanelClickTests.Click(Panel + "newLevelPanel/allWidget/nullLevelWidget");
            // Selects the first brush part, then opens the skin panel for it.
            Brushes.partRoot.transform.GetChild(0).gameObject.SendMessage("OnClick");
            PanelClickTests.Click(Panel + "brushPanel/skinButton");
            LevelSkinWidget[] cards = Brushes.skinPanel.skinGrid.GetComponentsInChildren<LevelSkinWidget>();
            // Single fails unless exactly one card has skin 201 and exactly one other card exists.
            LevelSkinWidget stone = cards.Single(c => c.m_levelSkinConfig.ID == 201), own = cards.Single(c => c != stone);

            // The skin already owned hides its price and shows language text 1005097.
            Assert.False(own.coinLabel.gameObject.activeInHierarchy);
            Assert.Equal(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005097), own.ownLabel.text);
            stone.gameObject.SendMessage("OnClick");
            // Clicking skin 201 adds it to the shopping count, which goes to 1.
            Assert.Equal("1", Brushes.shoppingCountLabel.text);
        }

        [Fact]
        public void NewLevelPanelOffersTheLastThreeLevelsPlayed()
        {
            // Four story levels cleared, as LevelCtrl.LevelComplete records each.
            for (int id = 1; id <= 4; id++)
            {
                // Levels 1 to 4 are added in order, so the most recent is 4.
                Singleton<PlayerMgr>.Instance.AddRecentlyLevel(id.ToString(), (int)GlobalConfig.searchType.Level, string.Empty, string.Empty);
            }

            NewLevelPanel();

            NewLevelWidget[] recent = GameObject.Find(Panel + "newLevelPanel").GetComponent<NewLevelPanel>().newLevelWidgets;
            for (int i = 0; i < 3; i++)
            {
                // Card i shows level i + 2, so the three cards show levels 2, 3 and 4 and level 1,
                // the oldest, is dropped.
                Excel2Json.LevelConfig level = Singleton<ConfigDataManager>.Instance.GetConfigData<Excel2Json.LevelConfig>(i + 2);
                Assert.Equal(Singleton<RTDataManager>.Instance.GetLanguageTxtById(level.levelDescription), recent[i].levelName.text);
            }
        }

        [Fact]
        public void LoadListIsSearchedByNameUntilTheSearchIsCancelled()
        {
            NewLevelPanel();
            PanelClickTests.Click(Panel + "newLevelPanel/tweenObjcet/btnLoad");
            LoadLevelPanel load = GameObject.Find(Panel + "loadLevelPanel").GetComponent<LoadLevelPanel>();
            // The first load card, kept so its visibility can be checked after the search.
            GameObject card = load.root.GetComponentInChildren<LoadLevelWidget>().gameObject;

            // As the host's input command types and submits.
            load.cullInput.value = "Tower";
            load.cullInput.Submit();
            // Typing Tower and submitting hides this card.
            Assert.False(card.activeSelf);
            PanelClickTests.Click(Panel + "loadLevelPanel/cullButtonObj");
            // The cancel-search button shows the card again.
            Assert.True(card.activeSelf);
        }
    }
}
