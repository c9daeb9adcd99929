/*
 * Keeps the player's stamina, refills it one point at a time with a timer and offers a period of
 * unlimited stamina. Spending goes through ExpendStamina, which clamps at zero, saves and starts a
 * refill through CheckReplay when below staminaMax. Each AutoReplay tick adds a point and restarts
 * the timer until full. The replaying flag and the single replayTimer are shared by the refill and
 * by the unlimited period, whose timer calls SetNoConfine to end it. CheckLastOutGame and StartSet
 * rebuild stamina and the timer from saved or server values, crediting the time that passed.
 */
using Utility;
using System;
using UnityEngine;
using Excel2Json;
using Proto;
using System.Collections;
public class StaminaMgr
{

    int stamina = 0;
    public int Stamina
    {
        get
        {
            return stamina;
        }
        set
        {
            stamina = value;
        }
    }

    /// <summary>
    /// True while replayTimer counts towards the next point; CheckReplay starts a new timer only
    /// when it is false.
    /// </summary>
    bool replaying;
    /// <summary>
    /// Start of the current refill period; PlayerMgr keeps it across a pause so CheckLastOutGame
    /// can measure the time away.
    /// </summary>
    public DateTime lastChangeTime;
    Timer replayTimer;
    public Timer ReplayTimer
    {
        get { return replayTimer; }
    }

    /// <summary>
    /// While true, ExpendStamina takes nothing off; the unlimited-period timer clears it through
    /// SetNoConfine.
    /// </summary>
    public bool noConfine = false;
    public float confineLeftTime = 0f;

    public void AddStamina(int num)
    {
        // Not capped, so Stamina can end above staminaMax. At or above the cap the refill timer is
        // stopped; otherwise CheckReplay makes sure one runs.
        Stamina += num;
        if (Stamina >= RTDataManager.Instance.constant.staminaMax)
        {
            if (replaying)
            {
                TimerManager.Instance.RemoveTimer(replayTimer);
                replaying = false;
            }
        }
        else
        {
            CheckReplay();
        }
        GameSaveManager.Instance.SaveGameData();
        UnityEngine.Debug.Log(" replaing" + replaying);
           
      
    }

    public string GetLeftTimeString()
    {
        if (ReplayTimer == null)
        {
            return string.Empty;
        }
        return TimerManager.Instance.GetLeftTimeString(ReplayTimer.LeftTime);
    }
    public void ClearStamina()
    {
        Stamina = 0;
    }

    public void ExpendStamina(int num)
    {
        // Nothing is taken off during the unlimited period, but the clamp, refill check, save and
        // change event still run.
        if (!noConfine)
        {
            Stamina -= num;
        }
        ClampStamina();
        CheckReplay();
        GameSaveManager.Instance.SaveGameData();
        EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
    }

    private void ClampStamina()
    {
        if (Stamina < 0)
        {
            Stamina = 0;
        }
    }

    public void CheckReplay()
    {
        // A running refill is left alone on further spending, so partial progress towards the next
        // point is kept; it stops only once stamina reaches the cap.
        if (replaying)
        {
            if (Stamina >= RTDataManager.Instance.constant.staminaMax)
            {
                TimerManager.Instance.RemoveTimer(replayTimer);
                replaying = false;
                EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
            }
        }
        else
        {
            if (Stamina < RTDataManager.Instance.constant.staminaMax)
            {
                if (replayTimer != null)
                {
                    TimerManager.Instance.RemoveTimer(replayTimer);
                }
                // Any old timer is removed first so only one refill timer is registered. Each
                // period lasts staminaRecoverTime, and lastChangeTime marks its start.
                replayTimer = new Timer(RTDataManager.Instance.constant.staminaRecoverTime, AutoReplay, Timer.TimerType.LifeCycle);
                TimerManager.Instance.AddTimer(replayTimer);
                lastChangeTime = SystemTime.Instance.GetNowSystemDateTime();
                replaying = true;
            }
        }
    }

    /// <summary>
    /// 进入关卡减体力
    /// </summary>
    /// <returns></returns>
    public bool EnterLevel()
    {
        // Any positive stamina is enough. With 1 left and staminaCon 5, ExpendStamina goes to -4
        // and the clamp sets 0.
        if (Stamina <= 0)
        {
            BubblingHintPanel.ShowBubbilingHint(1005054);

            return false;
        }
        ExpendStamina(RTDataManager.Instance.constant.staminaCon);
        return true;
    }

