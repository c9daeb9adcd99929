/*
 * Shows one level button on the level route. ShowLvInfo reads the level config and the player's
 * saved level record, then draws the background, star and name for the level's trophy state. When
 * the level has an arrival reward, it also shows a pooled gold effect. It returns its own
 * transform for an unlocked level and null otherwise. Clicking the button enters the level after a
 * lock check and a stamina check. The gold effect arrives asynchronously, so isDestroy guards the
 * callback and OnDestroy recycles an effect already held.
 */
using UnityEngine;
using TweenType = GlobalConfig.TweenType;
using Utility;

/// <summary>
/// 挂载到每一个LevelItem上，用于设置每一关的信息
/// </summary>
public class LevelItem : MonoBehaviour
{
    /// <summary>
    /// 当前物体代表的关卡ID
    /// </summary>
    public int levelId;
    public UISprite bg;
    public UISprite star;
    public Transform rewardPos;
    public UISprite _Bg_1;
    public UILabel _index;
    public UISprite _lock;
    public UISprite arrivedReward;
    /// <summary>
    /// 当前卡的状态
    /// </summary>
    public  GlobalConfig.TrophyType curTrophy;
    public string emptyStarSprName;

    TweenScale tweenScale;
    Excel2Json.LevelConfig lvConfig;
    /// <summary>
    /// Set by ShowLvInfo; art lookups use curStageID - 1, so stage 1 maps to index 0.
    /// </summary>
    int curStageID;
    IPoolObject coinFx;
    LoadResourceTask task;
    /// <summary>
    /// Set in OnDestroy and read by OnFX_GoldReady to turn away an effect delivered after
    /// destruction.
    /// </summary>
    bool isDestroy = false;
    private void Start()
    {
        isDestroy = false;
        transform.localScale = Vector3.one;
        GetComponent<UIButton>().tweenTarget = gameObject;
    }

    /// <summary>
    /// 显示title,星级,和判断此物体与背景天空的相对距离
    /// </summary>
    /// <param name="stageId">第几章节</param>
    /// <returns></returns>
    public Transform ShowLvInfo(int stageId)
    {
        curStageID = stageId;
        lvConfig = RTDataManager.Instance.GD_Level[levelId];
        SetArrivedRewardInf();
        // A level with no saved record is treated as Lock.
        if (RTDataManager.Instance.UD_Level.ContainsKey(lvConfig.ID))
        {
            curTrophy = RTDataManager.Instance.UD_Level[lvConfig.ID].curTrophy;
            switch (curTrophy)
            {
                case GlobalConfig.TrophyType.Lock:
                    Lock(); break;
                case GlobalConfig.TrophyType.UnLock:
                    UnLock(); break;
                case GlobalConfig.TrophyType.Pass:
                    Pass(); break;
                case GlobalConfig.TrophyType.Prefect:
                    Prefect(); break;
            }
        }
        else
        {
            curTrophy = GlobalConfig.TrophyType.Lock;
            Lock();
        }



        /// 判断关卡在关卡路线中的相对位置
        if (curTrophy == GlobalConfig.TrophyType.UnLock)
        {
            return this.transform;
        }
        else
        {
            return null;
        }

    }
    void SetArrivedRewardInf()
    {
        // An arrivedReward of -1 means no reward, and the marker and any held effect are hidden;
        // otherwise a held effect is reactivated, and a new one is requested from the pool only
        // when none is held.
        if (lvConfig.arrivedReward != -1)
        {
            arrivedReward.enabled = true;
            if (coinFx != null && coinFx.myTran != null)
            {

                coinFx.myTran.gameObject.SetActive(true);
            }
            else
            {
                task = ObjectPoolManager.Instance.Acquire("FX_Gold", OnFX_GoldReady, arrivedReward.transform);
            }
        }
        else
        {
            if (coinFx != null && coinFx.myTran != null)
            {
                coinFx.myTran.gameObject.SetActive(false);
            }
            arrivedReward.enabled = false;
        }
    }
    void OnFX_GoldReady(IPoolObject pool)
    {
        // The pool callback can arrive after this item is destroyed; it logs and hands the effect
        // back to the pool, as OnDestroy would have.
        if (isDestroy)
        {
            Debug.LogError("已处理的异常，一个被删除的对象，被异步调用：" + this + "|" + pool);
            ObjectPoolManager.Instance.Recycle(pool);
            return;
        }
        // The effect's ParticleSystemClipper, which the prefab must carry, is pointed at the
        // nearest parent UIPanel and refreshed before the effect is stored.
        pool.myTran.localScale = Vector3.one;
        ParticleSystemClipper scp = pool.myTran.GetComponent<ParticleSystemClipper>();
        scp.m_targetPanel = transform.GetComponentInParent<UIPanel>();
        scp.Refresh();
        coinFx = pool;
    }

