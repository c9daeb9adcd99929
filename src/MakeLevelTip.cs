/*
 * Builds the tip data saved into a LevelData while a level is played in the editor. Start records
 * block start positions for Sleep levels. For Balance levels it subscribes to EditorBalance
 * events, so each TempRecord sent is appended to recordList. End then writes data.TipData, either
 * from the blocks' current positions or, for Balance, from the recorded moves after redundant ones
 * are pruned. ReleaseRegister removes the subscription. tipDataList is only ever added to, so
 * entries build up across calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utility;

[Serializable]
public class MakeLevelTip
{

    private LevelData data;
    public bool balanceLevel = false;
    private List<BlockBase> blockList = new List<BlockBase>();
    private List<BlockTipData> tipDataList = new List<BlockTipData>();
    private List<TempRecord> recordList = new List<TempRecord>();


    private List<BlockTipData> GetLevelTipData()
    {
        // For Sleep levels, tipDataList was filled in Start with one entry per block, so index i
        // lines up with BlockList. Other types add one entry per non-null block and fill the entry
        // just added, so a null block adds no entry.
        blockList = LevelLifeTime.Instance.levelCtrl.BlockList;

        for (int i = 0; i < blockList.Count; i++)
        {
            if (blockList[i] != null)
            {
                int index = i;
                if (data.LevelType != GlobalConfig.LevelType.Sleep)
                {
                    tipDataList.Add(new BlockTipData());
                    index = tipDataList.Count - 1;
                }
                BlockTipData tipData = tipDataList[index];
                tipData.endPos = blockList[i].transform.position;
                tipDataList[index] = tipData;
            }
        }
        return tipDataList;
    }

    public void Start(LevelData _data) {
        data = _data;
        if (data.LevelType == GlobalConfig.LevelType.Sleep)
        {
            foreach (BlockBase block in LevelLifeTime.Instance.levelCtrl.BlockList)
            {
                BlockTipData tipData;
                tipData = new BlockTipData();
                tipData.objPos = block.transform.position;
                tipDataList.Add(tipData);
            }
        }
        if (_data.LevelType == GlobalConfig.LevelType.Balance)
        {
            RegisterBalance();
        }
    }
    public void End(LevelData data) {
        if (data.LevelType == GlobalConfig.LevelType.Balance)
        {
            data.TipData = CheckRecord();
        }
        else {
            data.TipData = GetLevelTipData();
        }
    }

    private List<BlockTipData> CheckRecord()
    {
        // This first count is taken before CheckMethod prunes any moves; the second count below
        // shows how many moves survive.
        int moveCount = 0;
        foreach (TempRecord item in recordList)
        {
            if (item.dirSign != null && item.dirSign.Count > 0)
            {
                moveCount++;
            }
        }
        Debug.Log(moveCount + "次移动");

        List<Cube> lstPos = new List<Cube>();
        List<int> lstIndex = new List<int>();

        // Splits the records into runs of plain moves. A record that ate a coin, touched a block
        // or destroyed a block closes the current run and belongs to no run. For example, the
        // flags move, move, coin, move give the runs {0,1} and {3}.
        for (int i = 0; i < recordList.Count; i++)
        {
            if (recordList[i].coinEat || recordList[i].blockTreat || recordList[i].destroyBlock)
            {
                CheckMethod(lstPos, lstIndex);
                lstPos.Clear();
                lstIndex.Clear();
                continue;
            }
            else {
                lstIndex.Add(i);
                lstPos.Add(recordList[i].cube);
            }

        }
        // Checks the run after the last separator, which the loop above leaves unchecked.
        CheckMethod(lstPos, lstIndex);


        for (int i = 0; i < recordList.Count; i++)
        {
            // Only block touches and moves that still hold points become tip entries, so moves
            // pruned to null are dropped here.
            if (recordList[i].blockTreat || (recordList[i].dirSign != null && recordList[i].dirSign.Count > 0))
            {

                BlockTipData tipData;
                tipData = new BlockTipData();
                tipData.dirSign = new List<int>();
                if (recordList[i].blockTreat)
                {
                    tipData.endPos = recordList[i].block.transform.position;
                }

                if ((recordList[i].dirSign != null && recordList[i].dirSign.Count > 0))
                {

                    for (int j = 0; j < recordList[i].dirSign.Count; j++)
                    {
                        if (recordList[i].dirSign[j].x > data.Line / 2 - 0.5f)
                        {
                            tipData.dirSign.Add(2);
                        }
                        else
                        {
                            tipData.dirSign.Add(1);
                        }
                    }
                }
                tipDataList.Add(tipData);
            }
        }

        moveCount = 0;
        foreach (TempRecord item in recordList)
        {
            if (item.dirSign != null && item.dirSign.Count > 0)
            {
                moveCount++;
            }
        }
        Debug.Log(tipDataList.Count + "个记录，" + moveCount + "次移动");

        // Logs each entry's sides in order, with 1 as left and any other value as right.
        foreach (var item in tipDataList)
        {
            int index = 0;
            if (item.dirSign != null && item.dirSign.Count > 0)
            {
                string _log = string.Empty;
                index = 0;
                foreach (var item2 in item.dirSign)
                {
                    index++;
                    if (item2 == 1)
                    {
                        _log += index + "_左， ";
                    }
                    else
                    {
                        _log += index + "_右，  ";
                    }
                }
                Debug.Log(_log);
            }
        }

        return tipDataList;
    }

    /// <summary>
    /// Prunes one run of plain moves; list holds each move's standing cube and intlist holds its
    /// index in recordList. It finds the earliest move whose cube is on the same platform and the
    /// same side of the midline as the last move's cube. If the block count differs anywhere from
    /// that move to the end, every move but the last loses its points. Otherwise only the moves
    /// from the match up to the one before the last lose theirs. Example: cubes on P-left, Q,
    /// P-left, P-left with equal counts clear moves 0, 1 and 2 and keep move 3.
    /// </summary>
    private void CheckMethod(List<Cube> list, List<int> intlist)
    {
        // Runs shorter than two moves are left alone.
        if (list.Count > 1)
        {
            for (int i = 0; i < intlist.Count - 1; i++)
            {
                if (list[i].onwerPlatform == list[intlist.Count - 1].onwerPlatform && CheckOneSide(list[i], list[intlist.Count - 1]))
                {
                    int lastBlockCount = recordList[intlist[intlist.Count - 1]].blockCount;

                    bool change = false;
                    for (int index = i; index < intlist.Count; index++)
                    {
                        if (lastBlockCount != recordList[intlist[index]].blockCount)
                        {
                            change = true;
                            break;
                        }
                    }
                    if (change)
                    {
                        for (int j = intlist.Count - 2; j >= 0; j--)
                        {
                            recordList[intlist[j]].dirSign = null;
                        }
                        break;
                    }
                    else
                    {
                        for (int j = 0; j < intlist.Count - 1; j++)
                        {
                            // The first j that passes is the loop's start i, so the moves from
                            // there up to the last one are cleared and earlier moves stay.
                            if (list[j].onwerPlatform == list[intlist.Count - 1].onwerPlatform && CheckOneSide(list[j], list[intlist.Count - 1]))
                            {
                                for (int k = j; k < intlist.Count - 1; k++)
                                {
                                    recordList[intlist[k]].dirSign = null;
                                }
                                break;
                            }
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True only when both cubes are strictly on the same side of the midline used in CheckRecord;
    /// a cube exactly on the midline matches neither side.
    /// </summary>
    private bool CheckOneSide(Cube c1, Cube c2)
    {
        if (c1.transform.position.x > data.Line / 2 - 0.5f)
        {
            if (c2.transform.position.x > data.Line / 2 - 0.5f)
            {
                return true;
            }
        }

        if (c1.transform.position.x < data.Line / 2 - 0.5f)
        {
            if (c2.transform.position.x < data.Line / 2 - 0.5f)
            {
                return true;
            }
        }

        return false;
    }


    #region balanceCheck
    public void AddRecord(TempRecord record)
    {
        Debug.Log(record.ToString());
        recordList.Add(record);
    }

    public TempRecord GetRecord(string _str = "", GameObject _block = null, bool eat = false, bool treatBlock = false, bool destroy = false, bool drag = false, params Vector2[] _dir)
    {
        return new TempRecord(_str, _block, eat, treatBlock, destroy, drag, _dir);
    }

    private void RegisterBalance()
    {
        EventManager.Instance.AddEventListener(EventID.EditorBalance, AddRecord);
    }
    public void ReleaseRegister()
    {
        EventManager.Instance.RemoveEventListener(EventID.EditorBalance, AddRecord);
    }

    /// <summary>
    /// Event-handler form of AddRecord; the first event argument must be a TempRecord.
    /// </summary>
    private void AddRecord(params object[] obj)
    {
        AddRecord((TempRecord)obj[0]);
    }
    #endregion
}

/// <summary>
/// Snapshot of the player's situation at one editor balance event.
/// </summary>
public class TempRecord
{
    public TempRecord(string _str = "", GameObject _block = null, bool eat = false, bool treatBlock = false, bool destroy = false, bool _drag = false, params Vector2[] _dir)
    {
        // Requires the character to be standing on a cube, because the platform is read from that
        // cube.
        playerPos = LevelLifeTime.Instance.levelCtrl.Player.transform.position;
        cube = LevelLifeTime.Instance.levelCtrl.characterControl.lstStandingCube;
        blockCount = LevelLifeTime.Instance.levelCtrl.BlockList.Count;
        platform = cube.onwerPlatform;
        block = _block;
        // With no _dir points the list is empty, and an empty or null dirSign marks a record that
        // is not a move.
        dirSign = new List<Vector2>(_dir);
        coinEat = eat;
        blockTreat = treatBlock;
        destroyBlock = destroy;
        str = _str;
        drag = _drag;
        balanceBlock = LevelLifeTime.Instance.levelCtrl.lastChangeBlock;
    }
    /// <summary>
    /// 玩家坐标
    /// </summary>
    public Vector2 playerPos;
    /// <summary>
    /// 站立平台
    /// </summary>
    public Platform platform;
    /// <summary>
    /// 目标方块
    /// </summary>
    public GameObject block;
    /// <summary>
    /// 方块点击坐标
    /// </summary>
    public List<Vector2> dirSign;
    /// <summary>
    /// 吃金币
    /// </summary>
    public bool coinEat;
    /// <summary>
    /// 碰方块
    /// </summary>
    public bool blockTreat;
    /// <summary>
    /// 方块破坏
    /// </summary>
    public bool destroyBlock;
    public Cube cube;
    public string str;
    public override string ToString()
    {
        return str;
    }

    public bool drag;

    /// <summary>
    /// Block count when the record was made; CheckMethod compares these counts within a run to see
    /// whether the count changed.
    /// </summary>
    public int blockCount;

    public BlockBase balanceBlock;
}
