using System;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using SYNEVAN.Labor.MachineDoor.Wiegand2002;
using System.Timers;


namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public class WCommUdpDoorHelper : DoorWatchHelper
    {
        private readonly WCommUdpProcessor service = new WCommUdpProcessor();
        private const int SpeedRate = 4;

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

        protected override void StartWatch()
        {
            // Polls every 4 seconds, slower than the other polled controllers.
            monitor = new Timer(4000);
            monitor.Elapsed += GetCard;
            monitor.AutoReset = true;
            monitor.Enabled = true;
            monitor.Start();
        }

        private void GetCard(Object source, ElapsedEventArgs e)
        {
            var configList = HardwareConfigs;
            var recordList = service.DownloadRecord(configList);
            if (recordList.Any())
            {
                // Only the most recent record by read time is forwarded each tick; the rest stay on
                // the controller for the download job.
                DoMachineDoorChanged(recordList.OrderByDescending(x => x.f_ReadDate).FirstOrDefault());
            }
        }
    }
}