    public void CheckStaminaEnterLevel(int levelid, Action callBack)
    {
        if (Stamina <= 0)
        {
            // With stamina empty, the hint shows now and the item shop opens after 0.1 seconds
            // through DelayOpenStaminaStore.
            StaticUpdater.Instance.StartCoroutine(DelayOpenStaminaStore(0.1f));

            BubblingHintPanel.ShowBubbilingHint(1005054);
            return;
        }
        if (PlayerMgr.Instance.isInternet)
        {
            // Online, stamina is spent only once the server accepts the enter request, which also
            // sets LevelMgr's adsRewardType before callBack runs. A failed response with errorCode
            // None opens the shop instead; other failures do neither.
            NetworkSendManager.Instance.SendStoryLevelEnter(levelid, delegate(ProtoResponseBasic obj)
            {
                if (NetworkSendManager.Instance.CheckResponse(obj))
                {
                    LevelMgr.Instance.adsRewardType = (obj as StoryLevelEnterResponse).adsRewardType;
                    ExpendStamina(RTDataManager.Instance.constant.staminaCon);
                    callBack();
                    return;
                }
                else if (obj.errorCode == (int)ErrorCode.None)
                {
                    StaticUpdater.Instance.StartCoroutine(DelayOpenStaminaStore(0.1f));

                    return;
                }
            });
        }
        else
        {
            // Offline, the level is entered locally without a server check.
            if (noConfine || Stamina > 0)
            {
                UnityEngine.Debug.Log("离线Enter");
                ExpendStamina(RTDataManager.Instance.constant.staminaCon);
                callBack();
            }
            else
            {
                StaticUpdater.Instance.StartCoroutine(DelayOpenStaminaStore(0.1f));
            }
        }
    }

    /// <summary>
    /// Runs on StaticUpdater because StaminaMgr is a plain class and cannot start coroutines. It
    /// turns UI events back on before opening the item tab of the simple shop.
    /// </summary>
    private IEnumerator DelayOpenStaminaStore(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        UICamera.ignoreAllEvents = false;
        SimpleShopPanel.OpenSimpleShop(SimpleShopPanel.Tab.ItemTab, false);
        BubblingHintPanel.ShowBubbilingHint(1005054);
    }


    /// <summary>
    /// Called when a refill period ends. It adds one point if below the cap, clears replaying and
    /// drops the spent timer so CheckReplay can start the next period or stop at full.
    /// </summary>
    private void AutoReplay()
    {
        if (Stamina < RTDataManager.Instance.constant.staminaMax)
        {
            Stamina++;
            EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
        }
        replaying = false;
        TimerManager.Instance.RemoveTimer(replayTimer);
        CheckReplay();
    }

    public void CheckLastOutGame(GameData data)
    {
        Stamina = data.stamina;
        lastChangeTime = data.lastStaminaChangeTime;
        noConfine = data.noConfine;
        // Time since the saved change time, cut to whole seconds.
        int sec = (int)TimerManager.Instance.GetDataInternal(data.lastStaminaChangeTime);

        if (noConfine)
        {
            // The unlimited period has ended if the time since firstConfineTime is past
            // noConfineTime. Otherwise the remaining time goes on replayTimer, with SetNoConfine
            // as its end action.
            if (SystemTime.Instance.systemCurrTime - data.firstConfineTime > data.noConfineTime)
            {
                SetNoConfine();
            }
            else
            {
                if (replayTimer != null)
                {
                    TimerManager.Instance.RemoveTimer(replayTimer);
                }
                float leftTime = GameSaveManager.Instance.gameData.noConfineTime - (SystemTime.Instance.systemCurrTime - GameSaveManager.Instance.gameData.firstConfineTime);
                replayTimer = new Timer(leftTime, SetNoConfine, Timer.TimerType.LifeCycle);
                TimerManager.Instance.AddTimer(replayTimer);
            }
        }
        else
        {
            if (Stamina >= RTDataManager.Instance.constant.staminaMax)
            {
                return;
            }
            // Enough time to fill up: with staminaMax 5, stamina 2 and staminaRecoverTime 300, sec
            // must reach (5 - 2) * 300 = 900.
            if (sec >= (RTDataManager.Instance.constant.staminaMax - data.stamina) * RTDataManager.Instance.constant.staminaRecoverTime)
            {
                Stamina = RTDataManager.Instance.constant.staminaMax;
                ClampStamina();
                // Full, with no timer counting, so the next spend starts a refill again.
                replaying = false;
                EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
                return;
            }
            // Partial catch-up, same numbers with sec 700: 700 / 300 adds 2 points to reach 4, and
            // the new timer runs 300 - 100 = 200 seconds. lastChangeTime is set 100 seconds back,
            // so the leftover counts towards the next point.
            Stamina += sec / RTDataManager.Instance.constant.staminaRecoverTime;
            if (replayTimer != null)
            {
                TimerManager.Instance.RemoveTimer(replayTimer);
            }
            replayTimer = new Timer(RTDataManager.Instance.constant.staminaRecoverTime - (sec % RTDataManager.Instance.constant.staminaRecoverTime), AutoReplay,
                Timer.TimerType.LifeCycle);
            lastChangeTime = SystemTime.Instance.GetNowSystemDateTime().AddSeconds((-(sec % RTDataManager.Instance.constant.staminaRecoverTime)));
            TimerManager.Instance.AddTimer(replayTimer);
            replaying = true;
            EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
        }

    }

