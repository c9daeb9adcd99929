/*
 * Plays the game the way a player does, by finding shipped prefab objects under their scene paths
 * and sending them OnClick, then checking the state each click leaves. Every test reaches the main
 * menu with Start, either online through the tap area or offline through the offline message, then
 * steps through panels with Click. Click refuses a click while input is blocked and gives each
 * panel a second to tween in or out. Between steps the tests use Until with Shown, because many
 * panels appear only after loads or tweens. The save file written in the constructor, or rewritten
 * by a test, sets the player's starting progress.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the player does with clicks, as the start's click command sends them, through the shipped prefabs.</summary>
    public class PanelClickTests : ServerTestBase
    {
        /// <summary>
        /// Scene path prefixes for the main menu, the level screen and the editor panel; Click
        /// paths are built by appending to them.
        /// </summary>
        const string Main = "UIManager/UI/PN_Main/";
        const string Level = "UIManager/UI/UPDLevel/";
        const string Editor = "UIManager/UI/EditorLevelPanel/";

        public PanelClickTests()
        {
            // A named player past the tutorial.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"Maker\"}");
            // Runs on every scene load and passes the scene's name to Program.AddSceneObjects.
            SceneManager.sceneLoaded += (scene, mode) => Program.AddSceneObjects(scene.name);
        }

        /// <summary>The main menu after the tap to continue (the login) or the offline start.</summary>
        static void Start(bool online)
        {
            UDPMain main = StartGame();
            // A second on the welcome screen before the tap, so the tap is not made while the
            // screen is still settling.
            EngineLoop.Seconds(1f);
            if (online)
            {
                // bgBtnCol is the welcome screen's tap area, so this click starts the online
                // login.
                Click(Main + "bgBtnCol");
            }
            else
            {
                main.gameObject.SendMessage("OffLineGame");
            }
            Until(() => GameMgr.Instance.isLogin);
            // A further second lets the menu's own tweens end before the first Click, which checks
            // that input is not blocked.
            EngineLoop.Seconds(1f);
        }

        /// <summary>A click as the player gives it: refused while input is blocked; then a frame and the tweens' time.</summary>
        internal static void Click(string path)
        {
            // A click while the UI camera ignores all events is one the player could not make, so
            // the test fails here instead of sending it.
            Assert.False(UICamera.ignoreAllEvents, "input is blocked at " + path);
            // GameObject.Find only returns active objects, so a hidden or not-yet-opened panel
            // fails the assertion below.
            GameObject go = GameObject.Find(path);
            Assert.True(go != null, "no active object " + path);
            // Sends OnClick, the message the UI buttons handle, to the object.
            go.SendMessage("OnClick");
            // One second covers the frame after the click and the tweens it starts, so the next
            // step sees the settled result.
            EngineLoop.Seconds(1f);
        }

        /// <summary>The workshop from the main menu, then its Find Space.</summary>
        static void OpenFindSpace()
        {
            Click(Main + "mainUIControl/buttons/btnWorkshop");
            // The Find Space button is waited for and then given a second, since it tweens in with
            // the workshop.
            Until(() => Shown(Editor + "editorMainInter/tweenObject/btnFindSpace"));
            EngineLoop.Seconds(1f);
            Click(Editor + "editorMainInter/tweenObject/btnFindSpace");
        }

        static bool Shown(string path)
        {
            // Uses GameObject.Find, so an object that exists but is inactive counts as not shown.
            return GameObject.Find(path) != null;
        }

        [Fact]
        public void StoryLevelIsOpenedPlayedPausedAndLeft()
        {
            Start(false);
            Click(Main + "mainUIControl/buttons/btnStart");
            Click(Main + "stage/chapterOne");
            Click(Main + "levelLst/grid/item(Clone)");
            // The level screen loads over several frames; the wait ends once its start panel is
            // active, and the second after lets it tween in.
            Until(() => UPDLevel.instance != null && UPDLevel.instance.pnStart.gameObject.activeInHierarchy);
            EngineLoop.Seconds(1f);

            Click(Level + "pnStart/btnBegin");
            // The begin button hides the start panel straight away.
            Assert.False(UPDLevel.instance.pnStart.gameObject.activeSelf);
            Click(Level + "pnLevel/showLineBtn");
            // The show-line button turns on the level's assist line.
            Assert.True(LevelLifeTime.Instance.AssistLine.activeSelf);

            Click(Level + "pnLevel/pauseAnchors/btnPause");
            Click(Level + "pnPause/btnContinue");
            // Continue closes the pause panel; the second pause below uses the exit button
            // instead.
            Assert.False(UPDLevel.instance.pnPause.gameObject.activeSelf);
            Click(Level + "pnLevel/pauseAnchors/btnPause");
            Click(Level + "pnPause/exitButton");
            // Leaving the level returns to the main menu, and its start button must be clickable
            // again.
            Until(() => Shown(Main + "mainUIControl/buttons/btnStart"));
            Click(Main + "mainUIControl/buttons/btnStart");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RatingPromptThanksForTheStoreVisitOrTheFeedback(bool toStore)
        {
            // Level 1 passed: the main menu counts it, and the prompt comes before the next level.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14,\"userName\":\"Maker\",\"ulevelList\":[{\"id\":1,\"curTrophy\":4},{\"id\":2,\"curTrophy\":2}]}");
            Start(false);
            Click(Main + "mainUIControl/buttons/btnStart");
            Click(Main + "stage/chapterOne");
            // Level 2 is picked by its levelId and not by position in the grid, and it is clicked
            // through the same OnClick message.
            GameObject.Find(Main + "levelLst/grid").GetComponentsInChildren<LevelItem>().Single(item => item.levelId == 2).gameObject.SendMessage("OnClick");
            // The rating prompt comes up before level 2 starts; the wait ends when its five-star
            // part appears.
            Until(() => Shown(Level + "pNSuggest/fiveStar"));
            EngineLoop.Seconds(1f);
            // The feedback text field stays hidden until the feedback branch is chosen.
            Assert.False(UPDLevel.instance.pNSuggest.labShit.gameObject.activeInHierarchy);

            if (toStore)
            {
                // The thanks come when the app is back from the store page.
                Click(Level + "pNSuggest/fiveStar/btn5Star");
                // No thanks appear straight after the store button, only after the pause and
                // resume that follow.
                Assert.False(Shown(Level + "pNSuggest/thanks"));
                // A pause followed by a resume, as when the app goes to the store page and comes
                // back.
                EngineLoop.ApplicationPause(true);
                EngineLoop.ApplicationPause(false);
            }
            else
            {
                Click(Level + "pNSuggest/fiveStar/btnShit");
                // The feedback is typed into the input field's value before the send button is
                // pressed.
                GameObject.Find(Level + "pNSuggest/shit/labShit").GetComponent<UIInput>().value = "Too hard";
                Click(Level + "pNSuggest/shit/btnSend");
                // After the feedback is sent the prompt's close button is gone, leaving only the
                // thanks.
                Assert.False(Shown(Level + "pNSuggest/closeBtn"));
            }
            // Both branches must end on the thanks panel.
            Assert.True(Shown(Level + "pNSuggest/thanks"));
            Click(Level + "pNSuggest/thanks/btnDone");
            Assert.False(Shown(Level + "pNSuggest"));
            // Once thanked, the rating prompt is no longer due.
            Assert.False(Singleton<RatingEliciting>.Instance.IsShow());
        }

        [Fact]
        public void ShopTabsAndSettingsAnswerTheirButtons()
        {
            // A player who has not set a name yet.
            File.WriteAllText(Path.Combine(dataDir, "GameData.sav"), "{\"guideIndex\":2,\"playerSkinID\":14}");
            Start(false);
            // The gold counter on the main menu opens the store panel.
            Click(Main + "mainUIControl/mainUI/gold");
            Click("UIManager/UI/StorePanel/togglePlayerSkin");
            // The player skin tab fills the grid with cloned skin items.
            Assert.NotNull(GameObject.Find("UIManager/UI/StorePanel/grids/playerSkinObj(Clone)"));
            Click("UIManager/UI/StorePanel/toggleLevelSkin");
            // The level skin tab shows its skin-type filter.
            Assert.True(Shown("UIManager/UI/StorePanel/skinTypeObjcet"));
            // The skin type filter keeps the level skin tab lit.
            Click("UIManager/UI/StorePanel/skinTypeObjcet/skinAll");
            Assert.True(GameObject.Find("UIManager/UI/StorePanel/toggleLevelSkin").GetComponent<UIToggle>().value);
            Click("UIManager/UI/StorePanel/btnClose");
            // Close removes the store panel from the active scene.
            Assert.False(Shown("UIManager/UI/StorePanel"));

            Click(Main + "mainUIControl/buttons/btnSetting");
            // With no name in the save file, the name button's collider is on, so the button can
            // be pressed.
            Assert.True(GameObject.Find(Main + "settingFrame/btnName").GetComponent<BoxCollider>().enabled);
            Click(Main + "settingFrame/btnBgm");
            // The music button turns music off in the local settings.
            Assert.False(GameSaveManager.Instance.localSettingData.MusicOpen);
            Click(Main + "settingFrame/btnLanguage");
            Click(Main + "settingFrame/languageSetUI/btnEnglish");
            Assert.Equal(LanguageSetting.English, GameSaveManager.Instance.localSettingData.languageSet);
            // Picking English sets the language and closes the language list.
            Assert.False(Shown(Main + "settingFrame/languageSetUI"));
            Click(Main + "settingFrame/btnImport");
            // The import button opens the load-progress dialog, which is closed below before the
            // settings frame.
            Assert.True(Shown(Main + "settingFrame/progressUIHandler/loadProgress"));
            Click(Main + "settingFrame/progressUIHandler/loadProgress/btnClose");
            Click(Main + "settingFrame/btnClose");
        }

        [Fact]
        public void WorkshopGuideCreatesALevelWhoseTypeIsChangedThenLeft()
        {
            Start(false);
            Click(Main + "mainUIControl/buttons/btnWorkshop");
            // The create card is waited for, then given a second to finish tweening in.
            Until(() => Shown(Editor + "editorMainInter/myLevelListPanel/root/create"));
            EngineLoop.Seconds(1f);
            // A level played lately: its card is among those that the guide raises and puts back.
            Singleton<PlayerMgr>.Instance.AddRecentlyLevel("1", (int)GlobalConfig.searchType.Level, "", "");

            Click(Editor + "editorMainInter/myLevelListPanel/root/create");
            // Starts the editor guide from its hint panel.
            Click("UIManager/UI/EditorLevelGuidePanel/hintObj/btnStart");
            EngineLoop.Seconds(1f);
            // Two mouse presses, three frames apart, each move the guide on by one step.
            for (int i = 0; i < 2; i++)
            {
                EngineLoop.PressKey(KeyCode.Mouse0);
                EngineLoop.Frames(3);
            }
            // The guide's empty-level card creates a new level; the wait ends once the level's
            // player part has been built.
            Click("UIManager/UI/GuideUIPanel/backPanel/allWidget/nullLevelWidget");
            Until(() => CustomEditorLevelManager.instance.playerPatr != null);
            EngineLoop.Seconds(1f);
            Click("UIManager/UI/EditorLevelGuidePanel/downButton");
            Assert.True(Shown("UIManager/UI/EditorLevelGuidePanel/tweenchaozuoObj/y1"));
            Click("UIManager/UI/EditorLevelGuidePanel/tweenchaozuoObj/btnFinish");
            // Finishing the guide records it as done in the game data.
            Assert.True(GameSaveManager.Instance.gameData.editorGuideEnd);

            Click(Editor + "editorLevelPanel/levelTypePanel/currLevelIcon");
            Click(Editor + "editorLevelPanel/levelTypePanel/typeGrid/typeSleep");
            // Changing the level type asks for confirmation in the hint panel.
            Click("UIManager/UI/HintPanel/tweenObj/btnOk");
            Assert.Equal(GlobalConfig.LevelType.Sleep, CustomEditorLevelManager.instance.LevelType);

            Click(Editor + "editorLevelPanel/menuPanel/menu1/btnExit");
            // The editor's exit asks first; Cancel is pressed here, and the lobby's own exit then
            // leads back to the main menu.
            Click("UIManager/UI/HintPanel/tweenObj/btnCancel");
            Click(Editor + "editorMainInter/tweenObject/btnExit");
            Until(() => Shown(Main + "mainUIControl"));
        }

        [Fact]
        public void FindSpaceIsFilteredByTypeSortAndTag()
        {
            // Online, because Find Space lists levels held on the server.
            Start(true);
            OpenFindSpace();
            Until(() => Shown(Editor + "editorMainInter/findSpaceLevel"));
            EngineLoop.Seconds(1f);
            FindSpaceLevelPanel find = GameObject.Find(Editor + "editorMainInter/findSpaceLevel").GetComponent<FindSpaceLevelPanel>();

            Click(Editor + "editorMainInter/findSpaceLevel/typeButtons/typeSleep");
            // Each filter click sets the matching field on the panel; sleep levels are chosen
            // first.
            Assert.Equal(GlobalConfig.LevelType.Sleep, find.levelType);
            Click(Editor + "editorMainInter/findSpaceLevel/levelConditionPanel/btnCondition");
            Click(Editor + "editorMainInter/findSpaceLevel/levelConditionPanel/conditionObj/btnNewest");
            // The condition menu sets the sort to newest.
            Assert.Equal(FindSpaceLevelPanel.LevelCusData.Newest, find.levelCusData);
            Click(Editor + "editorMainInter/findSpaceLevel/tagPanel/btnTag");
            Click(Editor + "editorMainInter/findSpaceLevel/tagPanel/tagPanelObj/tagBrain");
            // The tag menu sets the filter to the brain tag.
            Assert.Equal(CusLevelSaveInfo.LevelTag.Brain, find.levelTag);
        }

        [Fact]
        public void FindSpaceListIsPagedByItsMoreButton()
        {
            Start(true);
            // Another player's published levels, one more than a page holds.
            for (int i = 0; i <= RTDataManager.Instance.constant.findLevelMaxCount; i++)
            {
                Publish("other", "Level" + i, null, CusLevelSaveInfo.LevelTag.All);
            }

            OpenFindSpace();
            // Waits for the card named 001, so the list has filled before the cards are counted.
            Until(() => Shown(Editor + "editorMainInter/otherLevelListPanel/root/001"));
            EngineLoop.Seconds(1f);
            Transform root = GameObject.Find(Editor + "editorMainInter/otherLevelListPanel/root").transform;
            // The first page holds exactly findLevelMaxCount cards, one fewer than were published.
            Assert.Equal(RTDataManager.Instance.constant.findLevelMaxCount, root.GetComponentsInChildren<CusOtherLevelWidget>().Length);

            Click(Editor + "editorMainInter/otherLevelListPanel/moreButtonLabel");
            // The more button loads the next page, bringing the count to all published levels, 11
            // when the page size is 10.
            Until(() => root.GetComponentsInChildren<CusOtherLevelWidget>().Length == RTDataManager.Instance.constant.findLevelMaxCount + 1);
        }
    
        [Fact]
        public void MySpaceCardOpensItsDetailWhereTheLevelIsRenamedAndDeleted()
        {
            Start(true);
            // Marks the editor guide as done, so the create card opens the new-level panel rather
            // than the guide.
            GameSaveManager.Instance.gameData.editorGuideEnd = true;
            Click(Main + "mainUIControl/buttons/btnWorkshop");
            Until(() => Shown(Editor + "editorMainInter/myLevelListPanel/root/create"));
            EngineLoop.Seconds(1f);
            // The new-level panel's close leads back to the lobby, leaving the panel shut behind it (not over a level opened
            // later), and the create card opens it again.
            Click(Editor + "editorMainInter/myLevelListPanel/root/create");
            Click(Editor + "editorLevelPanel/newLevelPanel/tweenObjcet/btnClose");
            Assert.False(CustomEditorLevelManager.instance.editorLevelUI.editorLevelPanel.newLevelPanel.gameObject.activeSelf);
            Click(Editor + "editorMainInter/myLevelListPanel/root/create");
            Click(Editor + "editorLevelPanel/newLevelPanel/allWidget/nullLevelWidget");
            CustomEditorLevelManager manager = CustomEditorLevelManager.instance;
            // The level is ready once the editor is updating and the door part exists.
            Until(() => manager.isUpdate && manager.doorPatr != null);
            EngineLoop.Seconds(1f);
            // The cube brush, and a floor under the player tapped on the grid.
            Click(Editor + "editorLevelPanel/brushPanel/brushTween/brushPart/partRoot/1");
            // Four taps, from x - 1 to x + 2, one row below the player, give it a floor.
            for (int x = -1; x <= 2; x++)
            {
                // Converts the world cell to a screen position with the editor's camera, since the
                // pointer is set in screen pixels.
                Vector3 screen = manager.wordCame.WorldToScreenPoint(new Vector3(manager.playerPatr.pos.x + x, manager.playerPatr.pos.y - 1, 0f));
                EngineLoop.SetPointer(new Vector2(screen.x, screen.y));
                EngineLoop.PressKey(KeyCode.Mouse0);
                EngineLoop.Frames(2);
            }
            Click(Editor + "editorLevelPanel/menuPanel/menu1/btnSave");
            // Waits until the level reports it is saved; the exit after that leads to My Space.
            Until(() => manager.cusLevelInfo.isSave);
            EngineLoop.Seconds(1f);
            Click(Editor + "editorLevelPanel/menuPanel/menu1/btnExit");

            // Shows the not-passed levels, where a newly made level is listed.
            Click(Editor + "editorMainInter/mySpace/btnNoPass");
            // Single fails unless exactly one card other than the create card is shown, which is
            // the level just made.
            CusMyLevelWidget card = GameObject.Find(Editor + "editorMainInter/myLevelListPanel/root").GetComponentsInChildren<CusMyLevelWidget>().Single(w => !w.isCreate);
            // The card's state label must have some text, whatever it says.
            Assert.NotEqual("", card.levelStateWidget.label.text);
            Click(Editor + "editorMainInter/myLevelListPanel/root/" + card.name);
            const string detail = Editor + "editorMainInter/myLevelListPanel/detaPanel/";
            // The new name is typed into the detail panel's input field, then applied with its
            // rename button.
            GameObject.Find(detail + "uiInput").GetComponent<UIInput>().value = "Castle";
            Click(detail + "alterNameButton");
            Assert.Equal("Castle", CusLevelMgr.Instance.allMySpaceLevelSaveInfo.levelInfos[0].levelName);
            // The local My Space file, which an offline start lists, keeps each change.
            string mySpace = Path.Combine(dataDir, Singleton<PlayerMgr>.Instance.playerGUID + "CusLocalLevelInf.cl");
            // The file name is the player's GUID followed by CusLocalLevelInf.cl, so every player
            // keeps a separate My Space file.
            Assert.Contains("Castle", File.ReadAllText(mySpace));
            Click(detail + "tweenObjcet/btnDelete");
            Click("UIManager/UI/HintPanel/tweenObj/btnOk");
            // Deleting needs the hint panel's OK; afterwards the list is empty and the file no
            // longer holds the name.
            Assert.Empty(CusLevelMgr.Instance.allMySpaceLevelSaveInfo.levelInfos);
            Assert.DoesNotContain("Castle", File.ReadAllText(mySpace));
        }
    }
}
