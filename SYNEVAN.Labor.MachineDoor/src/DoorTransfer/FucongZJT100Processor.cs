/*
 * Drives door controllers through the FCinfo library, creating a new FCinfo for each device call
 * and addressing the controller by its IP. A device reply counts as success when its text contains
 * the marker 成功. An upload first clears a controller's permissions with resetpower and then posts
 * the whole approved card list with postpowers. A download starts one task per controller, and
 * each task pulls records one at a time with startcontrol until the card field comes back blank.
 * The per-controller lists are merged once every task has finished; DownloadRecord then wipes each
 * non-empty device log, while DownloadRecordNew leaves it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fuconginto;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// 福宸ZJT-100复杂门设备的访问类
    /// </summary>
    public class FucongZJT100Processor : IDoorParser
    {
        /// <summary>
        /// 上传功能  
        /// 参数1：项目里所有的门禁  参数2 批准的工人的卡号
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <param name="cardNoList"></param>
        /// <returns></returns>
        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {

            // Success is true only when every gate took the cards; a failed gate is not
            // overwritten by a later success. Count is never set here.
            DoorUploadResult doorUploadResult = new DoorUploadResult();
            // With an empty hardwareConfigs list the loop never runs, and Success keeps whatever
            // value the DoorUploadResult constructor gave it.
            bool failed = false;

            //将卡号放入到数组
            string[] cardStr = cardNoList.Select(a => a.ToString()).ToArray();
            FCinfo fc;



            //循环设备
            foreach (var item in hardwareConfigs.AsParallel())
            {

                fc = new FCinfo();

                //先清除控制器上的权限
                string result = fc.resetpower(item.IP);

                if (result.Contains("成功"))
                {
                    //清除成功继续
                    string uploadResult = fc.postpowers(item.IP, cardStr, DateTime.Now.AddMonths(6).ToString("yyyy-MM-dd HH:mm:ss"));
                    // The expiry sent with the cards is six months after now, formatted yyyy-MM-dd
                    // HH:mm:ss. AddMonths clamps to the month's end, so an upload on the 31st of a
                    // month can expire on the 28th or 29th.
                    if (uploadResult.Contains("成功"))
                    {
                        //上传成功
                        doorUploadResult.Success = !failed;
                    }
                    else
                    {
                        doorUploadResult.Success = false;
                        failed = true;
                    }
                }
                else
                {
                    //失败返回
                    doorUploadResult.Success = false;
                    failed = true;
                }

            }

            return doorUploadResult;

        }

        /// <summary>
        /// 下载记录
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {

            List<Entity.SwipeRecord> ret = new List<Entity.SwipeRecord>();

            List<Task<List<Entity.SwipeRecord>>> tasks = new List<Task<List<Entity.SwipeRecord>>>();

            // If any task throws (for example a FormatException while converting a record),
            // WaitAll raises an AggregateException and no records are returned for any controller.
            foreach (var item in hardwareConfigs)
            {
                //开线程去跑，每个设备一个线程
                Task<List<Entity.SwipeRecord>> task = Task.Factory.StartNew(() =>
                {
                    // The loop variable is captured by each task. The private overload it calls
                    // also clears the device log after a non-empty read.
                    return DownloadRecord(item);
                });

                tasks.Add(task);
            }

            //等待所有线程返回数据
            Task.WaitAll(tasks.ToArray());

            // Results are appended in hardwareConfigs order, not in the order the tasks finish,
            // because tasks was filled in that order.
            foreach (var item in tasks)
            {
                ret.AddRange(item.Result);
            }

            return ret;
        }

        /// <summary>
        /// 下载记录
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public List<Entity.SwipeRecord> DownloadRecordNew(List<HardwareConfig> hardwareConfigs)
        {

            List<Entity.SwipeRecord> ret = new List<Entity.SwipeRecord>();

            List<Task<List<Entity.SwipeRecord>>> tasks = new List<Task<List<Entity.SwipeRecord>>>();

            foreach (var item in hardwareConfigs)
            {
                //开线程去跑，每个设备一个线程
                Task<List<Entity.SwipeRecord>> task = Task.Factory.StartNew(() =>
                {
                    // Same fan-out as DownloadRecord, but the private DownloadRecordNew overload
                    // never calls resetjl, so the records stay on the device.
                    return DownloadRecordNew(item);
                });

                tasks.Add(task);
            }

            //等待所有线程返回数据
            Task.WaitAll(tasks.ToArray());

            foreach (var item in tasks)
            {
                ret.AddRange(item.Result);
            }

            return ret;
        }

        /// <summary>
        /// 同步时间
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            FCinfo fc = new FCinfo();

            // Only the IP is passed; nothing in this method chooses the time value that is sent.
            string result = fc.updatetime(hardwareConfig.IP);
            if (result.Contains("成功"))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 能取记录
        /// </summary>
        public bool IsSupportDownload
        {
            get { return true; }
        }

        /// <summary>
        /// 下载记录
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        private List<Entity.SwipeRecord> DownloadRecord(HardwareConfig hardwareConfig)
        {
            List<Entity.SwipeRecord> answers = new List<Entity.SwipeRecord>();

            // Each startcontrol call yields one record as an array: [0] card number, [1] direction
            // text, [2] validity text, [3] read time. A blank card number ends the loop.
            while (true)
            {

                FCinfo fc = new FCinfo();
                string[] result = fc.startcontrol(hardwareConfig.IP);
                if (!string.IsNullOrWhiteSpace(result[0]))
                {

                    // For example, {"12345","进门","有",time} gives card 12345, f_InOut 1 and a valid
                    // card. Any other direction text gives 0, and any other validity text marks
                    // the card invalid. A non-numeric card or an unparseable time throws.
                    answers.Add(new Entity.SwipeRecord()
                    {
                        f_CardNO = Convert.ToInt64(result[0]),
                        f_InOut = result[1] == "进门" ? 1 : 0,   //1进门0 出门
                        f_ReadDate = Convert.ToDateTime(result[3]),
                        f_IsInvalidCard = result[2] == "有" ? false : true,
                        f_ControllerSN = hardwareConfig.HardwareSN
                    });

                }
                else
                {
                    break;
                }

            }
            // The log is cleared only when something was read. The bool returned by
            // DeleteBeforeRecord is ignored, so the records are returned even if the delete fails.
            if (answers.Count > 0)
            {
                //下载后删除记录
                DeleteBeforeRecord(hardwareConfig);

            }

            return answers;
        }

        /// <summary>
        /// 下载记录
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        private List<Entity.SwipeRecord> DownloadRecordNew(HardwareConfig hardwareConfig)
        {
            List<Entity.SwipeRecord> answers = new List<Entity.SwipeRecord>();

            while (true)
            {

                FCinfo fc = new FCinfo();
                string[] result = fc.startcontrol(hardwareConfig.IP);
                if (!string.IsNullOrWhiteSpace(result[0]))
                {

                    answers.Add(new Entity.SwipeRecord()
                    {
                        f_CardNO = Convert.ToInt64(result[0]),
                        f_InOut = result[1] == "进门" ? 1 : 0,   //1进门0 出门
                        f_ReadDate = Convert.ToDateTime(result[3]),
                        f_IsInvalidCard = result[2] == "有" ? false : true,
                        f_ControllerSN = hardwareConfig.HardwareSN
                    });



                }
                else
                {
                    break;
                }

            }

            // Returns the same record list as the private DownloadRecord, without calling
            // DeleteBeforeRecord.
            return answers;
        }

        /// <summary>
        /// 复位
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        private bool Reset(HardwareConfig hardwareConfig)
        {
            FCinfo fc = new FCinfo();
            string result = fc.reset(hardwareConfig.IP);
            if (result.Contains("成功"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 清权限
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public bool ClearnAuthorization(HardwareConfig hardwareConfig)
        {

            FCinfo fc = new FCinfo();
            // Issues the same resetpower call that UploadFunction uses as its first step, here
            // without posting any cards afterwards.
            string result = fc.resetpower(hardwareConfig.IP);
            if (result.Contains("成功"))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public bool DeleteBeforeRecord(HardwareConfig hardwareConfig)
        {
            FCinfo fc = new FCinfo();
            // resetjl is the command that the private DownloadRecord sends after a non-empty read.
            string result = fc.resetjl(hardwareConfig.IP);
            if (result.Contains("成功"))
            {
                return true;
            }
            return false;
        }
    }
}
