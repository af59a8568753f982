/*
 * Manages team misconduct records stored locally and merges records received from elsewhere. Local
 * inserts and updates pass CheckTeamBadRecords. DownloadTeamBadRecords skips that check: it marks
 * each incoming record as uploaded, then updates the local row with the same DataID or inserts a
 * new one. GetAllNotUploadTeamBadRecords and UpdateTeamBadRecordsUploadFlag read and set the
 * upload flag through the data layer.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class TeamBadRecordsService
    {
        public void DeleteTeamBadRecords(int sysNo, string editUserName)
        {
            TeamBadRecordsDA.DeleteTeamBadRecords(sysNo, editUserName);
        }

        /// <summary>
        /// A null or empty list is a no-op. Records are merged one at a time in list order, with no
        /// transaction in this method, so a failure part-way leaves the earlier records already
        /// written.
        /// </summary>
        public void DownloadTeamBadRecords(List<TeamBadRecords> records)
        {
            if (records == null || !records.Any())
            {
                return;
            }

            records.ForEach(DownloadTeamBadRecord);
        }

        public List<TeamBadRecords> GetAllNotUploadTeamBadRecords()
        {
            return TeamBadRecordsDA.GetAllNotUploadTeamBadRecords();
        }

        public int InsertTeamBadRecords(TeamBadRecords entity)
        {
            CheckTeamBadRecords(entity, true);

            return TeamBadRecordsDA.InsertTeamBadRecords(entity);
        }

        public TeamBadRecords LoadTeamBadRecords(int sysNo)
        {
            return TeamBadRecordsDA.LoadTeamBadRecords(sysNo);
        }

        public List<TeamBadRecords> QueryTeamBadRecords(int subContractorSysNo)
        {
            return TeamBadRecordsDA.QueryTeamBadRecords(subContractorSysNo);
        }

        public void UpdateTeamBadRecords(TeamBadRecords entity)
        {
            CheckTeamBadRecords(entity, false);

            TeamBadRecordsDA.UpdateTeamBadRecords(entity);
        }

        /// <summary>
        /// 更新上传状态成已上传状态
        /// </summary>
        /// <param name="dataID"></param>
        public void UpdateTeamBadRecordsUploadFlag(string dataID)
        {
            TeamBadRecordsDA.UpdateTeamBadRecordsUploadFlag(dataID);
        }

        /// <summary>
        /// 获取有效班组不良记录信息
        /// </summary>
        /// <returns></returns>
        public List<TeamBadRecords> LoadTeamBadRecordsByStatus(Status status = Status.Normal)
        {
            return TeamBadRecordsDA.LoadTeamBadRecordsByStatus(status);
        }

        /// <summary>
        /// An update with SysNo 0 is rejected. Every other rule is a length cap applied only when
        /// the field has content: TeamName 100, ContractorCode 40, and Reason and ProcessResult 500
        /// each.
        /// </summary>
        private void CheckTeamBadRecords(TeamBadRecords entity, bool isCreate)
        {
            if (!isCreate && entity.SysNo == 0)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }

            if (!string.IsNullOrWhiteSpace(entity.TeamName))
            {
                if (entity.TeamName.Length > 100)
                {
                    throw new BusinessException(LangHelper.GetText("班组名称长度不能超过100！"));
                }
            }

            if (!string.IsNullOrWhiteSpace(entity.ContractorCode))
            {
                if (entity.ContractorCode.Length > 40)
                {
                    throw new BusinessException(LangHelper.GetText("创建进入的总包方Code长度不能超过40！"));
                }
            }

            if (!string.IsNullOrWhiteSpace(entity.Reason))
            {
                if (entity.Reason.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("事件发详细缘由长度不能超过500！"));
                }
            }

            if (!string.IsNullOrWhiteSpace(entity.ProcessResult))
            {
                if (entity.ProcessResult.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("事件处理结果长度不能超过500！"));
                }
            }
        }

        /// <summary>
        /// UploadFlag is set before either save, so a merged record is stored as uploaded. The
        /// local row is found by DataID, and its SysNo is copied onto the incoming record so the
        /// update targets it. For example, a record arriving with SysNo 0 whose DataID matches
        /// local row 17 is saved with SysNo 17. When nothing matches, the record is inserted.
        /// </summary>
        private void DownloadTeamBadRecord(TeamBadRecords record)
        {
            record.UploadFlag = UploadFlag.Uploaded;//下载标受令设成已上传
            var entity = TeamBadRecordsDA.LoadTeamBadRecordsByDataId(record.DataID);

            if (entity != null)
            {
                record.SysNo = entity.SysNo;
                TeamBadRecordsDA.UpdateTeamBadRecords(record);
            }
            else
            {
                TeamBadRecordsDA.InsertTeamBadRecords(record);
            }
        }
    }
}
