using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Data
{
    // The notices the game shows the player in turn; a notice may lead to a menu.
    public class NotificationQueue
    {
        public struct Message
        {
            public enum Cause { Quest }
            public enum Times { Once }

            public Cause cause;
            public Times times;
            public string textureName;
            public string title;
            public string connectionTitle;
            public Action connectionCallback;
        }

        // The menus a notice can open; the last one asked for.
        public class MenuAccess
        {
            public string openedMenu;

            public void MenuOn_Inventory()
            {
                openedMenu = "Inventory";
            }
        }

        public static NotificationQueue _instance;
        public static NotificationQueue Get() => _instance ?? (_instance = new NotificationQueue());

        static NotificationQueue()
        {
            EngineLoop.AddReset(() => _instance = null);
        }

        public List<Message> messages = new List<Message>();
        public MenuAccess menu = new MenuAccess();

        // A notice shown once is not queued again while it waits.
        public void Add(Message inMessage)
        {
            if (inMessage.times == Message.Times.Once && messages.Exists(x => x.title == inMessage.title))
                return;
            messages.Add(inMessage);
        }
    }

    public static class NotificationQueueUI
    {
        public const string CurrencyTextureName = "Currency";
    }
}
