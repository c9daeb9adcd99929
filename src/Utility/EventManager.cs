using System.Collections.Generic;

namespace Utility
{
    /// <summary>
    /// Game-wide events by EventID. DispatchEvent calls the listeners registered at that moment
    /// with its arguments, in the order they were added.
    /// </summary>
    public class EventManager : Singleton<EventManager>
    {
        public delegate void OnEventCallBack(params object[] data);

        private Dictionary<EventID, OnEventCallBack> listeners = new Dictionary<EventID, OnEventCallBack>();

        public void AddEventListener(EventID eventId, OnEventCallBack callBack)
        {
            OnEventCallBack current;
            listeners.TryGetValue(eventId, out current);
            listeners[eventId] = current + callBack;
        }

        /// <summary>
        /// Removes one registration of the callback; an unknown or null callback is ignored.
        /// </summary>
        public void RemoveEventListener(EventID eventId, OnEventCallBack callBack)
        {
            OnEventCallBack current;
            if (!listeners.TryGetValue(eventId, out current))
            {
                return;
            }
            current -= callBack;
            if (current == null)
            {
                listeners.Remove(eventId);
            }
            else
            {
                listeners[eventId] = current;
            }
        }

        public void DispatchEvent(EventID eventId, params object[] data)
        {
            OnEventCallBack callBack;
            if (listeners.TryGetValue(eventId, out callBack))
            {
                callBack(data);
            }
        }
    }
}
