/*
 * Opens a level by flying every block out of a UI button into place, and only afterwards runs the
 * base level start. LevelStart hides the button and runs StartSleepBlockMove on the shared
 * StaticUpdater; when the one-second flight ends, blocks are registered as cubes, platform links
 * rebuilt, the button tween played in reverse and UI camera events reopened. ResetCurLevel returns
 * blocks to their base positions, hidden, and Release stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Utility;
using UnityEngine;

public class SleepLevelLogic : LevelLogicBasic
{

    UPDLevel updLevel;
    Coroutine corout;

    public override void LevelStart()
    {
        updLevel = Utility.SingletonMonoBehaviour<Utility.UIManager>.Instance.GetPanelDecorator<UPDLevel>(true);
        updLevel.pnLevel.twRitBut.gameObject.SetActive(false);
        corout = Utility.Singleton<Utility.StaticUpdater>.Instance.StartCoroutine(StartSleepBlockMove());
    }

    private IEnumerator StartSleepBlockMove()
    {
        Utility.SingletonMonoBehaviour<Utility.UIManager>.Instance.CloseUICamareEvent();
        // The button's position passes through screen space, from the UI camera to the main
        // camera, so the blocks start under it in the game world.
        Vector3 startPos = Utility.SingletonMonoBehaviour<Utility.UIManager>.Instance.rootNormalCamera.WorldToScreenPoint(updLevel.pnLevel.twRitBut.transform.position);
        startPos = CurrMainCamera.mainCamera.ScreenToWorldPoint(startPos);
        for (int i = 0; i < levelCtrl.BlockList.Count; i++)
        {
            BlockMoveInfo bmv = new BlockMoveInfo();
            bmv.go = levelCtrl.BlockList[i].gameObject;
            bmv.startPos = startPos;
            bmv.endPos = bmv.go.transform.position;
            bmv.go.SetActive(true);
            blockMoves.Add(bmv);
        }
        float time = 0;
        // Vector3.Lerp clamps its factor, so when time overshoots 1 on the last frame each block
        // still lands exactly on its end position.
        while (time<1)
        {
            time += Time.deltaTime;
            for (int i = 0; i < blockMoves.Count; i++)
            {
                blockMoves[i].Update(time);
            }
            yield return 0;
        }
        // Cubes are registered only after the flight, so PlaceCube and FindPlatformLink see their
        // final positions.
        for (int i = 0; i < levelCtrl.BlockList.Count; i++)
        {
            levelCtrl.cubeCtrl.allCubeList.Add((Cube)levelCtrl.BlockList[i].GetComponent<ConfigurableObject>());
            levelCtrl.cubeCtrl.PlaceCube(levelCtrl.BlockList[i].gameObject.transform);
        }
        levelCtrl.plaControl.FindPlatformLink();
        updLevel.pnLevel.twRitBut.PlayReverse();
        Utility.SingletonMonoBehaviour<Utility.UIManager>.Instance.OpenUICamareEvent();
        base.LevelStart();
    }

    List<BlockMoveInfo> blockMoves =new List<BlockMoveInfo>();
    class BlockMoveInfo
    {
        public GameObject go;
        public Vector3 startPos;
        public Vector3 endPos;

        public void Update(float time)
        {
            go.transform.position = Vector3.Lerp(startPos, endPos, time);
        }
    }

    public override void ResetCurLevel()
    {
        foreach (var item in levelCtrl.BlockList)
        {
            item.transform.position = item.GetComponent<Cube>().baseData.position;
            item.ResetInfo();
            item.gameObject.SetActive(false);
        }
    }

    public override void Release()
    {
        blockMoves.Clear();
        Utility.Singleton< Utility.StaticUpdater>.Instance.StopCoroutine(corout);
    }
}
