using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;

/// <summary>
/// Switches the scenes of the game. The panels of the scene left are destroyed, except the kept
/// ones and the one that the next scene shows first; the scene loads, then shows that panel.
/// </summary>
public class ChangeSceneController : SingletonMonoBehaviour<ChangeSceneController>
{
    /// <summary> 正在进入或最后进入的场景 </summary>
    public BaseScene.SceneId destScene;

    public void SwitchScene(BaseScene.SceneId sceneId)
    {
        destScene = sceneId;
        BaseScene scene = BaseScene.GetScene(sceneId);
        SingletonMonoBehaviour<UIManager>.Instance.ClearPanels(scene.firstPanel);
        StartCoroutine(LoadScene(scene));
    }

    IEnumerator LoadScene(BaseScene scene)
    {
        yield return SceneManager.LoadSceneAsync(scene.sceneId.ToString());
        scene.Enter();
    }
}