    void Lock()
    {
        // Locked levels use the background with suffix 02 and hide the star and number; every
        // other state uses suffix 01.
        SetOneLevelBG("02");
       
        star.enabled = false;
        _index.enabled = false;
    }

    void UnLock()
    {

        SetOneLevelBG("01");
        star.enabled = true;
        // Unlocked levels get this stage's empty-star sprite, while Pass and Prefect use fixed
        // star sprite names.
        star.spriteName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.Empty_Star_Icon, curStageID - 1);
        star.MakePixelPerfect();
        _index.enabled = true;
        _index.text = lvConfig.levelName + "";
    }

    void Pass()
    {
        SetOneLevelBG("01");
        star.enabled = true;
        star.spriteName = "Icon_Star_S_s";
        star.MakePixelPerfect();
        _index.enabled = true;
        _index.text = lvConfig.levelName + "";
    }

    void Prefect()
    {
        SetOneLevelBG("01");
        star.enabled = true;
        star.spriteName = "Icon_Star_G_s";
        star.MakePixelPerfect();
        _index.enabled = true;
        _index.text = lvConfig.levelName + "";
    }

    void SetOneLevelBG(string suffix)
    {
        bg.enabled = true;
        // Example: stage 3 with suffix 01 gives the background name for index 2 followed by 01.
        bg.spriteName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.OneLevel_BG, curStageID - 1) + suffix;
        bg.MakePixelPerfect();
    }


    /// <summary>
    /// 点击某关的时候
    /// </summary>
    public void OnClickItem()
    {
        // A locked level only shows a hint unless the unlock-all flag is set; a level with no
        // record gets one before entering, so later lookups find it.
        if (curTrophy == GlobalConfig.TrophyType.Lock && !GameMgr.Instance.isAllULock)
        {//通关该关卡才可解锁
            BubblingHintPanel.ShowBubbilingHint(1005059);
            return;
        }
        if (!RTDataManager.Instance.UD_Level.ContainsKey(levelId))
        {
            RTDataManager.Instance.AddULevel(levelId);
        }
        //执行打开关卡相应操作
        AudioManager.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        // EnterLevel runs as the callback of the stamina check.
        PlayerMgr.Instance.StaminaMgr.CheckStaminaEnterLevel(levelId, EnterLevel);
    }

    void EnterLevel()
    {
        AudioManager.Instance.StopAudion(AudionClipName.MainTitle.ToString());

        UIManager.Instance.GetPanelDecorator<UDPMain>(true).HideMainUI();
        DelayToLevel();
    }
    void DelayToLevel()
    {
        // Destroys the main panel, then starts the level and turns UI input back on.
        UIManager.Instance.HidePanel("PN_Main", PanelHideType.Destroy);
        LevelMgr.Instance.EnterLevel(levelId);
        UICamera.ignoreAllEvents = false;
    }

    public void CloseEffect()
    {

    }

    void OnDestroy()
    {
        isDestroy = true;
        StopAllCoroutines();
        // Returns a held gold effect to the pool; an effect still pending is recycled in
        // OnFX_GoldReady through isDestroy.
        if (coinFx != null)
        {
            ObjectPoolManager.Instance.Recycle(coinFx);
        }
    }
}
