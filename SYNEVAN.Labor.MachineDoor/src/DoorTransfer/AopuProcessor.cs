/*
 * Talks to Aopu controllers through the shared TCP client from AopuInstance.GetOpenedTcpipObject.
 * UploadFunction replaces each device's card list and SyncTime sets its clock, and both hold the
 * same interned per-serial lock so they never overlap on one device. Swipe download is not
 * supported: DownloadRecord returns null and IsSupportDownload reports false.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MachineDoor.AopuConnector;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// 傲普概率板
    /// </summary>
    public class AopuProcessor : IDoorParser
    {
        /// <summary>
        /// Count reflects the last device processed; a card that fails on any device is logged and
        /// fails the whole upload.
        /// </summary>
        public DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList)
        {
            DoorUploadResult result = new DoorUploadResult();
            result.Success = false;
            bool failed = false;
            
            foreach (var hc in hardwareConfigs)
            {
                // Per-serial interned lock so upload and clock sync never talk to the same device
                // at once.
                lock (string.Intern("AopuTcpipObj."+hc.HardwareSN))
                {
                    var client = AopuInstance.GetOpenedTcpipObject(hc);
                    // The device's cards are cleared and the machine re-initialized with the
                    // configured anti-passback setting before adding, so the uploaded list
                    // replaces whatever was stored.
                    client.ClearAllCards();
                    client.InitMachine(hc.AntiPassback);
                    for (UInt16 m = 0; m < cardNoList.Count; m++)
                    {
                        UInt64 card = (UInt64)cardNoList[m];
                        

                        Logger.WriteLog(client.ControllerSN + "--" + client.IsconnectSuccess(), null, null, null);

                        // The loop index is also the card's storage index, and the first argument
                        // is true only for the final card of the list; the card number doubles as
                        // its text form, with a fixed PIN and expiry.
                        bool SectionResult = client.AddCards(m == cardNoList.Count - 1, m, card, "345678", card.ToString(), 1, 0, 0, 0, 1, DateTime.Parse("2029-12-31"));
                        if (!SectionResult)
                        {
                            Logger.WriteLog("上传卡失败：" + card, null, null, null);
                            failed = true;
                        }
                    }
                    result.Count = cardNoList.Count;
                    result.Success = !failed;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null rather than an empty list; MachineDoorFactory.DownloadRecord then skips its
        /// cleanup step and passes the null through.
        /// </summary>
        public List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs)
        {
            // 目前无法支持
            return null;
        }

        public bool SyncTime(HardwareConfig hardwareConfig)
        {
            bool result = true;
            // Any exception while opening the client or setting the time gives false instead of
            // propagating.
            try
            {
                lock(string.Intern("AopuTcpipObj."+hardwareConfig.HardwareSN))
                {
                    var client = AopuInstance.GetOpenedTcpipObject(hardwareConfig);
                    result = client.SetTime(DateTime.Now);
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }


        public bool IsSupportDownload
        {
            get { return false; }
        }
    }
}
