/*
 * Walks through the new-level panel. With UI input off, it highlights the empty-level widget and
 * then the other-level widget, each until a tap. It then highlights the whole panel, registers
 * LevelTypeAlter and turns input back on. A click on the panel's widget closes the last highlight.
 * LevelTypeAlter has an empty body.
 */
using System.Collections;
using UnityEngine;
using Utility;
public class GuideEditorLevel : GuideBasic {
    EditorLevelPanel editorLevel;
    NewLevelPanel newLevelPanel;
    protected override void StartLogic() {
        // UI input is off during the tap-through highlights; the end of Setp1 restores it.
        UIManager.Instance.CloseUICamareEvent();
        editorLevel = UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true);
        newLevelPanel = editorLevel.editorLevelPanel.newLevelPanel;
        StartCoroutine(Setp1());

    }
    protected override void StopLogic() {
        EventManager.Instance.RemoveEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
    }
    IEnumerator Setp1() {
        yield return 0;
        guideUIPanel.SetNGUIObjDepth(newLevelPanel.nullLevelWidget);
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }
        guideUIPanel.CloseLasetPanel();

        guideUIPanel.SetNGUIObjDepth(newLevelPanel.otheLevelWidget);
        // Waits a frame so the release that closed the first highlight is not read again by the
        // next loop.
        yield return 0;
        while (true) {
            if (Input.GetMouseButtonUp(0)) {
                break;
            }
            yield return 0;
        }
        yield return 0;
        guideUIPanel.CloseLasetPanel();

        guideUIPanel.SetNGUIObjDepth(newLevelPanel.allWidget);
        EventManager.Instance.AddEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
        UIManager.Instance.OpenUICamareEvent();

        // Replaces any existing clickWidget action on the panel.
        newLevelPanel.clickWidget = () => {
            guideUIPanel.CloseLasetPanel();
        };
    }

    private void LevelTypeAlter(params object[] data) {
    }
}
