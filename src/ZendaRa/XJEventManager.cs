/*
 * Routes game events by XJEventType. Listeners register a delegate per type, and PostNotification
 * calls every delegate held for that type in the order it was added, passing sender and args
 * through unchanged. One shared instance holds the table.
 */
using System;
using System.Collections.Generic;

namespace ZendaRa
{
    public enum XJEventType
    {
        WATCHADS_END,
        GAME_WIN,
        GAME_FAIL,
        GUIDE_EVENT_START,
        BASE_UNDER_ATTACK
    }

    public delegate void OnEvent(object sender, EventArgs args);

    /// <summary>
    /// 事件管理器：按事件类型通知所有监听者
    /// </summary>
    public class XJEventManager : Singleton<XJEventManager>
    {
        private readonly Dictionary<XJEventType, List<OnEvent>> listeners = new Dictionary<XJEventType, List<OnEvent>>();

        public void AddListener(XJEventType eventType, OnEvent listener)
        {
            List<OnEvent> list;
            if (!listeners.TryGetValue(eventType, out list))
            {
                listeners[eventType] = list = new List<OnEvent>();
            }
            // Duplicates are kept, so a delegate added twice runs twice and needs two removals.
            list.Add(listener);
        }

        public void RemoveListener(XJEventType eventType, OnEvent listener)
        {
            List<OnEvent> list;
            if (listeners.TryGetValue(eventType, out list))
            {
                list.Remove(listener);
            }
        }

        public void PostNotification(XJEventType eventType, object sender, EventArgs args)
        {
            List<OnEvent> list;
            if (listeners.TryGetValue(eventType, out list))
            {
                // Iterating over a copy lets a listener add or remove listeners during the call;
                // those changes apply from the next post.
                foreach (OnEvent listener in list.ToArray())
                {
                    listener(sender, args);
                }
            }
        }
    }
}