    public void SetLastChangeTime(long time)
    {
        // time is milliseconds since the Unix epoch in UTC, turned into local time; 1500 gives the
        // epoch plus 1.5 seconds.
        TimeSpan sinceEpoch = new TimeSpan(time * TimeSpan.TicksPerMillisecond);
        lastChangeTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) + sinceEpoch;
        lastChangeTime = lastChangeTime.ToLocalTime();
    }

    public void SetStamina(int count)
    {
        // Takes a value from elsewhere, clamps negatives to 0, and starts or stops the refill to
        // match.
        Stamina = count;
        ClampStamina();
        CheckReplay();

    }

    /// <summary>
    /// Starts from a count and the last change time in milliseconds, and always ends the unlimited
    /// period.
    /// </summary>
    public void StartSet(int count, long time)
    {
        Stamina = count;
        noConfine = false;
        ClampStamina();

        if (Stamina < RTDataManager.Instance.constant.staminaMax)
        {
            if (replayTimer != null)
            {
                TimerManager.Instance.RemoveTimer(replayTimer);
            }
            // The first tick comes after the rest of the current period. With staminaRecoverTime
            // 300 and a change 120 seconds before systemCurrTime, the timer runs 180 seconds.
            replayTimer = new Timer(RTDataManager.Instance.constant.staminaRecoverTime - (SystemTime.Instance.systemCurrTime - (time / 1000)), AutoReplay, Timer.TimerType.LifeCycle);
            TimerManager.Instance.AddTimer(replayTimer);
            SetLastChangeTime(time);
            replaying = true;
        }
    }

    /// <summary>
    /// Added to the saved noConfineTime on each call of the parameterless StaminaNoConfine.
    /// </summary>
    private static readonly int FreeStaminaIncreasement = 86400;//免费体力增加量

    public void StaminaNoConfine()
    {
        // firstConfineTime is set only when the period starts, so buying again while it runs adds
        // to noConfineTime and extends the same period.
        if (!noConfine)
        {
            GameSaveManager.Instance.gameData.firstConfineTime = SystemTime.Instance.systemCurrTime;
        }
        noConfine = true;
        GameSaveManager.Instance.gameData.noConfineTime += FreeStaminaIncreasement;
        if (Stamina < RTDataManager.Instance.constant.staminaMax)
        {
            Stamina = RTDataManager.Instance.constant.staminaMax;
        }
        if (replayTimer != null)
        {
            TimerManager.Instance.RemoveTimer(replayTimer);
        }
        replaying = false;
        if (replayTimer != null)
        {
            TimerManager.Instance.RemoveTimer(replayTimer);
        }
        // Remaining time is the total granted minus the time since the period began.
        float leftTime = GameSaveManager.Instance.gameData.noConfineTime - (SystemTime.Instance.systemCurrTime - GameSaveManager.Instance.gameData.firstConfineTime);
        replayTimer = new Timer(leftTime, SetNoConfine, Timer.TimerType.LifeCycle);
        TimerManager.Instance.AddTimer(replayTimer);
        EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
    }

    /// <summary>
    /// 设置持续体力购买状态
    /// </summary>
    /// <param name="leftTime">剩余时间</param>
    public void StaminaNoConfine(float leftTime)
    {
        // Works like the parameterless overload, but with a given remaining time, and leaves the
        // saved start time and total unchanged.
        noConfine = true;
        if (Stamina < RTDataManager.Instance.constant.staminaMax)
        {
            Stamina = RTDataManager.Instance.constant.staminaMax;
        }
        if (replayTimer != null)
        {
            TimerManager.Instance.RemoveTimer(replayTimer);
        }
        replaying = false;
        replayTimer = new Timer(leftTime, SetNoConfine, Timer.TimerType.LifeCycle);
        TimerManager.Instance.AddTimer(replayTimer);
        EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
        UnityEngine.Debug.Log(" replaing" + replaying);
    }

    /// <summary>
    /// Drops the timer but leaves the replaying flag as it was; the catch-up on resume starts a new
    /// timer, or clears the flag once stamina is full.
    /// </summary>
    public void CloseTimer()
    {
        if (replayTimer != null)
        {
            TimerManager.Instance.RemoveTimer(replayTimer);
        }
        replayTimer = null;
    }

    /// <summary>
    /// Ends the unlimited period without starting a refill; the next spend or CheckReplay call does
    /// that.
    /// </summary>
    void SetNoConfine()
    {
        noConfine = false;
        EventManager.Instance.DispatchEvent(EventID.SomethingChanged);
    }
}
