/*
 * Polls the controllers every two seconds through System.Timers.Timer. Each tick reads the current
 * HardwareConfigs, downloads records with DownloadRecordNew and hands them one by one to
 * DoMachineDoorChanged. StartWatch must run before StopService has a timer to stop.
 */
using System;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using SYNEVAN.Labor.MachineDoor.Wiegand2002;
using System.Timers;


namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public class FucongZJT100WatchHelper : DoorWatchHelper
    {
        private readonly FucongZJT100Processor service = new FucongZJT100Processor();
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

        /// <summary>
        /// Each tick forwards every record downloaded in the batch, oldest first by read time.
        /// </summary>
        public void GetCard(Object source, ElapsedEventArgs e)
        {
            var configList = HardwareConfigs;
            var recordList = service.DownloadRecordNew(configList);
            // OrderBy sorts ascending by f_ReadDate; an empty download forwards nothing.
            foreach (Entity.SwipeRecord item in recordList.OrderBy(x => x.f_ReadDate))
            {
                DoMachineDoorChanged(item);
            }
        }



        protected override void StartWatch()
        {
            // AutoReset keeps the 2000 ms interval repeating; each StartWatch call builds a new
            // timer and hooks GetCard to it.
            monitor = new Timer(2000);
            monitor.Elapsed += GetCard;
            monitor.AutoReset = true;
            monitor.Enabled = true;
            monitor.Start();
        }
    }
}
