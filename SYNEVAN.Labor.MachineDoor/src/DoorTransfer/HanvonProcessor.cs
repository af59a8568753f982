/*
 * Talks to terminals through the FaceId client by sending text commands over TCP and reading their
 * text replies. Every device operation goes through ExecuteCommand, which opens a new client per
 * command, runs it with code page 936, passes the raw reply to an optional callback and disposes
 * the client. An upload copies employees from the host terminal to every non-host terminal. The
 * host's employees are exported to a local file, read back into a map from id to employee fields,
 * filtered by the approved card numbers, and then each door is wiped and refilled. A download
 * reads today's records from the door controllers, looks up workers by card number, and sets
 * validity and direction for each swipe.
 */
namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    using Com.FirstSolver.Splash;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.IO;
    using SYNEVAN.Labor.Entity;
    using System.Text.RegularExpressions;
    using SYNEVAN.Labor.DataAccess;

    /// <summary>
    /// 汉王终端工具类
    /// </summary>
    public class HanvonProcessor : IDoorParser
    {
        /// <summary>
        /// Code page 936 (GBK) is passed to every Execute call for encoding the command and
        /// decoding the reply.
        /// </summary>
        private const int DeviceCodePage = 936;
        private object obj = new object();
        /// <summary>
        /// Scratch file written by ExportEmployee and read by GetEmployeesInfo during
        /// UploadFunction. It sits in the application base directory and is overwritten on each
        /// export.
        /// </summary>
        private readonly string exportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "employees.bat");
        private readonly Dictionary<string, FaceId> clients = new Dictionary<string, FaceId>();
        /// <summary>
        /// 上传功能  
        /// 参数1：项目里所有的门禁  参数2 批准的工人的卡号
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <param name="cardNoList"></param>
        /// <returns></returns>
        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {
            string failed = string.Empty;
            bool success = true;
            // Non-host terminals receive employees; the first terminal flagged as host is the
            // source of employee data.
            IEnumerable<HardwareConfig> doors = hardwareConfigs.Where(x => x.IsHost == YesOrNo.否);//POS机
            HardwareConfig host = hardwareConfigs.FirstOrDefault(x => x.IsHost == YesOrNo.是);//主机
            // Without a host or without any door, nothing runs, and the result has Success true
            // and an empty ErrorMsg.
            if (host != null && doors.Any())
            {
                Dictionary<string, string> approvedEmps = new Dictionary<string, string>();
                // ExportEmployee is false when the host has no employees or cannot be reached, so
                // no file left from an earlier run is read and the upload fails.
                bool ret = ExportEmployee(host, exportPath);//导出员工
                success = ret;
                if (ret)
                {
                    Dictionary<string, string> exsitEmps = GetEmployeesInfo(exportPath);
                    if (exsitEmps.Any())
                    {
                        // Card numbers are matched as decimal strings against the ids from the
                        // export. A card missing on the host is only listed in ErrorMsg and does
                        // not make Success false. For example, missing cards 101 and 205 give
                        // "101,205" once the trailing comma is trimmed. A card listed twice that
                        // exists on the host makes the second approvedEmps.Add throw
                        // ArgumentException.
                        foreach (long no in cardNoList)
                        {
                            string key = no.ToString();
                            if (exsitEmps.ContainsKey(key))
                            {
                                string value = exsitEmps[key];
                                approvedEmps.Add(key, value);
                            }
                            else
                            {
                                failed = failed + key + ",";
                            }
                        }
                        // If none of the cards exist on the host, the doors are left untouched.
                        if (approvedEmps.Any())
                        {
                            foreach (HardwareConfig door in doors)
                            {
                                // Each door is wiped before the import so it ends up holding only
                                // approved employees. The &= keeps success false once any delete
                                // or import fails, but every remaining step still runs.
                                success &= DeleteAllEmployee(door);//先删除设备上所有的员工
                                foreach (KeyValuePair<string, string> emp in approvedEmps)
                                {
                                    // emp.Value is the id="..." text plus the remaining fields
                                    // captured by GetEmployeesInfo, which ImportEmployee wraps in
                                    // SetEmployee(...).
                                    success &= ImportEmployee(door, emp.Value);//再将指定卡号的员工导入设备
                                }
                            }
                        }
                    }
                }
            }
            // Success is false when the export, or a delete or import on any gate, failed.
            DoorUploadResult result = new DoorUploadResult()
            {
                Count = 0,
                Success = success,
                ErrorMsg = failed.TrimEnd(new char[] { ',' })
            };
            return result;
        }

        /// <summary>
        /// 下载记录
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public List<SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {

            // endTime is read once so that every controller is queried for the same window, from
            // local midnight today up to this moment.
            DateTime endTime = DateTime.Now;
            List<SwipeRecord> records = new List<SwipeRecord>();
            //只统计门禁控制器，先去除POOS机
            foreach (var item in hardwareConfigs)
            {
                if (item.HardwareConfigValue.DoorArea == DoorAreaType.门禁控制器)
                {
                    // GetRecord marks every record valid and inbound; both fields are overwritten
                    // in the loop below.
                    List<SwipeRecord> todayRecords = GetRecord(item, endTime, new DateTime(endTime.Year, endTime.Month, endTime.Day, 0, 0, 0));
                    if (todayRecords.Any())
                    {
                        records.AddRange(todayRecords);
                    }
                }
            }
            List<SwipeRecord> ret = new List<SwipeRecord>();


            //先分组，把相同卡放在一起
            var cardGroups = from f in records.OrderBy(f => f.f_ReadDate) group f by f.f_CardNO into g select g;

            //查出所有工人的基本信息，为了和下面的同卡进行关联
            List<string> cardNumbers = records.Select(a => a.f_CardNO.ToString()).Distinct().ToList();
            List<WorkerMaster> workers = new List<WorkerMaster>();
            // The worker lookup runs only when at least one record exists.
            if (cardNumbers.Count > 0)
            {
                workers = WorkerMasterDA.GetWorkerMasterByCardNumber(cardNumbers);
            }

            foreach (var item in cardGroups)
            {
                List<SwipeRecord> cardRecords = item.ToList();
                //同卡记录中时间最小的为进门(方向 1) 其余的都是（方向 0）

                //取当前记录的工人档案
                WorkerMaster workermaster = workers.Where(a => a.CardNumber == cardRecords.First().f_CardNO.ToString()).FirstOrDefault();

                for (short i = 0; i < cardRecords.Count; i++)
                {
                    // A card is valid only for a worker who has an EntryTime, no ExitTime, and a
                    // CardStatus that is set and is neither 从未考勤 nor 出场退卡. The same verdict
                    // applies to every swipe of the card.
                    if (workermaster != null)
                    {
                        //判断工人是否能出入场
                        var allowed = workermaster.ExitTime == null
                                && workermaster.EntryTime != null
                                && workermaster.CardStatus != CardStatus.从未考勤
                                && workermaster.CardStatus != CardStatus.出场退卡
                                && workermaster.CardStatus.HasValue;

                        if (!allowed)
                        {
                            cardRecords[i].f_IsInvalidCard = true;
                        }
                        else
                        {
                            cardRecords[i].f_IsInvalidCard = false;
                        }
                    }
                    else
                    {
                        cardRecords[i].f_IsInvalidCard = true;
                    }
                    if (i == 0)
                    {
                        cardRecords[0].f_InOut = 1;
                    }
                    else
                    {
                        cardRecords[i].f_InOut = 0;
                    }

                    // ret follows card-group order, and time order within each group, rather than
                    // one overall time order.
                    ret.Add(cardRecords[i]);
                }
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
            DateTime time = DateTime.Now;
            // Local date and time go in separate quoted fields, for example time="08:05:09" for a
            // call made at 08:05:09.
            string cmd = "SetDateTime(date=\"" + time.ToString("yyyy-MM-dd") + "\" time=\"" + time.ToString("HH:mm:ss") + "\") ";
            return ExecuteCommand(hardwareConfig, cmd);
        }

        #region 网络通讯


        public bool IsSupportDownload
        {
            get { return true; }
        }

        [Obsolete("这个方法设备不支持，请调用DeleteBeforeRecord")]
        public bool DeleteRecord(HardwareConfig hardwareConfig, DateTime beginTime, DateTime endTime)
        {
            string start_time = beginTime.ToString("yyyy-MM-dd HH:mm:ss");
            string end_time = endTime.ToString("yyyy-MM-dd HH:mm:ss");
            string cmd = string.Format("DeleteRecord(start_time=\"{0}\" end_time=\"{1}\")", start_time, end_time);
            return ExecuteCommand(hardwareConfig, cmd);
        }

        public bool DeleteBeforeRecord(HardwareConfig hardwareConfig, DateTime beginTime)
        {
            // The format yyyy-M-d sends only the date, without leading zeros; the ninth of March
            // gives month 3 and day 9.
            string start_time = beginTime.ToString("yyyy-M-d");//因为设备年-月-日时分秒是一个整体，要么都可以，要么都不可以
            string cmd = string.Format("DeleteBeforeRecord(start_time=\"{0}\" )", start_time);
            return ExecuteCommand(hardwareConfig, cmd);
        }

        /// <summary>
        /// 删除员工
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteEmployeeById(HardwareConfig hardwareConfig, string empId)
        {
            // An empty id counts as nothing to delete, so it returns true without contacting the
            // device.
            if (string.IsNullOrEmpty(empId))
            {
                return true;
            }
            else
            {
                string cmd = string.Format("DeleteEmployee(id=\"{0}\")", empId);
                return ExecuteCommand(hardwareConfig, cmd);
            }
        }

        public void DeleteEmployee(HardwareConfig hardwareConfig, List<string> empIds)
        {
            // The results of the single deletes are discarded, and a null empIds list throws.
            if (empIds.Any())
            {
                foreach (string item in empIds)
                {
                    DeleteEmployeeById(hardwareConfig, item);
                }
            }
        }


        /// <summary>
        /// 删除所有员工
        /// </summary>
        /// <param name="ids"></param>
        public bool DeleteAllEmployee(HardwareConfig hardwareConfig)
        {
            string localcmd = "DeleteAllEmployee()";
            return ExecuteCommand(hardwareConfig, localcmd);
        }

        /// <summary>
        /// 导出员工
        /// </summary>
        /// <param name="ids"></param>
        public bool ExportEmployee(HardwareConfig hardwareConfig, string exportFile)
        {
            List<string> ids = GetAllEmployeeId(hardwareConfig);

            // When there are no ids, or the id query failed (null), nothing is exported and this
            // returns false, as it does when no employee could be read.
            if (ids == null || !ids.Any())
            {
                return false;
            }
            // Ids whose GetEmployee reply is empty are dropped, so infos can be smaller than ids.
            // When it ends up empty, false is returned before the old file is touched.
            Dictionary<string, string> infos = GetEmployees(hardwareConfig, ids);

            if (!infos.Any())
            {
                return false;
            }

            if (File.Exists(exportFile))
            {
                File.Delete(exportFile);
            }

            // Each raw GetEmployee reply is written on its own line in UTF-8, which is the
            // encoding GetEmployeesInfo reads back.
            using (StreamWriter sw = new StreamWriter(exportFile, false, Encoding.UTF8))
            {
                foreach (KeyValuePair<string, string> item in infos)
                {
                    sw.WriteLine(item.Value);
                }
            }

            return true;
        }
        /// <summary>
        /// 导出的全部员工信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetEmployeesInfo(string filePath)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            string content = null;
            using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
            {
                content = sr.ReadToEnd();//导出文件中一行对应设备上一个员工的全部信息
            }
            if (!string.IsNullOrEmpty(content))
            {
                // Group 2 is the alphanumeric id and group 1 runs from id= up to the closing
                // parenthesis. For example, Return(result="success" id="123" name="A") gives key
                // 123 and value id="123" name="A". A repeated id makes ret.Add throw.
                string pattern = "Return[(]result=\"success\"\\s+(id=\"([a-z|A-Z|0-9]+)\"\\s+[^)]+)[)]";
                MatchCollection matchs = Regex.Matches(content, pattern);
                foreach (Match match in matchs)
                {
                    ret.Add(match.Groups[2].Value, match.Groups[1].Value);
                }
            }
            return ret;
        }
        /// <summary>
        /// 导入员工
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool ImportEmployee(HardwareConfig hardwareConfig, string item)
        {
            string cmd = String.Format("SetEmployee({0})", item);
            return ExecuteCommand(hardwareConfig, cmd);
        }
        /* <summary>
         * <summary> 
         * 取考勤 config 获取考勤的硬件的配置
         * endTime 取考勤截至的时间点
         * starTime 指定时间
         * </summary>
         * <param name="config"></param>
         * <param name="endTime"></param>
         * <param name="starTime"></param>
         * <returns></returns>
         */
        public List<SwipeRecord> GetRecord(HardwareConfig config, DateTime endTime, DateTime? starTime = null)
        {
            List<SwipeRecord> records = new List<SwipeRecord>();

            string end_time = endTime.ToString("yyyy-MM-dd HH:mm:ss");
            // Without starTime, only end_time is sent in the command.
            string start_time = starTime == null ? "" : starTime.Value.ToString("yyyy-MM-dd HH:mm:ss");

            string cmd;
            if (string.IsNullOrEmpty(start_time))
            {
                cmd = string.Format("GetRecord(end_time=\"{0}\")", end_time);
            }
            else
            {
                cmd = string.Format("GetRecord(start_time=\"{0}\" end_time=\"{1}\")", start_time, end_time);
            }

            // The bool from ExecuteCommand is not checked. Any non-empty reply is parsed, and a
            // SocketException skips the callback and yields an empty list.
            bool ret = ExecuteCommand(config, cmd,
                (answer) =>
                {
                    if (!string.IsNullOrEmpty(answer))
                    {
                        // Each record block starts at time= and runs to the line end plus any
                        // photo entries. A record whose id is not a card number (letters, or out
                        // of the uint range) is skipped.
                        string regex = @"\b(time=.+\r\n(?:photo=""[^""]+"")*)";
                        MatchCollection matchs = Regex.Matches(answer, regex);
                        foreach (Match match in matchs)
                        {
                            string innerAnswer = match.Groups[1].Value;
                            uint id;
                            if (!uint.TryParse(FaceId_Item.GetKeyValue(innerAnswer, "id"), out id)) continue;
                            records.Add(new SwipeRecord()
                            {
                                f_CardNO = id,
                                f_ControllerSN = config.HardwareSN,
                                f_ReadDate = Convert.ToDateTime(FaceId_Item.GetKeyValue(innerAnswer, "time")),
                                f_IsInvalidCard = false,
                                f_InOut = 1
                            });
                        }
                    }
                });
            return records;
        }
        /// <summary>
        /// 获取所有员工Id
        /// </summary>
        /// <returns></returns>
        private List<string> GetAllEmployeeId(HardwareConfig hardwareConfig)
        {
            // ret stays null when no reply arrives (after a SocketException), and ExportEmployee
            // treats that as failure. Otherwise ret holds the value of every reply item named id.
            List<string> ret = null;
            string cmd = "GetEmployeeID()";
            ExecuteCommand(hardwareConfig, cmd, (answer) =>
            {
                FaceId_Item[] items = FaceId_Item.GetAllItems(answer);
                ret = items.Where(x => x.Name.Equals("id")).Select(x => x.Value).ToList();
            });
            return ret;
        }
        /// <summary>
        /// 取一个员工
        /// </summary>
        /// <param name="id"></param>
        public void GetEmployeeById(HardwareConfig hardwareConfig, string id, Action<string> callBack)
        {
            // With an empty id, the callback is never invoked.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            string cmd = string.Format("GetEmployee(id=\"{0}\")", id);
            ExecuteCommand(hardwareConfig, cmd, (answer) =>
            {
                if (callBack != null)
                {
                    callBack.Invoke(answer);
                }
            });
        }

        /// <summary>
        /// 取员工信息
        /// </summary>
        /// <param name="faceId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetEmployees(HardwareConfig hardwareConfig, List<string> ids)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            if (ids == null || !ids.Any())
            {
                return infos;
            }

            foreach (string id in ids)
            {
                GetEmployeeById(hardwareConfig, id, (answer) =>
                {
                    if (!string.IsNullOrEmpty(answer))
                    {
                        // The callback runs synchronously inside ExecuteCommand, so infos is
                        // filled in the order of ids. A repeated id makes Add throw
                        // ArgumentException.
                        infos.Add(id, answer);
                    }
                });
            }
            return infos;
        }

        public bool ExecuteCommand(HardwareConfig hardwareConfig, string cmd, Action<string> callBack = null)
        {
            // A null config or an empty command returns false without opening a connection.
            if (hardwareConfig == null || string.IsNullOrEmpty(cmd))
            {
                return false;
            }

            FaceId client = null;
            bool ret = false;
            try
            {
                // Each command gets its own connection on TCP port 9922, which the finally block
                // disposes.
                client = new FaceId(hardwareConfig.IP, 9922);//TCP 9922
                client.SecretKey = "";
                string answer;
                FaceId_ErrorCode code = client.Execute(cmd, out answer, DeviceCodePage);//将问题发送给设备执行
                // ret reflects only the error code. The callback still receives whatever answer
                // text came back when the code is not Succeed.
                ret = code == FaceId_ErrorCode.Succeed;
                if (callBack != null)
                {
                    callBack.Invoke(answer);
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                //异常处理 只可能是超时 无法连接
            }
            finally
            {
                if (client != null)
                {
                    client.Dispose();
                }
            }
            // After a SocketException, ret stays false and the callback is skipped. Any other
            // exception propagates after the client is disposed.
            return ret;
        }
        #endregion
    }
}
