// Stand-in for the LocalNotification plugin (Android local notifications): records what is scheduled and cancelled.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Scheduled
    {
        public int id;
        public long delayMs;
        public string title;
        public string message;
        public Color32 bgColor;
        public bool sound;
        public bool vibrate;
        public bool lights;
        public string bigIcon;
        public string soundName;
        public string channel;
    }

    // Test hook: the notifications still scheduled, by id.
    public static readonly Dictionary<int, Scheduled> Pending = new Dictionary<int, Scheduled>();

    // Test hook: every id passed to CancelNotification, in order.
    public static readonly List<int> Cancelled = new List<int>();

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Pending[id] = new Scheduled
        {
            id = id, delayMs = delayMs, title = title, message = message, bgColor = bgColor, sound = sound,
            vibrate = vibrate, lights = lights, bigIcon = bigIcon, soundName = soundName, channel = channel
        };
    }

    public static void CancelNotification(int id)
    {
        Cancelled.Add(id);
        Pending.Remove(id);
    }
}
