// Stand-in for NGUI's EventDelegate: a callback kept in the lists of widgets and tweens (onClick, onChange, onFinished),
// set by code or, as the editor saves it, as a script and the name of its method (with no parameter, or one given as a string).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] string mArgument;

    /// <summary>Removed from its list after it has run once.</summary>
    public bool oneShot = false;

    public EventDelegate(Callback call) { mCallback = call; }

    public EventDelegate(MonoBehaviour target, string methodName, string argument)
    {
        mTarget = target;
        mMethodName = methodName;
        mArgument = argument;
    }

    public bool Execute()
    {
        if (mCallback == null && mTarget != null)
        {
            // The method of that name with no parameter, or with one that the argument converts to.
            MethodInfo m = null;
            foreach (MethodInfo mi in mTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (mi.Name == mMethodName && mi.GetParameters().Length == (string.IsNullOrEmpty(mArgument) ? 0 : 1)) m = mi;
            object target = mTarget;
            if (m != null && string.IsNullOrEmpty(mArgument)) mCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, m);
            else if (m != null)
            {
                System.Type type = m.GetParameters()[0].ParameterType;
                object argument = type.IsEnum ? System.Enum.Parse(type, mArgument) : System.Convert.ChangeType(mArgument, type, System.Globalization.CultureInfo.InvariantCulture);
                mCallback = () => m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new[] { argument }, null);
            }
        }
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public void Clear()
    {
        mCallback = null;
        mTarget = null;
    }

    /// <summary>Runs every delegate of the list; a delegate may remove itself or others while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    /// <summary>Adds the callback unless the list already holds it; returns its delegate.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
            if (del != null && del.mCallback != null && del.mCallback.Equals(callback)) return del;
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (ev != null && !list.Contains(ev)) list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        return list != null && list.Remove(ev);
    }
}
