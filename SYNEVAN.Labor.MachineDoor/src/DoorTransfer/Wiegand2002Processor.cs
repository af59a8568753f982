/*
 * Drives controllers through WgPacketShort packets. Each operation resets one shared packet, sets
 * the serial number (HardwareSN parsed as a long) and a function id, fills Data and calls Run. It
 * judges the reply by a positive state and by bytes in Recv, mostly Recv[8] == 1. Uploading sends
 * one packet per card. Time sync writes the clock as BCD and, once the controller echoes it, also
 * sets both doors and may switch anti-passback off. Downloading fetches the latest record, then
 * reads stored records by index from the controller's read index up to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.Wiegand2002;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// Wiegand2002 处理
    /// </summary>
    public class Wiegand2002Processor : IDoorParser
    {
        /// <summary>
        /// Every method overwrites this one packet, so calls on one instance have to run one at a
        /// time.
        /// </summary>
        private readonly WgPacketShort packet = new WgPacketShort();
        public bool IsSupportDownload
        {
            get
            {
                return true;
            }
        }

        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {
            DoorUploadResult doorUploadResult = new DoorUploadResult();
            bool failed = false;
            // Count adds up only the controllers whose upload succeeded; one failed controller
            // fails the whole upload, whatever order the controllers come in.
            foreach (var hard in hardwareConfigs.AsParallel())
            {
                // A foreach over AsParallel() runs its body on the enumerating thread, so
                // controllers are handled one after another over the shared packet, in an order
                // that need not match the list.
                DoorUploadResult du = UploadFunction(hard, cardNoList);
                if (du != null && du.Success)
                {
                    doorUploadResult.Success = !failed;
                    doorUploadResult.Count += du.Count;
                }
                else
                {
                    doorUploadResult.Success = false;
                    failed = true;
                }
            }

            return doorUploadResult;
        }

        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {
            var recordList = new List<Entity.SwipeRecord>();
            foreach (var item in hardwareConfigs)
            {
                var list = DownloadRecord(item);
                if (list.Any())
                    recordList.AddRange(list);
            }
            return recordList;
        }

        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            packet.Reset();
            packet.FunctionId = 0x30;
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            var nowTime = DateTime.Now;
            // Each field goes out as two BCD digits through GetHex; the year is split into Year /
            // 100 and Year % 100 so that each part fits in one byte.
            packet.Data[0] = (byte)GetHex((nowTime.Year - nowTime.Year % 100) / 100);
            packet.Data[1] = (byte)GetHex(nowTime.Year % 100);
            packet.Data[2] = (byte)GetHex(nowTime.Month);
            packet.Data[3] = (byte)GetHex(nowTime.Day);
            packet.Data[4] = (byte)GetHex(nowTime.Hour);
            packet.Data[5] = (byte)GetHex(nowTime.Minute);
            packet.Data[6] = (byte)GetHex(nowTime.Second);
            var state = packet.Run();
            var success = true;
            if (state > 0)
            {
                // The controller echoes the seven written bytes at Recv[8] to Recv[14]; any
                // mismatch counts as a failed sync.
                for (int i = 0; i < 7; i++)
                {
                    if (packet.Data[i] != packet.Recv[8 + i])
                    {
                        success = false;
                        break;
                    }
                }
            }
            else
            {
                success = false;
            }
            if (success)
            {
                // Door settings and anti-passback are applied only after a confirmed clock set,
                // and their own results do not change the returned value.
                SetOpenDoorTime(hardwareConfig);
                if (!hardwareConfig.AntiPassback)
                {
                    ClosedAntiPassback(hardwareConfig);
                }
            }
            return success;
        }

        /// <summary>
        /// 上传卡号
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <param name="cardNoList"></param>
        /// <returns></returns>
        private DoorUploadResult UploadFunction(SYNEVAN.Labor.Entity.HardwareConfig hardwareConfig, List<long> cardNoList)
        {
            // An empty card list, a null config or an empty SN returns null, which the public
            // UploadFunction counts as a failed controller.
            if (!cardNoList.Any() || hardwareConfig == null || string.IsNullOrEmpty(hardwareConfig.HardwareSN))
                return null;
            int count = cardNoList.Count;
            var cachedArray = cardNoList.Select(x => x).ToArray();
            int success = 0;
            for (int i = 0; i < count; i++)
            {
                // Each card gets its own packet: the card number goes in Data[0..3], fixed bytes
                // in Data[4..15], and the total card count and this card's 1-based position are
                // written at offsets 24 and 27.
                packet.Reset();
                packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
                packet.FunctionId = 0x56;
                long cardNumber = cachedArray[i];
                LongToBytes(ref packet.Data, 0, cardNumber);
                packet.Data[4] = 0x20;//32
                packet.Data[5] = 0x13;
                packet.Data[6] = 0x01;// 1
                packet.Data[7] = 0x01;// 1
                packet.Data[8] = 0x20;// 32
                packet.Data[9] = 0x29;
                packet.Data[10] = 0x12;
                packet.Data[11] = 0x31;//49
                packet.Data[12] = 0x01;
                packet.Data[13] = 0x01;
                packet.Data[14] = 0x01;
                packet.Data[15] = 0x01;
                LongToBytes(ref packet.Data, 24, count);
                LongToBytes(ref packet.Data, 27, i + 1);
                var state = packet.Run();
                // success is reset for every card, so after the loop it reflects only the reply to
                // the last card sent. A 0xE1 reply stops the loop with 0, while other replies, or
                // none, only decide the result for the last card.
                success = 0;
                if (state > 0)
                {
                    if (packet.Recv[8] == 1)//加卡表中成功
                    {
                        success = 1;
                    }
                    if (packet.Recv[8] == 0xE1)//加卡表中失败
                    {
                        success = 0;
                        break;
                    }
                }
            }

            if (success != 1)
                return null;
            // Count is the full list length, not the number of cards the controller confirmed.
            return new DoorUploadResult { Success = success == 1, Count = count };
        }

        public bool ClearnAuthorization(HardwareConfig hardwareConfig)
        {
            packet.Reset();
            packet.FunctionId = 0x54;
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            LongToBytes(ref packet.Data, 0, WgPacketShort.SpecialFlag);
            var state = packet.Run();
            return state > 0 && packet.Recv[8] == 1;
        }

        /// <summary>
        /// 获取是否反潜
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public bool GetAntiPassback(HardwareConfig hardwareConfig)
        {
            // Returns false both when the controller reports 0 and when no reply arrives; only
            // Recv[8] == 1 gives true.
            var success = false;
            packet.Reset();
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            packet.FunctionId = 0x86;
            var state = packet.Run();
            if (state > 0)
            {
                success = packet.Recv[8] == 1;
            }
            return success;
        }

        /// <summary>
        /// 刷卡记录信息索引
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public long GetLastIndex(HardwareConfig hardwareConfig)
        {
            // The query sends uint.MaxValue in Data[0..3] and reads the index from Recv[8..11]; a
            // failed Run returns 0, the same as an index of 0.
            long index = 0;
            packet.Reset();
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            packet.FunctionId = 0xB4;
            long indexData = uint.MaxValue;
            LongToBytes(ref packet.Data, 0, indexData);
            var state = packet.Run();
            if (state > 0)
            {
                index = packet.ByteToLong(packet.Recv, 8, 4);
            }
            return index;
        }

        /// <summary>
        /// 获取最新记录
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public List<SYNEVAN.Labor.Entity.SwipeRecord> GetLatestRecord(HardwareConfig hardwareConfig)
        {
            var recordList = new List<SYNEVAN.Labor.Entity.SwipeRecord>();
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            packet.Reset();
            packet.FunctionId = 0x20;

            var state = packet.Run();
            // Only a state of exactly 1 is accepted here, while other calls accept any positive
            // state. A latest index of 0 means the controller holds no records.
            if (state == 1 && packet.ByteToLong(packet.Recv, 8, 4) > 0)
            {
                // The reply to this request carries one record in the layout ByteToSwipeRecord
                // reads, and it becomes the first entry of the list.
                var record = ByteToSwipeRecord(packet.Recv, hardwareConfig.HardwareSN);
                recordList.Add(record);
                // Records from the controller's read index up to, but not including, the latest
                // record's index are fetched one by one; e.g. lastIndex 5 and latest index 8 fetch
                // 5, 6 and 7. If lastIndex is above the latest index the loop does not run.
                var lastIndex = GetLastIndex(hardwareConfig);
                if (lastIndex < 1)// 没有记录直接退出
                {
                    return recordList;
                }
                if (record.f_Index != lastIndex)
                {
                    for (var i = lastIndex; i < record.f_Index; i++)
                    {
                        var recordSpec = GetRecordByIndex(hardwareConfig, i);
                        // Missing replies, invalid cards and records with the same card number and
                        // read time as one already collected are skipped. This method does not
                        // move the read index, so the next call reads the same range again unless
                        // SetReadRecord is used.
                        if (recordSpec != null && !recordSpec.f_IsInvalidCard && !recordList.Any(x => x.f_CardNO == recordSpec.f_CardNO && x.f_ReadDate == recordSpec.f_ReadDate))
                        {
                            recordList.Add(recordSpec);
                        }
                    }
                }
            }
            return recordList;
        }

        /// <summary>
        /// 根据下标获取记录
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Entity.SwipeRecord GetRecordByIndex(HardwareConfig hardwareConfig, long index)
        {
            Entity.SwipeRecord record = null;
            packet.Reset();
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            packet.FunctionId = 0xB0;
            // The index goes out as index + 1, so index 5 requests 6; a record is built only when
            // Recv[12] is 1.
            var indexFlag = index + 1;
            LongToBytes(ref packet.Data, 0, indexFlag);
            var state = packet.Run();
            if (state > 0)
            {
                if (packet.Recv[12] == 1)
                {
                    record = ByteToSwipeRecord(packet.Recv, hardwareConfig.HardwareSN);
                }
            }
            return record;
        }

        /// <summary>
        /// 加卡禁止反潜
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        public bool ClosedAntiPassback(HardwareConfig hardwareConfig)
        {
            packet.Reset();
            packet.DevSn = long.Parse(hardwareConfig.HardwareSN);
            packet.FunctionId = 0x84;
            packet.Data[0] = 0;
            var state = packet.Run();
            return state > 0 && packet.Recv[8] == 1;
        }

        /// <summary>
        /// 重新设置将要读取的记录索引
        /// </summary>
        /// <param name="recordIndex"></param>
        /// <param name="hard"></param>
        /// <returns></returns>
        public bool SetReadRecord(long recordIndex, HardwareConfig hard)
        {
            packet.Reset();
            packet.FunctionId = 0xB2;
            packet.DevSn = long.Parse(hard.HardwareSN);
            // recordIndex goes in Data[0..3] and WgPacketShort.SpecialFlag in Data[4..7]; true
            // needs Recv[8] == 1.
            LongToBytes(ref packet.Data, 0, recordIndex);
            LongToBytes(ref packet.Data, 4, WgPacketShort.SpecialFlag);
            var state = packet.Run();
            return state > 0 && packet.Recv[8] == 1;
        }

        private Entity.SwipeRecord ByteToSwipeRecord(byte[] recv, string sn)
        {
            // Bytes 20 to 26 are BCD, so printing each as two hex digits gives its decimal digits
            // directly, e.g. a byte 0x59 prints as "59". DateTime.Parse throws if a byte holds a
            // hex letter or the fields make no valid date.
            var logTime = string.Format("{0:X2}{1:X2}-{2:X2}-{3:X2} {4:X2}:{5:X2}:{6:X2}", recv[20], recv[21], recv[22], recv[23], recv[24], recv[25], recv[26]);
            var logDateTime = DateTime.Parse(logTime);
            var flag = recv[13];
            // A flag of 0 marks the card invalid; direction value 2 is stored as 0 and other
            // values are kept; door and reader number both come from byte 14.
            var swipeRecord = new Entity.SwipeRecord
            {
                f_CardNO = packet.ByteToLong(recv, 16, 4),
                f_ControllerSN = sn,
                f_DoorNO = recv[14],
                f_IsInvalidCard = flag == 0,
                f_Index = (int)packet.ByteToLong(recv, 8, 4),
                f_InOut = recv[15] == 2 ? 0 : recv[15],
                f_ReadDate = logDateTime,
                f_ReaderNO = recv[14].ToString(),
                f_ReasonNo = recv[27]
            };
            return swipeRecord;
        }

        private List<Entity.SwipeRecord> DownloadRecord(HardwareConfig hardwareConfig)
        {
            return GetLatestRecord(hardwareConfig);
        }

        private int GetHex(int val)
        {
            // Converts 0 to 99 to packed BCD: 59 gives 9 + 5 × 16 = 89 = 0x59. Digits above the
            // tens are dropped, e.g. 123 gives 0x23.
            return val % 10 + (val - val % 10) / 10 % 10 * 16;
        }

        private void LongToBytes(ref byte[] outBytes, int startIndex, long val)
        {
            // BitConverter returns eight bytes in machine order and only the first four are
            // copied; on a little-endian machine those are the low 32 bits, so uint.MaxValue fits
            // and any higher bits are cut.
            byte[] tempBytes = BitConverter.GetBytes(val);

            Array.Copy(tempBytes, 0, outBytes, startIndex, 4);
        }

        /// <summary>
        /// 设置开门时间等
        /// </summary>
        /// <param name="hard"></param>
        private void SetOpenDoorTime(HardwareConfig hard)
        {
            // The same setting is sent to doors 1 and 2, and each reply is ignored, so a failure
            // here goes unnoticed by SyncTime.
            byte[] doorCollection = new byte[] { 0x01, 0x02 };
            foreach (var doorId in doorCollection)
            {
                packet.Reset();
                packet.DevSn = long.Parse(hard.HardwareSN);
                packet.FunctionId = 0x80;
                packet.Data[0] = doorId;
                packet.Data[1] = 3;
                packet.Data[2] = 0;
                packet.Run();
            }
        }
    }
}
