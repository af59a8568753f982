/*
 * Supplies worker figures for reporting: entry and not-yet-exited totals from WorkerMasterDA, and
 * current and dated attendance from WorkerAttendanceDA.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService
{
    public class ReportService
    {
        /// <summary>
        /// 进场工人总数
        /// </summary>
        /// <returns></returns>
        public int GetEntryCount()
        {
            return WorkerMasterDA.GetEntryCount();
        }

        /// <summary>
        /// 未退场工人总数
        /// </summary>
        /// <returns></returns>
        public int GetNotExitCount()
        {
            return WorkerMasterDA.GetNotExitCount();
        }

        /// <summary>
        /// 正在上的工人信息
        /// </summary>
        /// <returns></returns>
        public List<WorkerAttendance> GetWorkingInfo()
        {
            // Returns the list of WorkerAttendance rows from WorkerAttendanceDA.GetWorkingCount,
            // not a number.
            return WorkerAttendanceDA.GetWorkingCount();
        }

        /// <summary>
        /// 获取出勤工人总数
        /// </summary>
        /// <returns></returns>
        public int GetWorkerAttendance()
        {
            List<WorkerAttendance> list = WorkerAttendanceDA.GetWorkerAttendance(DateTime.Now);
            // A null list counts as 0, so callers always get a number; the figure is the row count
            // returned for DateTime.Now.
            return list == null?0:list.Count;
        }


    }
}
