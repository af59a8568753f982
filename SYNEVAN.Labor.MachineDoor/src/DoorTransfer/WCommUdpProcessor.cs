/*
 * Talks to controllers over UDP through the one WComm_Operate object held in a field. Every
 * command is built by CreateBstrCommand from the controller's HardwareSN, parsed as a long so a
 * non-numeric SN throws, plus a hex string. It is sent with udp_comm to the controller's IP on
 * port 60000 and counts as acknowledged when ErrCode is 0 and the reply is not empty. Uploading
 * clears a controller and then sends its cards one at a time. Downloading reads stored swipe
 * records from index 0 upward until a read stops returning one, and time sync uses the PC clock.
 */
using System;
using System.Collections.Generic;
using WComm_UDP;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

using Entities = SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    public class WCommUdpProcessor : IDoorParser
    {
        private readonly WComm_UDP.WComm_Operate wudp = new WComm_UDP.WComm_Operate();
        public bool IsSupportDownload
        {
            get { return true; }
        }

        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {
            DoorUploadResult result = new DoorUploadResult();
            // 任一控制器失败即整体失败，不被后面的成功覆盖
            Boolean success = hardwareConfigs.Count > 0;
            // success starts false for an empty controller list, so uploading to no controllers
            // reports failure.
            foreach (SYNEVAN.Labor.Entity.HardwareConfig item in hardwareConfigs)
            {
                // The per-controller call sits on the left of &&, so every controller is still
                // cleared and loaded after an earlier one failed; only the combined flag stays
                // false.
                success = UploadFunction(item, cardNoList) && success;
            }
            result.Success = success;
            return result;
        }

        /// <summary>
        /// 上传卡
        /// </summary>
        /// <param name="hard"></param>
        /// <param name="cardNoList"></param>
        /// <returns></returns>
        private Boolean UploadFunction(HardwareConfig hard, List<long> cardNoList)
        {
            Boolean suc = ClearnAuthorization(hard);
            // Returns false when clearing fails, or when any card send was not acknowledged.
            if (!suc) return suc;
            // Each card is sent stop (4) times, once per pass, with the pass number 1 to 4 as the
            // byte after the card hex, so n cards cost 4 × n round trips.
            int stop = 4;
            // index numbers the acknowledged sends from 1 and goes into each command as two bytes;
            // a send that is not acknowledged does not advance it, so the next send reuses the
            // same index.
            int index = 1;
            long serialNo = long.Parse(hard.HardwareSN);
            for (int i = 0; i < stop; i++)
            {
                foreach (long card in cardNoList)
                {
                    String cardsn = wudp.CardToStrHex(card);   // 卡号
                    long effdate1 = i + 1;
                    cardsn += wudp.NumToStrHex(effdate1, 1);
                    cardsn += wudp.MSDateYmdToWCDateYmd("2011-8-14");        // 有效期开始日期0x22
                    cardsn += wudp.MSDateYmdToWCDateYmd("2029-12-31");        // 有效期截至日期0x22
                    cardsn += wudp.NumToStrHex(0x1, 1);        // 权限
                    cardsn += wudp.NumToStrHex(123456, 3);        // 个人密码6位数
                    cardsn += wudp.NumToStrHex(0, 4);         // 卡状态
                    string strCmd = wudp.CreateBstrCommand(serialNo, "9B10" + wudp.NumToStrHex(index, 2) + cardsn);
                    string info = wudp.udp_comm(strCmd, hard.IP, 60000);
                    if (wudp.ErrCode == 0 && !string.IsNullOrEmpty(info))
                    {
                        index += 1;
                    }
                    else
                        Logger.WriteLog("上传失败：" + card);

                }
            }
            // True only if every send was acknowledged: 3 cards make 12 sends and index must end
            // at 13 = 4 × 3 + 1. An empty card list gives 1 == 1, so it succeeds on the clear
            // alone.
            return index == stop * cardNoList.Count + 1;
        }


        /// <summary>
        /// 清除闸机授权
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        private Boolean ClearnAuthorization(HardwareConfig hardwareConfig)
        {
            long serialNo = long.Parse(hardwareConfig.HardwareSN);
            int port = 60000;
            // The command carries nothing beyond the serial number and the command code; its
            // result uses the same acknowledgement test as the other sends.
            string strCmd = wudp.CreateBstrCommand(serialNo, "9310");
            string info = wudp.udp_comm(strCmd, hardwareConfig.IP, port);
            return wudp.ErrCode == 0 && !string.IsNullOrEmpty(info);
        }



        /// <summary>
        /// 删除最旧的刷卡记录
        /// </summary>
        /// <param name="hard"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public Boolean DeleteRecord(HardwareConfig hard, long count)
        {
            // A count below 1 reports success without contacting the controller.
            if (count < 1) return true;
            long serialNo = long.Parse(hard.HardwareSN);
            int port = 60000;
            // The number of records goes out as four hex bytes after the command code.
            string strCmd = wudp.CreateBstrCommand(serialNo, "8E10" + wudp.NumToStrHex(count, 4));
            string info = wudp.udp_comm(strCmd, hard.IP, port);
            return wudp.ErrCode == 0 && !string.IsNullOrEmpty(info);
        }


        /// <summary>
        /// 开启防反潜
        /// </summary>
        /// <param name="hard"></param>
        /// <returns></returns>
        private Boolean SetAntiPassback(HardwareConfig hard)
        {
            long serialNo = long.Parse(hard.HardwareSN);
            int port = 60000;
            string strCmd = wudp.CreateBstrCommand(serialNo, "F4102F0001");
            string info = wudp.udp_comm(strCmd, hard.IP, port);
            bool r1 = !string.IsNullOrEmpty(info) && wudp.ErrCode == 0;
            //读卡间隔时间默认是15，现在设置成0A+15=25
            string strCmd2 = wudp.CreateBstrCommand(serialNo, "F410B000FA");
            string info2 = wudp.udp_comm(strCmd2, hard.IP, port);
            // The second command is sent even when the first failed, and r1 was taken before it,
            // so both must be acknowledged for true.
            return !string.IsNullOrEmpty(info2) && wudp.ErrCode == 0 && r1;
        }


        /// <summary>
        /// 读取刷卡记录
        /// </summary>
        /// <returns></returns>
        private List<Entity.SwipeRecord> DownloadRecord(HardwareConfig hard)
        {
            List<Entity.SwipeRecord> list = new List<Entity.SwipeRecord>();
            // Reading restarts at record 0 on every call and nothing is deleted here, so each
            // download returns every record still stored, including ones read before.
            long startIndex = 0;
            //序号（从0开始编号，可以在控制器的存储事件数据库中查找你想读到的事件，通过本命令可以读取指定的数据记录）
            long serialNo = long.Parse(hard.HardwareSN);
            int port = 60000;
            bool canceled = false;

            // The loop ends at the first reply that fails, or that yields no card number or no
            // date; each stored record costs one round trip.
            while (!canceled)
            {
                string strCmd = wudp.CreateBstrCommand(serialNo, "8110" + wudp.NumToStrHex(startIndex, 3));
                string info = wudp.udp_comm(strCmd, hard.IP, port);
                if (wudp.ErrCode == 0 && !string.IsNullOrEmpty(info))
                {
                    long cardNo = 0, inorout = 0;
                    string date = null;
                    // The card number and direction code come back through the ref arguments, the
                    // swipe time as the returned string.
                    date = wudp.GetSwipeDateFromRunInfo(info, ref cardNo, ref inorout);

                    //刷卡时间记录不为空
                    if (cardNo > 0 && !string.IsNullOrEmpty(date))
                    {
                        Entity.SwipeRecord s = new Entity.SwipeRecord();
                        s.f_ControllerSN = wudp.GetSNFromRunInfo(info).ToString();
                        // DateTime.Parse throws when the returned date string cannot be parsed,
                        // which ends the whole download with an exception.
                        s.f_ReadDate = DateTime.Parse(date);
                        // The cast through uint keeps the low 32 bits, so a card number of -1
                        // becomes 4294967295.
                        s.f_CardNO = (long)(uint)cardNo;

                        // Direction codes 0 to 3 are mapped below; any other value leaves f_InOut
                        // unassigned and marks the record invalid.
                        var isInvalidCard = inorout < 0 || inorout > 3;

                        if (inorout == 0 || inorout == 2)
                        {
                            s.f_InOut = 1;//第二个参数为0表示出，为2表示入
                        }
                        else if (inorout == 1 || inorout == 3)
                        {
                            s.f_InOut = 0;//第二个参数为1表示出，为3表示入
                        }
                        s.f_IsInvalidCard = isInvalidCard;
                        list.Add(s);
                        // The read position moves on only after a record was stored.
                        startIndex += 1;
                    }
                    else
                        canceled = true;
                }
                else
                    canceled = true;
            }
            return list;
        }

        #region 获取记录数

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="hard"></param>
        /// <returns></returns>
        public long GetRecordNum(HardwareConfig hard)
        {
            long pCount = 0;
            //序号（从0开始编号，可以在控制器的存储事件数据库中查找你想读到的事件，通过本命令可以读取指定的数据记录）
            string strCmd = wudp.CreateBstrCommand(long.Parse(hard.HardwareSN), "8D10" + wudp.NumToStrHex(1, 4));
            string info = wudp.udp_comm(strCmd, hard.IP, 60000);
            // There is no ErrCode check here; the count is whatever GetCardRecordCountFromRunInfo
            // derives from the reply.
            pCount = wudp.GetCardRecordCountFromRunInfo(info);
            return pCount;
        }

        #endregion


        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {
            var recordList = new List<Entity.SwipeRecord>();
            // Records of all controllers are concatenated in the order of the config list.
            foreach (var item in hardwareConfigs)
            {
                var list = DownloadRecord(item);
                recordList.AddRange(list);
            }
            return recordList;
        }

        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            long serialNo = long.Parse(hardwareConfig.HardwareSN);
            // The library builds the clock command from the PC's current time.
            string strCmd = wudp.CreateBstrCommandOfAdjustClockByPCTime(serialNo);
            string info = wudp.udp_comm(strCmd, hardwareConfig.IP, 60000);
            return wudp.ErrCode == 0 && !string.IsNullOrEmpty(info);
        }
    }


}
