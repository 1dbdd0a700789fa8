// Stand-in for the native plugins' event dispatcher (UnionAssets.FLE), written from the game's
// calls: listeners by event name, called with or without the event, in the order added.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
    public class EventDispatcher
    {
        private readonly Dictionary<string, List<Delegate>> myListeners = new Dictionary<string, List<Delegate>>();

        public void addEventListener(string eventName, Action listener)
        {
            Add(eventName, listener);
        }

        public void addEventListener(string eventName, Action<CEvent> listener)
        {
            Add(eventName, listener);
        }

        public void removeEventListener(string eventName, Action listener)
        {
            Remove(eventName, listener);
        }

        public void removeEventListener(string eventName, Action<CEvent> listener)
        {
            Remove(eventName, listener);
        }

        /// <summary>Calls every listener of the event with a CEvent carrying data.</summary>
        protected void dispatch(string eventName, object data = null)
        {
            List<Delegate> listeners;
            if (!myListeners.TryGetValue(eventName, out listeners))
            {
                return;
            }
            CEvent e = new CEvent(data);
            foreach (Delegate listener in listeners.ToArray())
            {
                Action<CEvent> withEvent = listener as Action<CEvent>;
                if (withEvent != null)
                {
                    withEvent(e);
                }
                else
                {
                    ((Action)listener)();
                }
            }
        }

        private void Add(string eventName, Delegate listener)
        {
            List<Delegate> listeners;
            if (!myListeners.TryGetValue(eventName, out listeners))
            {
                listeners = new List<Delegate>();
                myListeners[eventName] = listeners;
            }
            listeners.Add(listener);
        }

        private void Remove(string eventName, Delegate listener)
        {
            List<Delegate> listeners;
            if (myListeners.TryGetValue(eventName, out listeners))
            {
                listeners.Remove(listener);
            }
        }
    }
}
