/*
 * Walks the player through one tutorial beat. After the first drag release, it shows a localized
 * message above the block counter, waits for a mouse release, then removes the message and ends
 * the guide. StartLogic fetches the level panel and chains Step1 into Step2, which subscribes to
 * the drag-release event. DragRelease then starts Step3. StopLogic stops every coroutine and
 * removes both listeners, so it can cut the flow short at any step.
 */
using System.Collections;
using Utility;
using DG.Tweening;
using UnityEngine;

public class Guide1_1 : GuideBasic
{
    #region 消息响应

    #endregion

    /// <summary>
    /// Level panel decorator fetched in StartLogic; Step3 passes its block counter object to
    /// SetNGUIObjDepth.
    /// </summary>
    private UPDLevel updLevel;

    /// <summary>
    /// Set by StandingCubeAlter to the first cube that carries a Block component; null until then.
    /// </summary>
    private GameObject blockObj;

    #region 重写方法

    protected override void StartLogic()
    {
        updLevel = UIManager.Instance.GetPanelDecorator<UPDLevel>(true);
        StartCoroutine(Step1());
    }

    protected override void StopLogic()
    {
        StopAllCoroutines();

       
        EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease);
        EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
       
    }

    #endregion

    #region 私有方法
    public IEnumerator Step1()
    {
        StartCoroutine(Step2());
        yield return 0;
    }

    public IEnumerator Step2()
    {
        EventManager.Instance.AddEventListener(EventID.DragRelease, DragRelease);

        yield return 0;
    }

    private void DragRelease(params object[] data)
    {
        // Unsubscribing before starting Step3 makes this handler run once, so later drags cannot
        // start a second Step3.
        EventManager.Instance.RemoveEventListener(EventID.DragRelease, DragRelease);

        StartCoroutine(Step3());
    }

    public IEnumerator Step3()
    {
        guideUIPanel.ShowMassge(RTDataManager.Instance.GetLanguageTxtById(1006049, new string[] { "&Icon_A&" }), new Vector3(0, 167, 0));

        guideUIPanel.SetNGUIObjDepth(updLevel.pnLevel.blockCountObj);

        // GetMouseButtonUp is true only in the frame the button is released, so the loop checks
        // once per frame and yields between checks.
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }

        guideUIPanel.CloseLasetPanel();



        guideUIPanel.CloasMassge();

        StopGuide();
    }



    private void StandingCubeAlter(params object[] data)
    {
        Cube cube = data[0] as Cube;

        if (blockObj == null)
        {
            Block block = cube.gameObject.GetComponent<Block>();

            if (block != null)
            {
                guideUIPanel.CloasMassgeArrow();
                blockObj = cube.transform.gameObject;
            }
        }
        else
        {
            if (blockObj != cube.transform.gameObject)
            {
                EventManager.Instance.RemoveEventListener(EventID.StandingCubeAlter, StandingCubeAlter);
            }
        }
    }



    public IEnumerator Step4(float lasetSize, Vector3 lasetPos)
    {
        yield return 0;

        while (true)
        {
            if (Input.GetMouseButtonUp(0))
            {
                break;
            }

            yield return 0;
        }

        guideUIPanel.CloasMassge();

        FollowCamera.Instance.FocalToTarget(lasetPos, lasetSize, () =>
        {
            LevelLifeTime.Instance.pauseGame = false;

            StopGuide();
        });


    }


    #endregion

}
