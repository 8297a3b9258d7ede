// Stand-in for the Steam client and its C# binding (Steamworks): a local client that is always running,
// keeps the achievements unlocked on this machine, and delivers callbacks the host posts. Not Valve's code.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public static class SteamAPI
    {
        internal static bool running;
        static readonly Queue<object> posted = new Queue<object>();

        /// <summary>
        /// Always succeeds in this stub; the real Init fails when no Steam client is running.
        /// </summary>
        public static bool Init()
        {
            running = true;
            Console.WriteLine("[steam] client started");
            return true;
        }

        public static void RunCallbacks()
        {
            while (running && posted.Count > 0)
            {
                object callback = posted.Dequeue();
                foreach (Delegate handler in Callbacks.handlers.ToArray())
                    if (handler.Method.GetParameters()[0].ParameterType == callback.GetType()) handler.DynamicInvoke(callback);
            }
        }

        public static void Shutdown()
        {
            running = false;
            Callbacks.handlers.Clear();
        }

        /// <summary>The host's side, not Steam's API: what the client would send, as Shift+Tab does for the overlay.</summary>
        public static void PostCallback<T>(T callback) => posted.Enqueue(callback);

        internal static void reset()
        {
            running = false;
            posted.Clear();
            Callbacks.handlers.Clear();
            SteamUserStats.achieved.Clear();
            SteamUserStats.set.Clear();
        }
    }

    static class Callbacks
    {
        internal static readonly List<Delegate> handlers = new List<Delegate>();
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        public static Callback<T> Create(DispatchDelegate func)
        {
            Callbacks.handlers.Add(func);
            return new Callback<T>();
        }
    }

    public static class SteamUser
    {
        /// <summary>The stand-in client's one local user.</summary>
        public static CSteamID GetSteamID() => new CSteamID(1);
    }

    public static class SteamUserStats
    {
        internal static readonly SortedSet<string> achieved = new SortedSet<string>();
        internal static readonly SortedSet<string> set = new SortedSet<string>();

        /// <summary>
        /// Posts no UserStatsReceived_t callback, unlike Steam.
        /// </summary>
        public static bool RequestUserStats(CSteamID user) => SteamAPI.running;

        public static bool SetAchievement(string name)
        {
            if (!SteamAPI.running) return false;
            set.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.running) return false;
            achieved.UnionWith(set);
            set.Clear();
            Console.WriteLine("[steam] achievements: " + string.Join(", ", achieved));
            return true;
        }

        public static bool GetAchievement(string name, out bool achievedIt)
        {
            achievedIt = achieved.Contains(name);
            return SteamAPI.running;
        }
    }
}
