/*
 * Polls the configured controllers every two seconds with Wiegand2002Processor and forwards only
 * the newest downloaded record of each tick to DoMachineDoorChanged.
 */
using System;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using System.Timers;


namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public class Wiegand2002DoorWatchHelper : DoorWatchHelper
    {
        private readonly Wiegand2002Processor service = new Wiegand2002Processor();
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
            var configList = HardwareConfigs;
            var recordList = service.DownloadRecord(configList);

            if (recordList.Any())
            {
                // Descending order by f_ReadDate makes the first element the latest swipe, and
                // Any() guarantees it is not null. Other records from the same batch are not
                // forwarded.
                Entity.SwipeRecord item = recordList.OrderByDescending(x => x.f_ReadDate).FirstOrDefault();
                DoMachineDoorChanged(item);
            }
        }

        protected override void StartWatch()
        {
            // AutoReset set to true repeats the tick every 2000 ms until StopService stops the
            // timer.
            monitor = new Timer(2000);
            monitor.Elapsed += GetCard;
            monitor.AutoReset = true;
            monitor.Enabled = true;
            monitor.Start();
        }
    }
}
