/*
 * Replays every UIPlayTween under this object, inactive ones included, each time it is enabled;
 * the search runs once and is cached.
 */
using UnityEngine;

public class PlayTweenTool : MonoBehaviour {

    UIPlayTween[] playTweens;

    public void OnEnable() {
        if(playTweens == null) {
            playTweens = transform.GetComponentsInChildren<UIPlayTween>(true);
        }
        if(playTweens==null){
            return;
        }
        for(int i=0;i<playTweens.Length;i++){
            playTweens[i].Play(true);
        }
    }
}
