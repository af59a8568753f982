/*
 * Passes attendance work straight through to WorkerAttendanceDA without checks of its own. It
 * handles two record kinds: WorkerAttendance entries, which are flagged as uploaded by DataID, and
 * WorkerLastAttendance rows, which are flagged by worker system number instead. The
 * GetAllNotUpload methods and the matching Update…UploadFlag methods form pairs: one returns
 * pending rows, the other marks a row once it has been uploaded.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.WCFExtensions;

namespace SYNEVAN.Labor.MgtService
{
    public class WorkerAttendanceService
    {
        /// <summary>
        /// 获取所有未上传到总包管理平台的考勤信息
        /// </summary>
        /// <returns>考勤信息列表</returns>
        public List<WorkerAttendance> GetAllNotUploadWorkerAttendance()
        {
            return WorkerAttendanceDA.GetAllNotUploadWorkerAttendance();
        }

        /// <summary>
        /// 获取所有未上传到总包管理平台的最新考勤
        /// </summary>
        /// <returns>最新考勤信息列表</returns>
        public List<WorkerLastAttendance> GetAllNotUploadLastWorkerAttendance()
        {
            return WorkerAttendanceDA.GetAllNotUploadLastWorkerAttendance();
        }

        /// <summary>
        /// 更新已上传到总包管理平台的考勤信息标志
        /// </summary>
        /// <param name="dataID">考勤信息唯一标别ID</param>
        public void UpdateWorkerAttendanceUploadFlag(string dataID)
        {
            WorkerAttendanceDA.UpdateWorkerAttendanceUploadFlag(dataID);
        }

        /// <summary>
        /// 更新已上传到总包管理平台的最新考勤标志
        /// </summary>
        /// <param name="workerSysNo">工人系统编号</param>
        public void UpdateWorkerLastAttendanceUploadFlag(int workerSysNo)
        {
            // Keyed by worker rather than by DataID, so it marks that worker's latest-attendance
            // data.
            WorkerAttendanceDA.UpdateWorkerLastAttendanceUploadFlag(workerSysNo);
        }

        /// <summary>
        /// 插入考勤信息
        /// </summary>
        /// <param name="entity">考勤信息实体</param>
        /// <returns>新创建的考勤信息主键</returns>
        public int InsertWorkerAttendance(WorkerAttendance entity)
        {
            return WorkerAttendanceDA.InsertWorkerAttendance(entity);
        }

        /// <summary>
        /// 插入最新考勤信息
        /// </summary>
        /// <param name="entity">最新考勤信息实体</param>
        /// <returns>新创建的考勤信息主键</returns>
        public int InsertOrUpdateWorkerLastAttendance(WorkerLastAttendance entity)
        {
            // Whether a row is inserted or updated is decided inside WorkerAttendanceDA; the
            // service does no lookup of its own.
            return WorkerAttendanceDA.InsertOrUpdateWorkerLastAttendance(entity);
        }

        /// <summary>
        /// 查询考勤总人天
        /// </summary>
        public int GetWorkerAttendanceTotalByDay(string dayFrom, string dayTo)
        {
            // The day bounds are passed on as strings without parsing, so their format must match
            // what WorkerAttendanceDA expects.
            return WorkerAttendanceDA.GetWorkerAttendanceTotalByDay(dayFrom, dayTo);
        }

        /// <summary>
        /// 查询工人考勤、查询最新考勤
        /// </summary>
        public List<WorkerAttendance> QueryWorkerAttendance(QF_WorkerAttendance filter)
        {
            return WorkerAttendanceDA.QueryWorkerAttendance(filter);
        }
    }
}
