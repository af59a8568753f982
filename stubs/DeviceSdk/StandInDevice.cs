// Stand-in support (no vendor code): the in-memory device that every door SDK stand-in in this
// assembly talks to instead of the network. One registry per SDK, keyed by serial or IP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DeviceSdk
{
    /// <summary>
    /// One swipe kept by a stand-in device.
    /// </summary>
    public class StandInSwipe
    {
        public long Card;
        public DateTime Time;
        public bool EnterIn;
        /// <summary>
        /// The device let the card through (card known, not expired, not refused).
        /// </summary>
        public bool Valid;
        public int Door;
    }

    /// <summary>
    /// A device of one SDK: its clock and swipe log. Get(key) puts the device on the network (or
    /// returns the one already there); the SDK classes reach only devices put there, so a key never
    /// passed to Get behaves as an unreachable device. Lock the device when touching its lists.
    /// </summary>
    public abstract class StandInDevice<T> where T : StandInDevice<T>, new()
    {
        private static readonly ConcurrentDictionary<string, T> devices = new ConcurrentDictionary<string, T>();

        public static T Get(string key)
        {
            return devices.GetOrAdd(key, k => new T { Key = k });
        }

        internal static T Find(string key)
        {
            T device;
            return key != null && devices.TryGetValue(key, out device) ? device : null;
        }

        public string Key { get; private set; }

        private TimeSpan offset;

        /// <summary>
        /// The device clock; setting it keeps it running from the value set.
        /// </summary>
        public DateTime Clock
        {
            get { return DateTime.Now + offset; }
            set { offset = value - DateTime.Now; }
        }

        public List<StandInSwipe> Swipes { get; } = new List<StandInSwipe>();

        /// <summary>
        /// Logs a swipe at the device clock unless a time is given, in whole seconds as devices keep it.
        /// </summary>
        protected StandInSwipe Log(long card, bool enterIn, bool valid, int door, DateTime? time)
        {
            DateTime at = time ?? Clock;
            var swipe = new StandInSwipe { Card = card, EnterIn = enterIn, Valid = valid, Door = door, Time = at.AddTicks(-(at.Ticks % TimeSpan.TicksPerSecond)) };
            lock (this)
            {
                Swipes.Add(swipe);
            }
            return swipe;
        }
    }
}
