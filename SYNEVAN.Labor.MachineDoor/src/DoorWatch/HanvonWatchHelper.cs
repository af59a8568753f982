/*
 * Polls the configured controllers every two seconds and forwards only the newest downloaded
 * record of each tick to DoMachineDoorChanged; older records from the same batch are not
 * forwarded.
 */
using System;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using System.Timers;


namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public class HanvonWatchHelper : DoorWatchHelper
    {
        private readonly object obj = new object();
        private HanvonProcessor service = new HanvonProcessor();
        private const int SpeedRate = 2;

        private Timer monitor;

        /// <summary>
        /// The timer keeps running while any handler is still subscribed.
        /// </summary>
        public override void StopService()
        {
            if (monitor != null && !HasEventMachineDoorChanged())
            {
                monitor.Elapsed -= GetCard;
                monitor.Stop();
            }
        }

        public void GetCard(Object source, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads, so a tick can start while
            // the previous one is still downloading; the lock makes ticks run one at a time.
            lock (obj)
            {
                var configList = HardwareConfigs;
                var recordList = service.DownloadRecord(configList);
                if (recordList.Any())
                {
                    // Any() was checked above, so FirstOrDefault returns a record here and never
                    // null.
                    Entity.SwipeRecord item = recordList.OrderByDescending(x => x.f_ReadDate).FirstOrDefault();
                    DoMachineDoorChanged(item);
                }
            }
        }

        protected override void StartWatch()
        {
            monitor = new Timer(2000);
            monitor.Elapsed += GetCard;
            monitor.AutoReset = true;
            monitor.Enabled = true;
            monitor.Start();
        }
    }
}
