/*
 * Drives Wiegand controllers through the WG3000_COMM library, addressing each device by its serial
 * number parsed as an int on port 60000. UploadFunction builds one privilege DataTable from the
 * card list, keeping only strictly ascending numbers, and uploads that same table to every device.
 * SyncTime sets one controller's clock, and DownloadRecord reads each device's swipe records and
 * maps them to Entity.SwipeRecord. The methods share no state; each creates its own library
 * objects.
 */
using System;
using System.Collections.Generic;
using WG3000_COMM.Core;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// 韦根门禁
    /// </summary>
    public class WiegandProcessor : IDoorParser
    {
        /// <summary>
        /// 上传门禁 
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <param name="cardNoList"></param>
        /// <returns></returns>
        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {
            DoorUploadResult result = new DoorUploadResult() { Success = false };
            // Sentinel for "no device result yet": with an empty hardwareConfigs list the loop
            // never assigns it, so the method reports 上传失败.
            int count = -1;

            using (DataTable privelidges = new DataTable("Privilege"))
            {
                // 卡号的列定义设置为 UInt32
                privelidges.Columns.Add("f_CardNO", Type.GetType("System.UInt32"));
                privelidges.Columns.Add("f_BeginYMD", Type.GetType("System.DateTime"));
                privelidges.Columns.Add("f_EndYMD", Type.GetType("System.DateTime"));
                privelidges.Columns.Add("f_PIN", Type.GetType("System.String"));
                privelidges.Columns.Add("f_ControlSegID1", Type.GetType("System.Byte"));
                privelidges.Columns["f_ControlSegID1"].DefaultValue = 0;
                privelidges.Columns.Add("f_ControlSegID2", Type.GetType("System.Byte"));
                privelidges.Columns["f_ControlSegID2"].DefaultValue = 0;
                privelidges.Columns.Add("f_ControlSegID3", Type.GetType("System.Byte"));
                privelidges.Columns["f_ControlSegID3"].DefaultValue = 0;
                privelidges.Columns.Add("f_ControlSegID4", Type.GetType("System.Byte"));
                privelidges.Columns["f_ControlSegID4"].DefaultValue = 0;


                // Rows are accepted only while card numbers strictly increase. For input 5, 3, 7,
                // 7 the rows 5 and 7 are added, 3 and the second 7 are dropped and ErrorMsg is
                // set, yet the upload still proceeds with the accepted rows. Because this starts
                // at 0, a card number of 0 is always rejected.
                UInt32 lastCardNo = 0;

                for (int i = 0; i < cardNoList.Count; i++)
                {
                    UInt32 cardNo = (UInt32)cardNoList[i];
                    DataRow drWd = privelidges.NewRow();
                    drWd["f_CardNO"] = cardNo;
                    drWd["f_BeginYMD"] = DateTime.Parse("2011-03-18");
                    drWd["f_EndYMD"] = DateTime.Parse("2029-12-31");
                    drWd["f_PIN"] = "345678";
                    drWd["f_ControlSegID1"] = byte.Parse("1");
                    drWd["f_ControlSegID2"] = byte.Parse("1");
                    drWd["f_ControlSegID3"] = byte.Parse("1");
                    drWd["f_ControlSegID4"] = byte.Parse("1");
                    if ((UInt32)drWd["f_CardNO"] > lastCardNo)
                    {
                        lastCardNo = (UInt32)drWd["f_CardNO"];
                        privelidges.Rows.Add(drWd);
                    }
                    else
                        result.ErrorMsg = "错误：卡号有重复, 或顺序不正确";
                }

                // Commits the added rows so the table passed to UploadIP holds them in the
                // unchanged state.
                privelidges.AcceptChanges();


                using (wgMjControllerPrivilege privilege = new wgMjControllerPrivilege())
                {
                    privilege.AllowUpload();
                    // Every device is uploaded; the first failed device's result is kept, so one
                    // failure fails the whole upload.
                    for (int i = 0; i < hardwareConfigs.Count; i++)
                    {
                        // int.Parse is not guarded here, so a non-numeric HardwareSN throws out of
                        // UploadFunction instead of producing a failed result.
                        int ret = privilege.UploadIP(int.Parse(hardwareConfigs[i].HardwareSN), "", 60000, "DOOR NAME", privelidges);
                        // For device results 10, -200, 10: device 0 sets count to 10, device 1
                        // overwrites it with -200, and device 2 leaves it at -200 because count is
                        // already negative.
                        if (i == 0 || count >= 0) count = ret;
                    }
                }
            }

            if (count >= 0)
            {
                // On success Count is the last device's return value, and any duplicate or
                // ordering message set earlier stays in ErrorMsg.
                result.Count = count;
                result.Success = true;
            }
            else
            {
                // A -200 from the first failing device replaces the earlier ErrorMsg, since the
                // message is assigned, not appended.
                if (count == -200)//韦根34卡上传失败
                {
                    result.ErrorMsg = "错误：卡没有按由小到大顺序排列\r\n";
                }
                else
                    result.ErrorMsg = "上传失败";
            }
            return result;
        }


        /// <summary>
        /// 同步设备时间
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            bool succ = true;
            wgMjController obDevice = new wgMjController();
            try
            {
                obDevice.ControllerSN = int.Parse(hardwareConfig.HardwareSN);
                obDevice.IP = "";
                obDevice.PORT = 60000; 
                //同步时间
                if (obDevice.AdjustTimeIP(DateTime.Now) > 0)
                {
                    succ = true;
                }
                else
                {
                    succ = false;
                }
            }
            catch (Exception)
            {
                succ = false;
            }
            return succ;
        }


        /// <summary>
        /// 读取刷卡记录：每次只读出上次之后的新记录
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <returns></returns>
        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {
            // Records from all devices are concatenated. A device with no records or a failed
            // connection is skipped, so it yields fewer records rather than an error; a
            // non-numeric serial still throws from int.Parse.
            var recordList = new List<Entity.SwipeRecord>();
            foreach (var item in hardwareConfigs)
            {
                using (wgMjControllerSwipeOperate op = new wgMjControllerSwipeOperate())
                {
                    DataTable records = new DataTable("SwipeRecord");
                    records.Columns.Add("f_Index", typeof(uint));
                    records.Columns.Add("f_ReadDate", typeof(DateTime));
                    records.Columns.Add("f_CardNO", typeof(uint));
                    records.Columns.Add("f_DoorNO", typeof(byte));
                    records.Columns.Add("f_InOut", typeof(byte));
                    records.Columns.Add("f_ReaderNO", typeof(byte));
                    records.Columns.Add("f_EventCategory", typeof(byte));
                    records.Columns.Add("f_ReasonNo", typeof(byte));
                    records.Columns.Add("f_ControllerSN", typeof(int));
                    records.Columns.Add("f_RecordAll", typeof(string));
                    op.Clear();
                    // 没有记录或连接失败的设备跳过
                    if (op.GetSwipeRecords(int.Parse(item.HardwareSN), "", 60000, ref records) <= 0)
                        continue;
                    foreach (DataRow dr in records.Rows)
                    {
                        // Card number, direction and event category come from parsing the raw
                        // f_RecordAll text, while date and door come from the table columns. Any
                        // non-zero category marks the card invalid, and the config's serial string
                        // is stored so the factory can match records back to hardwareConfigs.
                        var rec = new wgMjControllerSwipeRecord(dr["f_RecordAll"] as string);
                        recordList.Add(new Entity.SwipeRecord
                        {
                            f_CardNO = rec.CardID,
                            f_ControllerSN = item.HardwareSN,
                            f_ReadDate = (DateTime)dr["f_ReadDate"],
                            f_InOut = rec.IsEnterIn ? 1 : 0,
                            f_IsInvalidCard = rec.eventCategory != 0,
                            f_DoorNO = Convert.ToInt32(dr["f_DoorNO"])
                        });
                    }
                }
            }
            return recordList;
        }

        public bool IsSupportDownload
        {
            get { return true; }
        }
    }
}
