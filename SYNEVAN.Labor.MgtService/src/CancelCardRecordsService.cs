/*
 * Passes cancel-card record operations through to CancelCardRecordsDA and adds one piece of logic,
 * the download path. DownloadCancelCardRecords walks a list of records. For each one it looks up
 * the stored copy by DataID, marks the incoming record as uploaded, and then updates or inserts it
 * depending on whether a stored copy was found.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService
{
    public class CancelCardRecordsService
    {
        /// <summary>
        /// 插入销卡记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertCancelCardRecords(CancelCardRecords entity)
        {
            return CancelCardRecordsDA.InsertCancelCardRecords(entity);
        }

        /// <summary>
        /// 更新销卡记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateCancelCardRecords(CancelCardRecords entity)
        {
            return CancelCardRecordsDA.UpdateCancelCardRecords(entity);
        }

        /// <summary>
        /// 获取所有未上传的销卡记录
        /// </summary>
        /// <returns></returns>
        public List<CancelCardRecords> GetAllNotUploadCancelCardRecords()
        {
            return CancelCardRecordsDA.GetAllNotUploadCancelCardRecords();
        }

        /// <summary>
        /// 根据ID更新销卡记录信息
        /// </summary>
        /// <param name="dataID"></param>
        public void UpdateCancelCardRecordsUploadFlag(string dataID)
        {
            CancelCardRecordsDA.UpdateCancelCardRecordsUploadFlag(dataID);
        }

        /// <summary>
        /// 根据ID获取销卡记录信息
        /// </summary>
        /// <param name="dataID"></param>
        public CancelCardRecords LoadCancelCardRecordsByDataID(string dataID)
        {
            return CancelCardRecordsDA.LoadCancelCardRecordsByDataID(dataID);
        }

        /// <summary>
        /// 获取表中数据的总记录数
        /// </summary>
        /// <returns></returns>
        public int GetCancelCardRecordsCount()
        {
            return CancelCardRecordsDA.GetCancelCardRecordsCount();
        }

        /// <summary>
        /// 下载销卡记录实体
        /// </summary>
        /// <param name="records"></param>
        public void DownloadCancelCardRecords(List<CancelCardRecords> records)
        {
            // A null or empty list returns at once, with no database call.
            if (records == null || !records.Any())
            {
                return;
            }

            // Records are handled in list order; if one throws, List.ForEach stops and the later
            // records are not written.
            records.ForEach(DownloadCancelCardRecord);
        }

        /// <summary>
        /// 下载单个销卡记录实体，先加载，如果数据库存在则更新，否则插入
        /// </summary>
        /// <param name="record"></param>
        private void DownloadCancelCardRecord(CancelCardRecords record)
        {
            CancelCardRecords currentModel = LoadCancelCardRecordsByDataID(record.DataID);
            // The flag is set on the caller's object before either write, so the stored row
            // carries UploadFlag.YES whether it is updated or newly inserted.
            record.UploadFlag = UploadFlag.YES;
            if (currentModel != null)
            {
                // The update writes the incoming record as a whole; the loaded copy only decides
                // which branch runs.
                CancelCardRecordsDA.UpdateCancelCardRecords(record);
            }
            else
            {
                CancelCardRecordsDA.InsertCancelCardRecords(record);
            }
        }
    }
}
