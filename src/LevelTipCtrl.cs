/*
 * Shows level hint markers on demand. Awake captures two pooled effects. GetTipData must store the
 * level data before the first SwitchTipDesplay call, which builds tip cubes in a way that depends
 * on the level type. ShowFx then flies a looping effect from the hint object to each cube and
 * reveals the cube when the effect arrives. DisplayTipOff destroys the markers and resets the
 * display flag, so the next call rebuilds them from the stored tip data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG;
using DG.Tweening;
using Utility;


public class LevelTipCtrl : MonoBehaviour {
    private List<BlockTipData> tipDataList;
    private LevelData data;
    public GameObject tipParent;
    public List<GameObject> tipCubes = new List<GameObject>();
    public bool display = false;
    /// <summary>
    /// currTipCube holds the TipCube components of Sleep-level markers, both start and end.
    /// tipCubes holds only the objects that ShowFx animates and DisplayTipOff destroys one by one.
    /// </summary>
    public List<TipCube> currTipCube = new List<TipCube>();
    public TipCube cube;
    /// <summary>
    /// Pooled effect objects captured and deactivated in Awake. ShowFx passes them back to the pool
    /// manager to get instances.
    /// </summary>
    private GameObject FX_tips02;
    private GameObject FX_tips_loop;

    /// <summary>
    /// Must run before the first display, because DisplayTipOn reads both data and tipDataList.
    /// </summary>
    public void GetTipData(LevelData _data) {

        data = _data;
        tipDataList = _data.TipData;
    }

    public void Awake() {
        Singleton<ObjectPoolManager>.Instance.Acquire("FX_tips02", delegate(IPoolObject pool) {
            FX_tips02 = pool.myTran.gameObject;
            FX_tips02.SetActive(false);
        }, null);

        Singleton<ObjectPoolManager>.Instance.Acquire("FX_tips_loop", delegate(IPoolObject pool) {
            FX_tips_loop = pool.myTran.gameObject;
            FX_tips_loop.SetActive(false);
        }, null);
    }

    public void SwitchTipDesplay(GameObject hiontObj,Action callBack)
    {
        DisplayTipOn(hiontObj, callBack);
    }

    void DisplayTipOn(GameObject hiontObj,Action callBack) {
        // Ignores repeat calls while hints are showing; only DisplayTipOff clears this flag.
        if (display) {
            return;
        }
        display = true;

        //如果已经存在提示便直接显示主物体脚底的提示
        if (tipParent == null) {
            tipParent = new GameObject("LevelTipParent");
        } else {
            tipParent.SetActive(true);
            foreach (var obj in tipCubes)
            {
                obj.SetActive(true);
            }

            return;
        }
        //实例化起点箱子并做记录 同时实例化终点并记录

        if (data.LevelType == GlobalConfig.LevelType.Normal || data.LevelType == GlobalConfig.LevelType.Stick || data.LevelType == GlobalConfig.LevelType.Light || data.LevelType == GlobalConfig.LevelType.Gravity) {
            foreach (var point in tipDataList) {
                var tip = GameObject.Instantiate(cube.gameObject);
                tip.transform.SetParent(tipParent.transform);
                tip.transform.position = point.endPos;
                tipCubes.Add(tip);
            }
        }else if (data.LevelType == GlobalConfig.LevelType.Sleep) {

            // Sleep levels get a start marker at the object's position, numbered by the tip's list
            // index, plus a green end marker only when the two positions differ. The start marker
            // never enters tipCubes, so ShowFx neither hides nor animates it; it goes away when
            // tipParent is destroyed.
            foreach (var point in tipDataList) {
                var tipStart = GameObject.Instantiate(cube.gameObject);
                tipStart.transform.SetParent(tipParent.transform);
                tipStart.transform.position = point.objPos ;//开始提示图标
                var tipS = tipStart.GetComponent<TipCube>();
                tipS.SetSpriteIndex(tipDataList.IndexOf(point));
                tipS.isObjTip = true;

                tipS.helpBianKuang.enabled = false;
                currTipCube.Add(tipS);
                if (!CustomExtension.Equally(point.objPos, point.endPos)) {
                    var tipEnd = GameObject.Instantiate(cube.gameObject);
                    tipEnd.transform.SetParent(tipParent.transform);
                    tipEnd.transform.position = point.endPos; //结束提示图标
                    var tipE = tipEnd.GetComponent<TipCube>();
                    tipE.SetSpriteIndex(tipDataList.IndexOf(point));
                    tipE.SetColor(Color.green);
                    tipCubes.Add(tipEnd);
                    currTipCube.Add(tipE);
                }

            }
            
        }else if (data.LevelType == GlobalConfig.LevelType.Balance) {
            foreach (var point in tipDataList)
            {

                // Balance tips that carry direction signs get no marker here.
                if (point.dirSign != null && point.dirSign.Count >0) {
                    //由于翻转  手动结束提示
                    continue;
                }

                var tip = GameObject.Instantiate(cube.gameObject);
                tip.transform.position = point.endPos;
                if (point.endPos.x > (LevelLifeTime.Instance.levelCtrl.LevelData.Line/2-0.5f)) {
                    foreach (var wallCube in LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList) {
                        if (wallCube.baseData.unit == MapUnit.Wall &&
                            wallCube.baseData.position.x > LevelLifeTime.Instance.levelCtrl.LevelData.Line / 2)
                        {
                            tip.transform.SetParent(wallCube.transform);
                            tip.transform.position += Vector3.up * LevelLifeTime.Instance.levelCtrl.BalanceCtrl.offset;
                            tipCubes.Add(tip);
                            break;
                        }
                    }
                }
                else {
                    foreach (var wallCube in LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList)
                    {
                        if (wallCube.baseData.unit == MapUnit.Wall &&
                            wallCube.baseData.position.x < LevelLifeTime.Instance.levelCtrl.LevelData.Line / 2)
                        {
                            tip.transform.SetParent(wallCube.transform);
                            tip.transform.position += (Vector3.down * LevelLifeTime.Instance.levelCtrl.BalanceCtrl.offset);
                            tipCubes.Add(tip);
                            break;
                        }
                    }
                }
            }
        }

        ShowFx(hiontObj,callBack);
    }

    private void ShowFx(GameObject hiontObj,Action callBack) {
        // With nothing to reveal, the callback fires at once.
        if (tipCubes.Count <= 0) {
            callBack();
            return;
        }

        // left counts the cubes not yet revealed; every finish handler decrements this same
        // variable through its closure.
        int left = tipCubes.Count;
        for (int i = 0; i < tipCubes.Count; i++) {
            // Each cube stays hidden until its effect arrives. The target is converted to UI world
            // space because that is where the effect moves.
            tipCubes[i].SetActive(false);
            var realTarPos = SingletonMonoBehaviour<UIManager>.Instance.WorldToUIWorld(tipCubes[i].transform.position);
            // Keeps the cube itself, so each finish handler reveals its own cube, and none once
            // DisplayTipOff has destroyed it.
            GameObject tipCube = tipCubes[i];
            var loopFx = Singleton<ObjectPoolManager>.Instance.Acquire(FX_tips_loop, null);
            loopFx.myTran.position = hiontObj.transform.position;
            // The effect tweens over one second from the hint object to the cube's converted
            // position.
            var move = TweenPosition.Begin(loopFx.myTran.gameObject, 1, realTarPos ,false);
            move.AddOnFinished(()=> {
                if (tipCube == null) {
                    return;
                }
                var fx = Singleton<ObjectPoolManager>.Instance.Acquire(FX_tips02, null);
                fx.myTran.position = realTarPos;
                tipCube.SetActive(true);
                // The callback runs once, when the last tip cube is revealed.
                if (--left == 0) {
                    callBack();
                }
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Hint_Final.ToString());
            }).oneShot = true;
        }
    }

    public void DisplayTipOff()
    {
        if (tipParent != null)
        {
            // Destroying the parent removes every marker parented to it. The tipCubes loop below
            // also covers Balance markers, which hang under wall cubes instead.
            Destroy(tipParent);
            tipParent = null;
        }

        // Clearing the flag lets the next SwitchTipDesplay build fresh markers.
        display = false;
        currTipCube.Clear();
        //重置终点箱子状态
        foreach (var obj in tipCubes) {
            Destroy(obj);
        }
        tipCubes.Clear();
    }
}
