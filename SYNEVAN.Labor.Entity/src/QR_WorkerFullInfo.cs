using System.Collections.Generic;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人完整信息（平台下载）
    /// </summary>
    public class QR_WorkerFullInfo
    {
        /// <summary>
        /// 工人档案
        /// </summary>
        public WorkerMaster ProjectWorkerInfo { get; set; }

        /// <summary>
        /// 工人证书
        /// </summary>
        public List<WorkerCredentials> WorkerCredentialsList { get; set; }
    }
}
