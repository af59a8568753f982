/*
 * Chooses one IDoorParser implementation from the DoorType given to the constructor and forwards
 * upload, download and clock sync to it, checking first that a parser exists and devices are
 * configured. After a download it runs a vendor-specific step per device so the same records are
 * not read again. It also owns one static DoorWatchHelper shared by every factory instance. The
 * first StartWatch builds and runs it for that factory's door type, later calls only add handlers,
 * and StopWatch removes a handler and discards the helper once none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.AopuConnector;
using SYNEVAN.Labor.MachineDoor.DoorTransfer;
using SYNEVAN.Utility;
using SYNEVAN.Labor.MachineDoor.DoorWatch;

namespace SYNEVAN.Labor.MachineDoor
{
    public class MachineDoorFactory
    {
        /// <summary>
        /// 初始化门禁系统
        /// </summary>
        /// <param name="doorType"></param>
        public MachineDoorFactory(DoorType doorType)
        {
            this.doorType = doorType;
            // A DoorType without a case leaves m_IDoorParser null, which CheckDoorTypeIsSetup
            // turns into a BusinessException on the methods that call it.
            switch (doorType)
            {
                case DoorType.WiegandDoor: m_IDoorParser = new WiegandProcessor();
                    break;
                case DoorType.Aopu: m_IDoorParser = new AopuProcessor(); break;
                case DoorType.Wiegand2002: m_IDoorParser = new  Wiegand2002Processor(); break;
                case DoorType.WCommUdp: m_IDoorParser = new WCommUdpProcessor(); break;
                case DoorType.Hanvon: m_IDoorParser = new HanvonProcessor(); break;
                case DoorType.Leisheng: m_IDoorParser = new LeiShengProcess(); break;
                case DoorType.FucongZJT100: m_IDoorParser = new FucongZJT100Processor(); break;
            }
        }
        /// <summary>
        /// 定义为IDoorParser
        /// </summary>
        private readonly IDoorParser m_IDoorParser = null;
        /// <summary>
        /// 目前做所有的门禁上传设备操作
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <param name="cardno"></param>
        /// <returns></returns>
        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardno)
        {
            // Throws before contacting any device when the parser is missing or hardwareConfigs is
            // null or empty.
            CheckDoorTypeIsSetup(hardwareConfigs);
            return m_IDoorParser.UploadFunction(hardwareConfigs, cardno);
        }
        /// <summary>
        /// 读取、删除 刷卡记录
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {
            CheckDoorTypeIsSetup(hardwareConfigs);
            List<Entity.SwipeRecord> list = m_IDoorParser.DownloadRecord(hardwareConfigs);
            // A null list (Aopu) or an empty one skips the cleanup and is returned unchanged.
            if (list != null && list.Any())
            {
                // Records are grouped by controller serial string and matched to configs by equal
                // HardwareSN, so in the first two branches a group with no matching config is
                // skipped.
                var sncollection = list.GroupBy(x => x.f_ControllerSN);

            
                // Wiegand2002 stores its read position, WCommUdp deletes records by count, and
                // Hanvon deletes records before now; other parser types get no step here.
                if (m_IDoorParser is Wiegand2002Processor)
                {
                    var processor = m_IDoorParser as Wiegand2002Processor;
                    foreach (var sn in sncollection)
                    {
                        // The highest record index read from the device is stored as its read
                        // position; for indexes 12, 15 and 13 the value passed is 15.
                        int index = sn.ToList().Max(x => x.f_Index);
                        var CurrentHardwareConfig = hardwareConfigs.FirstOrDefault(x => x.HardwareSN == sn.Key);
                        if (CurrentHardwareConfig != null)
                        {
                            processor.SetReadRecord(index, CurrentHardwareConfig);
                        }
                    }
                }
                else if (m_IDoorParser is WCommUdpProcessor)
                {
                    var processor = m_IDoorParser as WCommUdpProcessor;
                    foreach (var sn in sncollection)
                    {
                        var CurrentHardwareConfig = hardwareConfigs.FirstOrDefault(x => x.HardwareSN == sn.Key);
                        if (CurrentHardwareConfig != null)
                        {
                            // The number of records read from that device is passed, for example 4
                            // for a group of four records.
                            processor.DeleteRecord(CurrentHardwareConfig, sn.Count());
                        }
                    }
                }
                else if (m_IDoorParser is HanvonProcessor)
                {
                    var processor = m_IDoorParser as HanvonProcessor;
                    // 华旺X8 当硬件内没有记录时会自动删除所有的刷卡记录。  
                    foreach (var sn in sncollection)
                    {
                        var CurrentHardwareConfig = hardwareConfigs.FirstOrDefault(x => x.HardwareSN == sn.Key);
                        //经确认要起到删除记录的作用，需要在下一次下载记录时才能达到，必须删除最近的一条记录
                        processor.DeleteBeforeRecord(CurrentHardwareConfig,DateTime.Now);
                    }
                }
                // 中控的直接通过 sdk清除相应的记录，下次通过 ReadNewRecord 就不会读取出来了
                // Aopu  清空记录没有作用。
            }

            return list;
        }
        /// <summary>
        /// 同步门禁设备时间
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public bool SyncTime(List<HardwareConfig> hardwareConfigs)
        {
            CheckDoorTypeIsSetup(hardwareConfigs);
            // Only the first config is synced; the other entries are not used.
            return m_IDoorParser.SyncTime(hardwareConfigs[0]);
        }
        /// <summary>
        /// 同步门禁设备时间
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            // Unlike the list overload, this does not call CheckDoorTypeIsSetup.
            return m_IDoorParser.SyncTime(hardwareConfig);
        }
        /// <summary>
        /// 是否支持下载刷卡记录
        /// </summary>
        public bool AllowDownloadRecord
        {
            get { return m_IDoorParser.IsSupportDownload; }
        }
        /// <summary>
        /// 获得门禁类型
        /// </summary>
        public DoorType GetDoorType
        {
            get
            {
                return doorType;
            }
        }
        /// <summary>
        /// A missing parser and a null or empty device list both produce the same message, asking
        /// to add a connected access system in settings.
        /// </summary>
        private void CheckDoorTypeIsSetup(List<HardwareConfig> hardwareConfigs)
        {
            if (m_IDoorParser == null || hardwareConfigs == null || hardwareConfigs.Count == 0)
                throw new BusinessException(LangHelper.GetText("请到系统设置中添加已接入的门禁系统"),0);
        }
        #region doorwatch

        /// <summary>
        /// Static, so one helper serves every factory instance. Its door type and hardware configs
        /// come from the first StartWatch and stay until the last handler is removed, even if later
        /// calls pass other configs.
        /// </summary>
        private static DoorWatchHelper doorWatchHelper = null;
        private readonly DoorType doorType;

        /// <summary>
        /// 开启监视程序
        /// 闸机：需要构造出IPAddress
        /// </summary>
        public void StartWatch(List<HardwareConfig> hardwareConfigs, DoorWatchHelper.MachineDoorHandler eventHandler)
        {
            // A string literal is interned, so StartWatch and StopWatch lock on the same object
            // across all instances.
            lock ("MachineDoorFactory.doorWatchHelper") // 只运行一个 DoorWatchHelper
            {
                if (doorWatchHelper == null)
                {
                    switch (doorType)
                    {
                        case DoorType.WiegandDoor:
                            doorWatchHelper = new WiegandDoorWatchHelper();
                            break;
                        case DoorType.Aopu:
                            doorWatchHelper = new AopuDoorWatchHelper();
                            break;
                        case DoorType.Wiegand2002:
                            doorWatchHelper = new Wiegand2002DoorWatchHelper();
                            break;
                        case DoorType.WCommUdp:
                            doorWatchHelper = new WCommUdpDoorHelper();
                            break;
                        case DoorType.Hanvon:
                            doorWatchHelper = new HanvonWatchHelper();
                            break;
                        case DoorType.Leisheng:
                            doorWatchHelper = new LeishengWatchHelper();
                            break;
                        case DoorType.FucongZJT100:
                            doorWatchHelper = new FucongZJT100WatchHelper();
                            break;
                        // An unsupported type throws before doorWatchHelper is assigned, so the
                        // next StartWatch tries again from scratch.
                        default: throw new NotSupportedException("not support door type:" + doorType.ToString());
                    }
                    doorWatchHelper.HardwareConfigs = hardwareConfigs;

                    // 开始监听
                    doorWatchHelper.RunService();
                }

                // Removing before adding keeps a handler subscribed at most once when StartWatch
                // is called again with the same handler.
                doorWatchHelper.MachineDoorChanged -= eventHandler;
                doorWatchHelper.MachineDoorChanged += eventHandler;
            }
        }
        /// <summary>
        /// 如果只有一个继承WatchBase的实例，结束监视程序
        /// </summary>
        public void StopWatch(DoorWatchHelper.MachineDoorHandler eventHandler)
        {
            // Does nothing if no watch is running (before any StartWatch, or after the last StopWatch).
            lock ("MachineDoorFactory.doorWatchHelper") // 只运行一个
            {
                if (doorWatchHelper == null) return;
                doorWatchHelper.MachineDoorChanged -= eventHandler;
                // 阻塞线程；仍有订阅者时监视继续
                doorWatchHelper.StopService();
                // 没有订阅者时，下次 StartWatch 重新创建并启动 DoorWatchHelper
                if (!doorWatchHelper.HasEventMachineDoorChanged())
                    doorWatchHelper = null;
            }
        }
        #endregion
    }
}
