using Utility;

/// <summary>
/// A scene of the game. Its id is the scene's name; firstPanel is the panel it shows first, kept
/// when switching into the scene and opened once it has loaded.
/// </summary>
public class BaseScene
{
    public enum SceneId
    {
        /// <summary> 主界面 </summary>
        Main,
        /// <summary> 故事和引导关卡 </summary>
        Level,
        /// <summary> 创意工坊 </summary>
        rlevel,
    }

    static readonly BaseScene[] scenes =
    {
        new BaseScene(SceneId.Main, "PN_Main"),
        new BaseScene(SceneId.Level, null),
        new BaseScene(SceneId.rlevel, "EditorLevelPanel"),
    };

    public readonly SceneId sceneId;
    public readonly string firstPanel;

    BaseScene(SceneId sceneId, string firstPanel)
    {
        this.sceneId = sceneId;
        this.firstPanel = firstPanel;
    }

    public static BaseScene GetScene(SceneId sceneId)
    {
        return scenes[(int)sceneId];
    }

    /// <summary>
    /// Shows the first panel of the loaded scene (as UDPMain.PanelSwitch opens it). The editor
    /// scene's panel comes with the scene's own objects, and the level scene's HUD (UPDLevel)
    /// with the level.
    /// </summary>
    public void Enter()
    {
        if (sceneId == SceneId.Main)
        {
            SingletonMonoBehaviour<UIManager>.Instance.OpenPanelFromBundle(firstPanel, PanelOpenType.StandAlone, false, main =>
            {
                // Back from the tutorial or from the last level of a stage, the stage frame opens;
                // back from another level, its chapter.
                if (Singleton<LevelMgr>.Instance.isNewStage)
                {
                    Singleton<LevelMgr>.Instance.isNewStage = false;
                    ((UDPMain)main).BackStageFrame();
                }
                else if (Singleton<LevelMgr>.Instance.FromLevel)
                {
                    ((UDPMain)main).FromLevelShowChooseFrame();
                }
                Singleton<LevelMgr>.Instance.FromLevel = false;
            });
            // Back from a level the menu's own music plays again (and is the one that switching
            // music on resumes).
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudionClipName.MainTitle.ToString(), GamePart.MainScene);
        }
    }
}
