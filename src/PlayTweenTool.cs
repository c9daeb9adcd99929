using UnityEngine;

public class PlayTweenTool : MonoBehaviour {

    UIPlayTween[] playerTweens;

    /// <summary>
    /// Runs each time the object is enabled, so the tweens replay forward on every show.
    /// </summary>
    public void OnEnable() {
        // Children are collected once, including inactive ones, and cached for later enables.
        if(playerTweens == null) {
            playerTweens = transform.GetComponentsInChildren<UIPlayTween>(true);
        }
        if(playerTweens==null){
            return;
        }
        for(int i=0;i<playerTweens.Length;i++){
            playerTweens[i].Play(true);
        }
    }
}
