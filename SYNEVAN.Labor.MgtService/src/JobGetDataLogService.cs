/*
 * Thin wrapper over JobGetDataLogDA for scheduled-job run logs. It can read every log row, or
 * update one row, found by its data key, with the last fetch time and a count.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility.ServiceClient;
using SYNEVAN.Utility;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 定时任务执行记录Service
    /// </summary>
    public class JobGetDataLogService
    {
        /// <summary>
        /// 获取所有记录
        /// </summary>
        /// <returns></returns>
        public List<JobGetDataLog> GetAllLogList()
        {
            return JobGetDataLogDA.GetAllLogList();
        }

        /// <summary>
        /// 更新定制任务执行记录
        /// </summary>
        /// <param name="DataKey">要更新的Key</param>
        /// <param name="LastGetDataTime">最后更新日期</param>
        /// <param name="DataCount">拉取多少次</param>
        public void UpdateJobGetDataLog(string DataKey, DateTime LastGetDataTime, int DataCount)
        {
            // The three values are passed through unchanged, with no validation of the key or the
            // count.
            JobGetDataLogDA.UpdateJobGetDataLog(DataKey, LastGetDataTime, DataCount);
        }
    }
}
