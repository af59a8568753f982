using System.Collections.Generic;
using WG3000_COMM.Core;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MachineDoor.DoorTransfer
{
    /// <summary>
    /// 读门禁设备
    /// </summary>
    public interface IDoorParser
    {
        /// <summary>
        /// 上传白名单
        /// </summary>
        /// <param name="hardwareConfigs"></param>
        /// <param name="cardNoList"></param>
        /// <returns></returns>
        DoorUploadResult UploadFunction(List<HardwareConfig> hardwareConfigs, List<long> cardNoList);
        /// <summary>
        /// 读取刷卡记录 因为uint在数据库保存为long型，最大值为2147483647不符合uint范围，所以将dataTable中的值更改为long
        /// </summary>
        /// <returns></returns>
        List<Entity.SwipeRecord> DownloadRecord(List<HardwareConfig> hardwareConfigs);
        /// <summary>
        /// 同步时间
        /// </summary>
        /// <param name="hardwareConfig"></param>
        /// <returns></returns>
        bool SyncTime(HardwareConfig hardwareConfig);

        /// <summary>
        /// False means DownloadRecord may return null.
        /// </summary>
        bool IsSupportDownload { get; }
    }
}
