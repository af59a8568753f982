/*
 * Turns door-controller swipe records into worker attendance rows, and pushes lists of valid card
 * numbers out to the door devices. DownloadFromDoor (in bulk) and RealTimeSave (one record) filter
 * the same way. They drop invalid cards, directions other than 1 (in) or 0 (out), and cards with
 * no worker master record. They then map direction 1 to CheckIn and 0 to CheckOut, and take the
 * channel name from GetCurrentDeviceName. Both do nothing when no worker-area door configs exist.
 * UploadToDoor runs UploadAreaDoor for each area that has configs and merges the per-area results
 * into one. The device family comes from GlobalData.DoorConfigType, with HK as the default when it
 * is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor;
using SYNEVAN.Utility;
using SYNEVAN.Utility.ServiceClient;

namespace SYNEVAN.Labor.MgtService.HardwareService
{
    //上传考勤和下载考勤
    public class AttendanceService
    {
        /// <summary>
        /// This static lock is shared by every call in the process. It makes one
        /// download-and-insert pass finish before another can start.
        /// </summary>
        private static object downloadLock = new object();
        /// <summary>
        /// 下载考勤
        /// </summary>
        /// <returns></returns>
        public static List<WorkerAttendance> DownloadFromDoor()
        {
            List<WorkerAttendance> ret = new List<WorkerAttendance>();
            //工人区域
            var workerAreaConfig = GlobalData.WorkerAreaDoorConfigs;

            // Every early exit returns this empty list. Callers get an empty list, not null, when
            // nothing was saved.
            if (workerAreaConfig.Count == 0) return ret;

            MachineDoorFactory doorFactory = new MachineDoorFactory(GlobalData.DoorConfigType ?? DoorType.HK);

            // When the factory reports that downloading is not allowed, the method returns before
            // any device is contacted and before the lock is taken.
            if (!doorFactory.AllowDownloadRecord)
            {
                return ret;
            }
            lock (downloadLock)
            {
                //从不同的设备上下载去数据
                var records = doorFactory.DownloadRecord(workerAreaConfig);

                // A null result from the devices is treated the same as no records.
                if (records == null)
                {
                    return ret;
                }

                var workerAttendanceService = ServiceHelper.GetService<WorkerAttendanceService>();

                foreach (var record in records)
                {
                    //无效卡跳过
                    if (record.f_IsInvalidCard) continue;

                    //入口1，出口0
                    if (record.f_InOut != 0 && record.f_InOut != 1) continue;

                    // Only records with a valid card, a direction of 1 (in) or 0 (out), and a
                    // worker found by card number become attendance entries.
                    var workerMasterService = ServiceHelper.GetService<WorkerMasterService>();

                    //工人档案必须存在
                    var model = workerMasterService.LoadWorkerMasterByCardNumber(record.f_CardNO + "");
                    // A card number that matches no worker is dropped without any log. The card
                    // number is turned into a string first, because the worker lookup is by
                    // string.
                    if (model == null) continue;

                    //根据读卡器序列号查询工人当前所在的进场通道
                    var currentDevice = GetCurrentDeviceName(record);

                    // Any f_InOut other than 1 maps to CheckOut; values other than 0 and 1 were
                    // skipped above.
                    var workerAttendance = new WorkerAttendance()
                    {
                        WorkerSysNo = model.SysNo,
                        WorkerName = model.WorkerName,
                        IDCardType = model.IDCardType,
                        IDCardNumber = model.IDCardNumber,
                        CheckTime = record.f_ReadDate,
                        CheckType = record.f_InOut == 1 ? CheckType.CheckIn : CheckType.CheckOut,
                        CheckChannel = currentDevice,
                        DataID = Guid.NewGuid().ToString()
                    };
                    //插入工人考勤数据
                    if (workerAttendanceService.InsertWorkerAttendance(workerAttendance) > 0)
                    {
                        // Only rows whose insert returned a positive value are added. The returned
                        // list can therefore be shorter than the number of accepted swipes.
                        ret.Add(workerAttendance);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Works out the channel name for a swipe. VidwayBarrier always gets a fixed name. For any
        /// other type, the record's controller serial number is matched against HardwareSN in
        /// DoorConfigs, and that config's DeviceName is used. The result is an empty string when
        /// nothing matches or the name is empty.
        /// </summary>
        private static string GetCurrentDeviceName(Entity.SwipeRecord record)
        {
            var ret = "";
            //比较 判断场景
            if (GlobalData.DoorConfigType == DoorType.VidwayBarrier)
            {
                ret = "磊盛闸机";
            }
            else if (GlobalData.DoorConfigs != null && GlobalData.DoorConfigs.Count > 0)
            {
                // If two configs share the same serial number, the first one in the list wins.
                var hardwareConfig = GlobalData.DoorConfigs.FirstOrDefault(c => c.HardwareSN == record.f_ControllerSN);
                if (hardwareConfig != null
                    && hardwareConfig.HardwareConfigValue != null
                    && !string.IsNullOrEmpty(hardwareConfig.HardwareConfigValue.DeviceName))
                {
                    ret = hardwareConfig.HardwareConfigValue.DeviceName;
                }
            }

            return ret;
        }


        /// <summary>
        /// 实时保存设备出入场记录
        /// </summary>
        /// <param name="record"></param>
        public static void RealTimeSave(Entity.SwipeRecord record)
        {
            //工人区域
            var workerAreaConfig = GlobalData.WorkerAreaDoorConfigs;

            // The single-record path applies the same rules as DownloadFromDoor. Each rejected
            // record simply returns, with no result and no exception.
            if (workerAreaConfig.Count == 0) return;

            MachineDoorFactory doorFactory = new MachineDoorFactory(GlobalData.DoorConfigType ?? DoorType.HK);

            List<WorkerAttendance> list = new List<WorkerAttendance>();

            //无效卡跳过
            if (record.f_IsInvalidCard) return;


            //入口1，出口0
            if (record.f_InOut != 0 && record.f_InOut != 1) return;

            var workerMasterService = ServiceHelper.GetService<WorkerMasterService>();

            //工人档案必须存在
            var model = workerMasterService.LoadWorkerMasterByCardNumber(record.f_CardNO + "");
            if (model == null) return;

            //根据读卡器序列号查询工人当前所在的进场通道
            var currentDevice = GetCurrentDeviceName(record);

            // The fields are built exactly as in DownloadFromDoor, so rows saved in real time and
            // rows saved by download look the same.
            var workerAttendance = new WorkerAttendance()
            {
                WorkerSysNo = model.SysNo,
                WorkerName = model.WorkerName,
                IDCardType = model.IDCardType,
                IDCardNumber = model.IDCardNumber,
                CheckTime = record.f_ReadDate,
                CheckType = record.f_InOut == 1 ? CheckType.CheckIn : CheckType.CheckOut,
                CheckChannel = currentDevice,
                DataID = Guid.NewGuid().ToString()
            };
            list.Add(workerAttendance);

            if (list.Count > 0)
            {
                var workerAttendanceService = ServiceHelper.GetService<WorkerAttendanceService>();
                foreach (var attendance in list)
                {
                    // The insert result is ignored here, unlike in DownloadFromDoor, so a failed
                    // insert goes unreported.
                    workerAttendanceService.InsertWorkerAttendance(attendance);
                }
            }
        }


        /// <summary>
        /// 上传考勤数据下设备
        /// </summary>
        public static DoorUploadResult UploadToDoor()
        {
            // Throws when no door system is configured at all. DoorConfigs must not be null at
            // this point.
            if (GlobalData.DoorConfigs.Count == 0)
            {
                throw new BusinessException(LangHelper.GetText("请到系统设置中添加已接入的门禁系统"), 0);
            }
            //工人区域卡号列表
            List<DoorUploadResult> results = new List<DoorUploadResult>();
            // An area with no configs keeps its default result. That result is added into allCount
            // but never added to results, so it can never count as a failure.
            DoorUploadResult workerAreaResult = new DoorUploadResult();
            DoorUploadResult lifeAreaResult = new DoorUploadResult();
            DoorUploadResult officeAreaResult = new DoorUploadResult();
            if (GlobalData.WorkerAreaDoorConfigs.Count > 0)
            {
                workerAreaResult = UploadAreaDoor(GlobalData.WorkerAreaDoorConfigs, DoorAreaType.WorkArea);
                results.Add(workerAreaResult);

            }
            if (GlobalData.LifeAreaDoorConfigs.Count > 0)
            {
                lifeAreaResult = UploadAreaDoor(GlobalData.LifeAreaDoorConfigs, DoorAreaType.LifeArea);
                results.Add(lifeAreaResult);
            }
            if (GlobalData.OfficeAreaDoorConfigs.Count > 0)
            {
                officeAreaResult = UploadAreaDoor(GlobalData.OfficeAreaDoorConfigs, DoorAreaType.OfficeArea);
                results.Add(officeAreaResult);
            }
            DoorUploadResult finalResult;
            // The counts are summed over all three areas. For example, work 10, life 0 (skipped)
            // and office 5 give a total of 15.
            int allCount = workerAreaResult.Count + lifeAreaResult.Count + officeAreaResult.Count;
            // FindAll returns an empty list when nothing failed. If any area failed, the final
            // result is failed, and the error messages are joined with commas in the order work,
            // life, office.
            List<DoorUploadResult> failedResults = results.FindAll(r => r.Success == false);
            if (failedResults == null || failedResults.Count == 0)
            {
                finalResult = new DoorUploadResult
                    {
                        Success = true,
                        Count = allCount,
                        ErrorMsg = ""
                    };
            }
            else
            {
                finalResult = new DoorUploadResult
                    {
                        Success = false,
                        Count = allCount,
                        ErrorMsg = string.Join(",", failedResults.Select(e => e.ErrorMsg).ToArray())
                    };
            }
            return finalResult;
        }




        /// <summary>
        /// Builds the card list for one area and sends it. The list holds workers whose area card
        /// is valid and who are currently on site. Card strings are parsed to long; values that
        /// cannot be parsed and values of zero are dropped. The list is then sorted and uploaded to
        /// all of the area's devices in one call.
        /// </summary>
        private static DoorUploadResult UploadAreaDoor(List<HardwareConfig> hardwareConfigs, DoorAreaType type)
        {
            MachineDoorFactory doorFactory = new MachineDoorFactory(GlobalData.DoorConfigType ?? DoorType.HK);
            List<WorkerDoorArea> workerDoorAreas = ServiceHelper.GetService<WorkerDoorAreaService>().QueryWorkerDoorAreaSummary(new WorkerDoorAreaFilter()
            {
                DoorArea = type,
                //区域有效卡
                CardStatus = CardStatus.Valid,
                //工人在场内
                CurrentStatus = CurrentStatus.On
            });
            List<string> cardNums = workerDoorAreas.Select(w => w.CardNumber).ToList();
            List<long> cardNumList = new List<long>();
            cardNums.ForEach(s =>
            {
                long cardNum = 0;
                // For example, "00123" becomes 123 and is kept, "0" parses but is dropped, and
                // "A1" or an empty string fails to parse and is skipped.
                if (long.TryParse(s, out cardNum))
                {
                    if (cardNum != 0)
                    {
                        cardNumList.Add(cardNum);
                    }
                }
            });
            //开通授权 从小到大排序
            cardNumList.Sort();

            DoorUploadResult result = new DoorUploadResult();
            //往设备上压数据
            if (cardNumList.Count > 0)
            {
                result = doorFactory.UploadFunction(hardwareConfigs, cardNumList);
            }
            else
            {
                // With no usable cards, the devices are not contacted and the result is a success
                // with a count of 0.
                result = new DoorUploadResult
                {
                    Success = true,
                    Count = 0,
                    ErrorMsg = ""
                };
            }
            return result;
        }
    }
}
