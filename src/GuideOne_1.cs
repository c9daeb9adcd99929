/*
 * Runs first-level tips. On GameStart it shows the first jump hint with objList1 fading in, and
 * places seed markers at x 9 and, through a clone, at x 15. Each coin eaten hides the marker
 * matching the coin's x. The second coin shows the gate marker. Update advances a step counter as
 * the player passes x 8, which shows jump2 and objList2, and x 14.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class GuideOne_1 : MonoBehaviour {
    public List<GameObject> objList1 = new List<GameObject>();
    public List<GameObject> objList2 = new List<GameObject>();
    public GameObject getSeed;
    public GameObject jump1;
    public GameObject jump2;
    public GameObject inGate;
    /// <summary>
    /// Runtime clone of getSeed, owned here and destroyed in OnDestroy.
    /// </summary>
    GameObject getSeed2;
    /// <summary>
    /// Counts every CoinEaten event, so any two coins reveal the gate.
    /// </summary>
    int count;
    int step;
    void Start() {
        EventManager.Instance.AddEventListener(EventID.CoinEaten, CheckCoin);
        EventManager.Instance.AddEventListener(EventID.GameStart, OnStart);
    }

    private void OnStart(object[] obj) {
        EventManager.Instance.RemoveEventListener(EventID.GameStart, OnStart);
        PlayFirstTip();
        PlaySecondTip();
    }

    private void CheckCoin(object[] obj) {
        count++;
        GameObject seed = (GameObject)obj[0];
        // A coin exactly at x 9 hides the original marker, and any other x hides the clone.
        if (seed.transform.position.x == 9) {
            Helper.SetActive(getSeed, false, 0.3f);
        }
        else {
            Helper.SetActive(getSeed2, false, 0.3f);
        }
        if (count == 2) {
            inGate.transform.position = new Vector3(18.5f, 6, 0f);
            Helper.SetActive(inGate, true, 0.3f);
        }
    }

    void Update() {
        if (step == 0) {
            if (LevelLifeTime.Instance.levelCtrl.Player.transform.position.x >= 8) {
                step++;
                jump2.transform.position = new Vector3(11, 3, 0);
                jump2.SetActive(true);
                StartCoroutine(ActiveAllObj(objList2));
            }
        }
        if (step == 1) {
            if (LevelLifeTime.Instance.levelCtrl.Player.transform.position.x >= 14) {
                // Step 2 has no handler, so Update then does nothing more.
                step++;
            }
        }
    }

    void PlayFirstTip() {
        jump1.SetActive(true);
        jump1.transform.position = new Vector3(7, 3, 0f);
        StartCoroutine(ActiveAllObj(objList1));
    }
    void PlaySecondTip() {
        getSeed2 = Instantiate<GameObject>(getSeed, new Vector3(15, 5.5f, 0), Quaternion.identity);
        Helper.SetActive(getSeed2, true, 0.3f);
        getSeed.transform.position = new Vector3(9, 5.5f, 0f);
        Helper.SetActive(getSeed, true, 0.3f);
    }

    /// <summary>
    /// Fades items in one at a time, 0.15 seconds apart. For example, four items take 0.6 seconds.
    /// </summary>
    IEnumerator ActiveAllObj(List<GameObject> list) {
        foreach (GameObject item in list) {
            Helper.SetActive(item, true, 0.15f);
            yield return new WaitForSeconds(0.15f);
        }
    }
    private void OnDestroy() {
        Destroy(getSeed2);
        EventManager.Instance.RemoveEventListener(EventID.GameStart, OnStart);
        EventManager.Instance.RemoveEventListener(EventID.CoinEaten, CheckCoin);
    }
}
