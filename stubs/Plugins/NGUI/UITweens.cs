// Stand-in for NGUI's tweens: UITweener with TweenPosition, TweenAlpha, TweenScale, TweenRotation, and
// SpringPosition and UIPlayTween. They run over the engine's simulated time (one Update per frame,
// ignoring the time scale as NGUI's tweens do by default) and run onFinished when done.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    /// <summary>Lets code and UIPlayTween pick some of the tweens on an object.</summary>
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted = false;
    float mDuration = 0f;
    float mAmountPerDelta = 1000f;
    float mFactor = 0f;
    List<EventDelegate> mTemp;

    /// <summary>Factor change per second; its sign is the direction.</summary>
    float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f;
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    void Update()
    {
        // The first update after a (re)start only samples the start.
        float delta = mStarted ? Time.unscaledDeltaTime : 0f;
        mStarted = true;
        mFactor += (duration == 0f) ? 1f : amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            enabled = false;
            // Callbacks added while the list runs wait for the next finish; those not oneShot stay.
            mTemp = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(mTemp);
            foreach (EventDelegate ed in mTemp)
                if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed);
            mTemp = null;
        }
        else OnUpdate(mFactor, false);
    }

    /// <summary>Applies the tween at factor (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    public EventDelegate AddOnFinished(EventDelegate.Callback del) { return EventDelegate.Add(onFinished, del); }

    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    public void RemoveOnFinished(EventDelegate del)
    {
        if (onFinished != null) onFinished.Remove(del);
        if (mTemp != null) mTemp.Remove(del);
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        Update();
    }

    /// <summary>Back to the start of the current direction (from, or to when playing in reverse).</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = (amountPerDelta < 0f) ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    /// <summary>Plays on in the other direction.</summary>
    public void Toggle()
    {
        mAmountPerDelta = mFactor > 0f ? -Mathf.Abs(amountPerDelta) : Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    /// <summary>The tween of type T on go (of group 0), made ready to run for duration seconds.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = null;
        foreach (T c in go.GetComponents<T>())
            if (c.tweenGroup == 0)
            {
                comp = c;
                break;
            }
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace = false;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 v = from * (1f - factor) + to * factor;
        if (worldSpace) transform.position = v;
        else transform.localPosition = v;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin(go, duration, pos, false);
    }

    /// <summary>Moves go from where it is to pos over duration seconds (at once when duration is 0).</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = worldSpace ? go.transform.position : go.transform.localPosition;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.OnUpdate(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens the alpha of the widget or panel on the object, else of its SpriteRenderer, else of a widget below it.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float a = Mathf.Lerp(from, to, factor);
        UIRect rect = GetComponent<UIRect>();
        if (rect == null)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color c = sr.color;
                c.a = a;
                sr.color = c;
                return;
            }
            rect = GetComponentInChildren<UIRect>();
        }
        if (rect != null) rect.alpha = a;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

/// <summary>Tweens the local rotation between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
    }
}

/// <summary>Pulls the object's local position to target like a spring, then turns itself off.</summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        Vector3 pos = transform.localPosition;
        float f = 1f - Mathf.Pow(1f - 0.001f * strength, Time.deltaTime * 1000f);
        pos += (target - pos) * f;
        if ((target - pos).sqrMagnitude < 0.01f)
        {
            pos = target;
            enabled = false;
        }
        transform.localPosition = pos;
    }
}

/// <summary>Plays the tweens of one group on its target (itself when unset).</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay = false;
    public bool includeChildren = false;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

    int mActive;
    Direction mLastDirection;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            go.SetActive(true);
        }
        if (playDirection == Direction.Reverse) forward = !forward;
        mLastDirection = forward ? Direction.Forward : Direction.Reverse;
        mActive = 0;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            ++mActive;
            EventDelegate.Add(tw.onFinished, OnFinished).oneShot = true;
            if (playDirection == Direction.Toggle)
            {
                tw.Toggle();
                continue;
            }
            if (resetOnPlay)
            {
                tw.Play(forward);
                tw.ResetToBeginning();
            }
            tw.Play(forward);
        }
        if (mActive == 0 && disableWhenFinished != DisableCondition.DoNotDisable) go.SetActive(false);
    }

    /// <summary>When the last tween is done the target is turned off if disableWhenFinished matches the direction.</summary>
    void OnFinished()
    {
        if (--mActive != 0 || disableWhenFinished == DisableCondition.DoNotDisable) return;
        if ((int)mLastDirection == (int)disableWhenFinished)
            (tweenTarget == null ? gameObject : tweenTarget).SetActive(false);
    }
}
