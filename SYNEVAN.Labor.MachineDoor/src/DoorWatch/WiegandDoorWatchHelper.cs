/*
 * Watches Wiegand controllers in real time through one wgWatchingService. StartWatch tests each
 * configured device by syncing its clock and registers the ones that answer in the service's
 * controller map, keyed by serial number. Each message from the service is parsed into a swipe
 * record, filtered against that map, converted to Entity.SwipeRecord and raised through
 * DoMachineDoorChanged. StopService stops the service only once no MachineDoorChanged subscribers
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WG3000_COMM.Core;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MachineDoor.DoorWatch
{
    public class WiegandDoorWatchHelper : DoorWatchHelper
    {
        private wgWatchingService watching;

        /// <summary>
        /// 结束监视程序
        /// </summary>
        public override void StopService()
        {
            if (watching != null)
            {
                // 作为其它 HardwareConfigs 的服务，不能随便停止
                if (!HasEventMachineDoorChanged())
                    watching.StopWatch();
            }
        }

        /// <summary>
        /// 开始监视程序
        /// </summary>
        protected override void StartWatch()
        {
            var factory = new MachineDoorFactory(DoorType.WiegandDoor);
            var hardwareConfigs = base.HardwareConfigs;
            if (hardwareConfigs.Count <= 0)
                return;

            // 开始监视程序
            if (watching == null)
            {
                // Created and subscribed only once, so later StartWatch calls reuse the service
                // without attaching the handler twice.
                watching = new wgWatchingService();
                watching.EventHandler += new OnEventHandler(Watching_EventHandler);
            }
            wgMjController mjController;
            var watchingController = new Dictionary<int, wgMjController>();
            // 同步时间以测试各个设备连接是否正常
            foreach (var item in hardwareConfigs)
            {
                // A device whose clock cannot be set is logged as abnormal and left out of the
                // watch map.
                bool isTimeRight = factory.SyncTime(item);
                if (!isTimeRight)
                {
                    DoWriteLog(string.Format("闸机异常{0}", item.DeviceName), string.Empty,LogCategory.门禁操作);
                }
                else
                {
                    int sn;
                    if (int.TryParse(item.HardwareSN.ToString(), out sn))
                    {
                        mjController = new wgMjController();
                        mjController.ControllerSN = sn;
                        // Dictionary.Add throws if two configs share a serial number.
                        watchingController.Add(mjController.ControllerSN, mjController);
                    }
                }
            }

            if (watchingController.Count > 0)
            {
                watching.WatchingController = watchingController; //在验证序列号设备
            }
            else
            {
                watching.WatchingController = null; // 没有符合条件的控制器
            }
        }

        private void Watching_EventHandler(string message)
        {
            var mjSwipRecord = new wgMjControllerSwipeRecord(message); // 获取刷卡记录
            // Messages that parse to serial 0 are ignored, and those from controllers not
            // registered in StartWatch are dropped.
            if (mjSwipRecord.ControllerSN != 0)
            {
                if (!watching.WatchingController.ContainsKey((int)mjSwipRecord.ControllerSN))
                {
                    return;
                }

                // 将其转换成统一的格式。
                Entity.SwipeRecord record = ConvertWGWSwipRecord(mjSwipRecord);
                // 将转换后的刷卡记录，触发刷卡数据处理事件
                DoMachineDoorChanged(record);
            }
        }

        /// <summary>
        /// The read time is when the message is handled here, not a device timestamp, and no door
        /// number is set, unlike WiegandProcessor.DownloadRecord.
        /// </summary>
        private Entity.SwipeRecord ConvertWGWSwipRecord(wgMjControllerSwipeRecord rec)
        {
            return new Entity.SwipeRecord
            {
                f_InOut = rec.IsEnterIn ? 1 : 0,
                f_CardNO = rec.CardID,
                f_ControllerSN = rec.ControllerSN.ToString(),
                f_IsInvalidCard = rec.eventCategory != 0,
                f_ReadDate = DateTime.Now
            };
        }
    }
}
