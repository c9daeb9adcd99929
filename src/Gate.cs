/*
 * Level exit that can finish the level once it has been opened. GateOpen plays a sound, shows the
 * opening effect and sets the level-type symbol. It also lights the star sign when the player has
 * used no more cubes than the gold threshold, and then marks the gate open. After that, a
 * Player-tagged collision, or a StandingCubeAlter event for a cube at a position in pos, locks
 * character movement and completes the level. Both routes do nothing while an editor level is in
 * Edit mode. ResetInfo returns the gate to its closed look.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class Gate : ConfigurableObject
{
    public GameObject effect1;
    public GameObject DarkSign;
    public GameObject LightSign;
    public GameObject LightFx;
    public LoadEffect levelTitle;

    private Timer timer;
    public bool isOpen = false;
    private float alpha;
    /// <summary>
    /// Grid positions that count as entering the gate for a cube; IsEnter compares them with the
    /// Equally extension.
    /// </summary>
    private List<Vector2> pos=new List<Vector2>(); 

    void Start()
    {
        // Subclasses customise start-up by overriding OnStart, not Start.
        OnStart();
    }

    private bool IsEnter(Vector2 cubePos)
    {
        for (int i = 0; i < pos.Count; i++)
        {
            if (pos[i].Equally(cubePos))
            {
                return true;
            }
        }
        return false;
    }

    private void StandingCubeAlter(params object[] data)
    {
        // data[0] must be the Cube that changed; any other value returns at once.
        Cube cube = data[0] as Cube;
        if (cube == null || !IsEnter(cube.baseData.position))
            return;
        if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
        {
            if (CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.Edit)
            {
                return;
            }
        }
        // Does the same steps as EnterDoor, so a cube reaching the gate finishes the level just as
        // the player does.
        if (isOpen)
        {
            LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = true;
            AudioManager.Instance.PlayAudion(AudionClipName.Gate.ToString());
            EventManager.Instance.DispatchEvent(EventID.EnterDoor);
            LevelLifeTime.Instance.levelCtrl.LevelComplete();
            UPDLevel.instance.pnLevel.ShowButtonAnim(false);
        }
    }

    protected virtual void OnStart()
    { }

    /// <summary> 开启Gate </summary>
    public void GateOpen()
    {
        AudioManager.Instance.PlayAudion(AudionClipName.GateOpen.ToString());
        ProcessGateLeaf();
        if (levelTitle != null)
        {
            //效果图特效
            switch (LevelLifeTime.Instance.levelCtrl.LevelData.LevelType)
            {
                case GlobalConfig.LevelType.Normal:
                    levelTitle.effectName = "eff_Symbol_Normal";
                    break;
                case GlobalConfig.LevelType.Sleep:
                    levelTitle.effectName = "eff_Symbol_Sleep";
                    break;
                case GlobalConfig.LevelType.Light:
                    levelTitle.effectName = "eff_Symbol_Light";
                    break;
                case GlobalConfig.LevelType.Balance:
                    levelTitle.effectName = "eff_Symbol_Balance";
                    break;
                case GlobalConfig.LevelType.Gravity:
                    levelTitle.effectName = "eff_Symbol_Gravity";
                    break;
            }
        }
        //有小星星
        if (LevelLifeTime.Instance.levelCtrl.UsedCubeNum <= LevelLifeTime.Instance.levelCtrl.LevelData.GoldNum)
        {
            DarkSign.SetActive(false);
            LightFx.SetActive(true);
        }
        // Set last, so entry is refused until the visuals above are in place.
        isOpen = true;
    }

    private void ProcessGateLeaf()
    {
        alpha += 0.025f;
        effect1.SetActive(true);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Collisions during scene teardown, when no level is running, are ignored.
        if (LevelLifeTime.Instance == null)
        {
            return;
        }
        EnterDoor(coll);
    }

    /// <summary>
    /// 玩家是否成功到达终点
    /// </summary>
    protected virtual void EnterDoor(Collision2D coll)
    {
        if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
        {
            if (CustomEditorLevelManager.instance.runLevelType == CustomEditorLevelManager.RunLevelType.Edit)
            {
                return;
            }
        }
        // Touching a closed gate has no effect.
        if (coll.transform.tag == "Player" && isOpen)
        {
            LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = true;
            AudioManager.Instance.PlayAudion(AudionClipName.Gate.ToString());
            EventManager.Instance.DispatchEvent(EventID.EnterDoor);
            LevelLifeTime.Instance.levelCtrl.LevelComplete();
            UPDLevel.instance.pnLevel.ShowButtonAnim(false);
        }
    }

    void OnDestroy()
    {
        if (timer != null)
        {
            TimerManager.Instance.RemoveTimer(timer);
        }
        // Detaches the cube handler so the event manager does not call into a destroyed gate.
        EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
    }

    public void ResetInfo()
    {
        if (timer != null)
        {
            TimerManager.Instance.RemoveTimer(timer);
        }
        isOpen = false;

        // LightSign is not changed here.
        DarkSign.SetActive(true);
        LightFx.SetActive(false);

        effect1.SetActive(false);
    }
}
