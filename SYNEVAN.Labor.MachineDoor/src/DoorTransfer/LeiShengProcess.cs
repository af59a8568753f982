using AccessTcp;
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// A download is never offered: IsSupportDownload is false and DownloadRecord returns null, so
    /// callers must check IsSupportDownload before reading records.
    /// </summary>
    public class LeiShengProcess : IDoorParser
    {
        private byte packageNum = 25;
        public bool IsSupportDownload
        {
            get
            {
                return false;
            }
        }

        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {
            DoorUploadResult doorUploadResult = new DoorUploadResult { Success = false };
            int count = 0;
            foreach (var hard in hardwareConfigs)
            {
                int packageIndex = 0;
                //上传之前需要先清除原来的参数
                TCPAcs tcpClient = LeiShengInstance.GetInstance(hard);
                // Clears the controller's card list before each upload. A controller that cannot be
                // cleared gets no cards, so its cards are missing from count.
                var cleared = tcpClient.ClearAllCards();
                if (!cleared) continue;
                // 循环发送包数据 1，2，3，4 泛型 long 总数量


                for (int i = 0; i < cardNoList.Count; i++)
                {
                    int j = 0;
                    var cardNumber = cardNoList[i];
                    bool finish = false;
                    // A list of up to packageNum (25) cards goes as one package, using i as the
                    // slot. A longer list is split by position, e.g. i = 57 gives package 2, slot
                    // 7; the last slot of a package, or the last card, finishes it.
                    if (cardNoList.Count <= packageNum)// 一次发送的卡号数量
                    {
                        finish = ((i + 1) == cardNoList.Count);
                        j = i;
                    }
                    else
                    {
                        packageIndex = i / packageNum;
                        j = i % packageNum;
                        finish = (i % packageNum) == packageNum - 1 || (i + 1) == cardNoList.Count;
                    }
                    bool success = tcpClient.AddCards(packageIndex, (byte)j, finish, i, cardNumber, 1234, 1, 0, 0, 0, 1, cardNumber.ToString(), 2029, 12, 31, 23, 59, 59);

                    // A failed card is logged and skipped. It is not retried and does not add to
                    // count.
                    if (!success)
                    {
                        string errInfo = string.Format("发到到闸机{0}时，卡号{1}失败", hard.IP, cardNumber);
                        SYNEVAN.Utility.Logger.WriteLog(errInfo);
                        continue;
                    }
                    count++;
                }

            }

            doorUploadResult.Count = count;
            doorUploadResult.Success = count == cardNoList.Count * hardwareConfigs.Count;
            return doorUploadResult;
        }



        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {
            return null;
        }

        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            TCPAcs tcpClient = LeiShengInstance.GetInstance(hardwareConfig);
            // DayOfWeek is cast straight to a byte, so Sunday is sent as 0 and Saturday as 6.
            DateTime now = DateTime.Now;
            bool success = tcpClient.SetTime(now.Year, (byte)now.Month, (byte)now.Day, (byte)now.DayOfWeek, (byte)now.Hour, (byte)now.Minute, (byte)now.Second);
            if (success)
            {
                // The time zone is only added after the clock was set. Its result is discarded, so
                // SyncTime reports only the clock outcome.
                AddTimeZone(tcpClient);
            }
            return success;
        }


        /// <summary>
        /// 增加时效
        /// </summary>
        /// <param name="tcpAcs"></param>
        /// <returns></returns>
        private bool AddTimeZone(TCPAcs tcpAcs)
        {
            byte nZone = 0;
            bool success = tcpAcs.AddTimeZone(0, 0, 0, 0, 0,
                     23, 59, 59, 0xff, nZone,
                     2099, 12, 31, 23, 59, 59, 0);
            return success;
        }
    }
}
