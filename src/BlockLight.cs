/*
 * Light block that toggles between awake and asleep each time the player enters it. Waking or
 * sleeping enables or disables its tweeners and light effect, swaps the visible and invisible
 * sprites, and passes the same state to items and visible cubes within Range. The affected cubes
 * go out in a LightCubeDiplay or LightCubeVisible event. The range effect is shown while dragging
 * and hidden after release and put-down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 发亮的星星
/// </summary>
public class BlockLight : BlockBase {

   
    /// <summary>
    /// 能被照亮的范围
    /// </summary>
    public float Range = 3.5f;
    /// <summary>
    /// Distance in world units, measured between transform positions and inclusive, e.g. a target
    /// 3.5 units away is still reached.
    /// </summary>
    public SpriteRenderer block;
    public SpriteRenderer Invisible; 
    public TweenPosition tp;
    public GameObject fxRange;
    public bool isWake = false;
    public GameObject fxLight;

    /// <summary>
    /// Cubes found in range on the latest scan; it is rebuilt on every scan and becomes the payload
    /// of the light events.
    /// </summary>
    List<CubeVisible> cubeList=new List<CubeVisible>();
    protected override void OnStart()
    {
        base.OnStart();
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Light.eff_light_tuowei.ToString(), null, followFx.transform);
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Light.eff_light_tuowei_place.ToString(), null, putDownEffect.transform);
        // The range indicator is shown as soon as the block starts.
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Light.eff_Zhuan_C01_Lit_Range.ToString(), null, fxRange.transform);
        fxRange.SetActive(true);
        Utility.Singleton<Utility.ObjectPoolManager>.Instance.Acquire(Effect_Level_Light.eff_Zhuan_C01_Lit.ToString(), null, fxLight.transform);
    }
    public override void PlayerEnter()
    {
        // An in-place jump does not toggle the light.
        if (PathFinding.jumpInPlace) {
            return;
        }
        if (!canNotMove) {
            // Only the first tread runs the self-light animation; the base call then locks the
            // block.
            LightOnSelf();
        }
        base.PlayerEnter();
        // Each entry flips the state, so entering twice returns the light to its earlier state.
        SetItemWake(!isWake);
    }

    /// <summary>
    /// 检测范围内可点亮的物体.
    /// </summary>
    void SwitchOnRangeLightable()
    {
        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.ItemCtrl.ItemList.Count; i++) {
            Item target = LevelLifeTime.Instance.levelCtrl.ItemCtrl.ItemList[i];
            // Items are affected only when their GameObject name ends with "Visible".
            if (Vector3.Distance(transform.position, target.transform.position) <= Range && target.gameObject.name.EndsWith("Visible")) {
                target.SetItemWake(isWake);
            }
        }
        cubeList.Clear();
        for (int i = 0; i < LevelLifeTime.Instance.levelCtrl.cubeCtrl.visibleCubeList.Count; i++) {
            CubeVisible target = LevelLifeTime.Instance.levelCtrl.cubeCtrl.visibleCubeList[i];
            if (Vector3.Distance(transform.position, target.transform.position) <= Range) {
                cubeList.Add(target);
                target.SetItemWake(isWake);
            }
        }
    }

    protected override void OnDragStart()
    {
        base.OnDragStart();
        // Shown even if the base method refused to start the drag.
        fxRange.SetActive(true);
    }

    public override void OnDragRealse()
    {
        base.OnDragRealse();
        fxRange.SetActive(false);
    }

    public override void PutDown()
    {
        base.PutDown();
        // Restarts the idle tween that LightOnSelf stops.
        tp.enabled = true;
        fxRange.SetActive(false);
    }

    void LightOnSelf()
    {
        cirrus.SetActive(true);
        // Stops the idle motion and pins the invisible sprite at the block centre before the
        // shake.
        tp.enabled = false;
        StartCoroutine(BlockShake(block.transform));
        Invisible.GetComponent<TweenPosition>().enabled = false;
        Invisible.transform.localPosition = Vector3.zero;
        Utility.SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.LockBlock.ToString());
    }

    public void SetItemWake(bool iswake)
    {
        isWake = iswake;
        UpdateItemStatu();
        // The scan runs after isWake is set so in-range targets receive the new state.
        SwitchOnRangeLightable();
        if (!isWake) {
            Invisible.enabled = true;
            block.enabled = false;
            // When going dark, cubes that are still awake after the scan are dropped, so
            // LightCubeVisible carries only cubes this scan put to sleep.
            for (int i = cubeList.Count - 1; i >= 0; i--) {
                if (cubeList[i].isWake) {
                    cubeList.RemoveAt(i);
                }
            }
        } else {
            Invisible.enabled = false;
            block.enabled = true;
        }
        if (isWake) {
            Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.LightCubeDiplay, cubeList);
        } else {
            Utility.Singleton<Utility.EventManager>.Instance.DispatchEvent(EventID.LightCubeVisible, cubeList);
        }
    }

    private void UpdateItemStatu()
    {
        // Every UITweener on this object follows the wake state.
        UITweener[] tws = GetComponents<UITweener>();
        if (isWake) {
            for (int i = 0; i < tws.Length; i++) {
                tws[i].enabled = true;
            }
            fxLight.SetActive(true);
        } else {
            for (int i = 0; i < tws.Length; i++) {
                tws[i].enabled = false;
            }
            fxLight.SetActive(false);
        }
    }
}
