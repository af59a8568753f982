/*
 * Manages team award records stored locally and merges records received from elsewhere, following
 * the same pattern as the misconduct service. Local inserts and updates go through
 * CheckTeamGoodRecords. DownloadTeamGoodRecords skips validation and saves each incoming record as
 * already uploaded: it updates when a local row with the same DataID exists and inserts otherwise.
 * The not-uploaded query and the flag update pass through to TeamGoodRecordsDA.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class TeamGoodRecordsService
    {
        /// <summary>
        /// The editing user's name is passed to the data layer along with the key; neither is
        /// checked here.
        /// </summary>
        public void DeleteTeamGoodRecords(int sysNo, string editUserName)
        {
            TeamGoodRecordsDA.DeleteTeamGoodRecords(sysNo, editUserName);
        }

        /// <summary>
        /// Null or empty input returns at once. Records are processed in list order, each with its
        /// own lookup and save, and no transaction is opened here.
        /// </summary>
        public void DownloadTeamGoodRecords(List<TeamGoodRecords> records)
        {
            if (records == null || !records.Any())
            {
                return;
            }

            records.ForEach(DownloadTeamGoodRecord);
        }

        public List<TeamGoodRecords> GetAllNotUploadTeamGoodRecords()
        {
            return TeamGoodRecordsDA.GetAllNotUploadTeamGoodRecords();
        }

        public int InsertTeamGoodRecords(TeamGoodRecords entity)
        {
            CheckTeamGoodRecords(entity, true);

            return TeamGoodRecordsDA.InsertTeamGoodRecords(entity);
        }

        public TeamGoodRecords LoadTeamGoodRecords(int sysNo)
        {
            return TeamGoodRecordsDA.LoadTeamGoodRecords(sysNo);
        }

        public List<TeamGoodRecords> QueryTeamGoodRecords(int subContractorSysNo)
        {
            return TeamGoodRecordsDA.QueryTeamGoodRecords(subContractorSysNo);
        }

        public void UpdateTeamGoodRecords(TeamGoodRecords entity)
        {
            CheckTeamGoodRecords(entity, false);

            TeamGoodRecordsDA.UpdateTeamGoodRecords(entity);
        }

        /// <summary>
        /// 更新上传状态成已上传状态
        /// </summary>
        /// <param name="dataID"></param>
        public void UpdateTeamGoodRecordsUploadFlag(string dataID)
        {
            TeamGoodRecordsDA.UpdateTeamGoodRecordsUploadFlag(dataID);
        }

        /// <summary>
        /// 获取班组奖项信息
        /// </summary>
        /// <returns></returns>
        public List<TeamGoodRecords> LoadTeamGoodRecordsByStatus(Status status = Status.Normal)
        {
            return TeamGoodRecordsDA.LoadTeamGoodRecordsByStatus(status);
        }

        /// <summary>
        /// SysNo 0 is rejected only for updates. TeamName (100), ContractorCode (40) and Details
        /// (500) are length-capped only when non-blank, so a record with all three empty passes.
        /// </summary>
        private void CheckTeamGoodRecords(TeamGoodRecords entity, bool isCreate)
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

            if (!string.IsNullOrWhiteSpace(entity.Details))
            {
                if (entity.Details.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("奖项说明长度不能超过500！"));
                }
            }
        }

        /// <summary>
        /// The branch depends only on whether a local row shares the incoming DataID. The record is
        /// saved as received, without CheckTeamGoodRecords, so the length rules for local edits do
        /// not apply to downloaded data.
        /// </summary>
        private void DownloadTeamGoodRecord(TeamGoodRecords record)
        {
            record.UploadFlag = UploadFlag.Uploaded;//下载标受令设成已上传
            var entity = TeamGoodRecordsDA.LoadTeamGoodRecordsByDataId(record.DataID);

            // Unlike the misconduct merge, the local SysNo is not copied onto the record before
            // the update; the update matches the stored row by DataID, so it needs no SysNo.
            if (entity != null)
            {
                TeamGoodRecordsDA.UpdateTeamGoodRecords(record);
            }
            else
            {
                TeamGoodRecordsDA.InsertTeamGoodRecords(record);
            }
        }
    }
}
