using System;
using System.Collections.Generic;

namespace ObleDor.Event
{
    /// <summary>
    /// Sends named events and typed events to their listeners. A string event reaches the
    /// listeners of that name; a typed event reaches the listeners of exactly that type.
    /// </summary>
    public class EventManager
    {
        // Keyed by event name (string) or by event type (Type); the two never collide.
        private readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();

        public void AddListener(string eventName, Action listener)
        {
            Add(eventName, listener);
        }

        public void AddListener<T>(string eventName, T listener) where T : Delegate
        {
            Add(eventName, (Action)(Delegate)listener);
        }

        public void RemoveListener(string eventName, Action listener)
        {
            Remove(eventName, listener);
        }

        public void SendEvent(string eventName)
        {
            foreach (Action listener in Copy(eventName))
            {
                listener();
            }
        }

        public void AddListener<T>(Action<T> listener)
        {
            Add(typeof(T), listener);
        }

        public void RemoveListener<T>(Action<T> listener)
        {
            Remove(typeof(T), listener);
        }

        public void SendEvent<T>(T ev)
        {
            foreach (Action<T> listener in Copy(typeof(T)))
            {
                listener(ev);
            }
        }

        private void Add(object key, Delegate listener)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(key, out list))
            {
                list = new List<Delegate>();
                listeners.Add(key, list);
            }

            // Adding the same listener twice registers it twice.
            list.Add(listener);
        }

        private void Remove(object key, Delegate listener)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(key, out list))
            {
                list.Remove(listener);
            }
        }

        // A copy, so listeners may add or remove listeners while an event is being sent.
        private Delegate[] Copy(object key)
        {
            List<Delegate> list;
            return listeners.TryGetValue(key, out list) ? list.ToArray() : new Delegate[0];
        }
    }
}
