/*
 * Base for door-watching services. A subclass supplies StartWatch and StopService, and RunService
 * starts the watch. Each swipe is passed through DoMachineDoorChanged or OnMachineDoorChanged to
 * subscribers of MachineDoorChanged, and log lines go through the optional WriteLogHandler.
 * HardwareConfigs holds the controllers to watch and is only stored here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public abstract class DoorWatchHelper
    {
        public delegate void MachineDoorHandler(Entity.SwipeRecord rec);

        public delegate void WriteLogDelegate(string content, string detailMsg, LogCategory category);

        private MachineDoorHandler MachineDoorChangedEvent;

        private List<HardwareConfig> hardwareConfigs;

        private WriteLogDelegate writeLogHandler;

        public event MachineDoorHandler MachineDoorChanged
        {
            // Subscribing needs no lock: the combined delegate is swapped in only if the field
            // still holds the value read, and otherwise the loop retries with the new value, so a
            // concurrent add or remove is never lost.
            add
            {
                MachineDoorHandler current = MachineDoorChangedEvent;
                MachineDoorHandler expected;
                do
                {
                    expected = current;
                    MachineDoorHandler updated = (MachineDoorHandler)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref MachineDoorChangedEvent, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                // Removal uses the same compare-and-swap retry as add; removing a handler that was
                // never added leaves the list unchanged.
                MachineDoorHandler current = MachineDoorChangedEvent;
                MachineDoorHandler expected;
                do
                {
                    expected = current;
                    MachineDoorHandler updated = (MachineDoorHandler)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref MachineDoorChangedEvent, updated, expected);
                }
                while (current != expected);
            }
        }

        public List<HardwareConfig> HardwareConfigs
        {
            get => hardwareConfigs;
            set => hardwareConfigs = value;
        }

        public WriteLogDelegate WriteLogHandler
        {
            get => writeLogHandler;
            set => writeLogHandler = value;
        }

        public abstract void StopService();

        protected abstract void StartWatch();

        public virtual void RunService()
        {
            StartWatch();
        }

        protected virtual void OnMachineDoorChanged(Entity.SwipeRecord rec)
        {
            // Copying the field to a local first means that a handler removed on another thread
            // after the null check cannot make the call fail.
            MachineDoorHandler machineDoorChangedEvent = MachineDoorChangedEvent;
            if (machineDoorChangedEvent != null)
                machineDoorChangedEvent.Invoke(rec);
        }

        public void DoWriteLog(string content, string detailMsg, LogCategory category)
        {
            // Without a handler the log line is dropped silently.
            if (WriteLogHandler != null)
            {
                WriteLogHandler(content, detailMsg, category);
            }
        }

        public void DoMachineDoorChanged(Entity.SwipeRecord rec)
        {
            // Same local copy as OnMachineDoorChanged, but public, so code outside subclasses can
            // raise the event too.
            MachineDoorHandler machineDoorChangedEvent = MachineDoorChangedEvent;
            if (machineDoorChangedEvent != null)
                machineDoorChangedEvent(rec);
        }

        protected internal bool HasEventMachineDoorChanged()
        {
            // True when at least one handler is subscribed to MachineDoorChanged.
            return MachineDoorChangedEvent != null;
        }
    }
}
