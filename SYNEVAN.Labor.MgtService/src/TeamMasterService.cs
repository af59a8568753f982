/*
 * Validates team records, sets their upload flag according to how each was last written, and
 * passes them to TeamMasterDA. Records are addressed by DataID for load, delete, existence and
 * flag updates, while CheckTeamMaster requires a non-zero SysNo for updates. A local insert is
 * stored as NoUpload with Normal status, and a local update as Updated. A record merged through
 * InsertOrUpdateTeamMaster is stored as Uploaded and skips validation.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class TeamMasterService
    {
        /// <summary>
        /// The flag is set first, so either branch saves the record as uploaded. The lookup is by
        /// DataID: when a row is found the record updates it. Otherwise the record is inserted as
        /// given, keeping its incoming Status rather than forcing Normal as InsertTeamMaster does.
        /// </summary>
        public void InsertOrUpdateTeamMaster(TeamMaster team)
        {
            team.UploadFlag = UploadFlag.Uploaded;//下载标受令设成已上传
            var teamInfo = LoadTeamMaster(team.DataID);

            if (teamInfo != null)
            {
                team.DataID = teamInfo.DataID;
                TeamMasterDA.UpdateTeamMaster(team);
            }
            else
            {
                TeamMasterDA.InsertTeamMaster(team);
            }
        }

        /// <summary>
        /// Validation runs before the flags are set, so a rejected entity is left unchanged. On
        /// success the caller's entity itself is modified, ending with UploadFlag NoUpload and
        /// Status Normal whatever it arrived with.
        /// </summary>
        public int InsertTeamMaster(TeamMaster entity)
        {
            CheckTeamMaster(entity, true);
            entity.UploadFlag = UploadFlag.NoUpload;
            entity.Status = Status.Normal;
            return TeamMasterDA.InsertTeamMaster(entity);
        }

        public void UpdateTeamMaster(TeamMaster entity)
        {

            CheckTeamMaster(entity, false);
            // Every successful local edit is flagged Updated; for a record that was merged as
            // Uploaded, this moves it from Uploaded to Updated.
            entity.UploadFlag = UploadFlag.Updated;
            TeamMasterDA.UpdateTeamMaster(entity);
        }

        public int GetTeamMasterCount()
        {
            return TeamMasterDA.GetTeamMasterCount();
        }

        public void DeleteTeamMaster(string dataID)
        {
            TeamMasterDA.DeleteTeamMaster(dataID);
        }

        public TeamMaster LoadTeamMaster(string dataID)
        {
            return TeamMasterDA.LoadTeamMaster(dataID);
        }

        public List<TeamMaster> QueryTeamMaster(TeamMaster entity)
        {
            return TeamMasterDA.QueryTeamMaster(entity);
        }

        public bool ExistByDataID(string DataId)
        {
            return TeamMasterDA.ExistByDataID(DataId);
        }

        public bool ExistByTeamName(string teamName)
        {
            return TeamMasterDA.ExistByTeamName(teamName);
        }

        public List<TeamMaster> GetAllNotUploadTeamMaster()
        {
            return TeamMasterDA.GetAllNotUploadTeamMaster();
        }

        public void UpdateTeamMasterUploadFlag(string dataID)
        {
            TeamMasterDA.UpdateTeamMasterUploadFlag(dataID);
        }

        /// <summary>
        /// SubContractorName is required (at most 100 characters) and TeamLeader must be non-null.
        /// TeamName, Contact and Note are optional, with caps of 100, 50 and 200 characters.
        /// </summary>
        private void CheckTeamMaster(TeamMaster entity, bool isCreate)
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
            if (string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                throw new BusinessException(LangHelper.GetText("分包方名称不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                if (entity.SubContractorName.Length > 100)
                {
                    throw new BusinessException(LangHelper.GetText("分包方名称长度不能超过100！"));
                }
            }

            if (entity.TeamLeader == null)
            {
                throw new BusinessException(LangHelper.GetText("班组长不能为空！"));
            }

            if (!string.IsNullOrWhiteSpace(entity.Contact))
            {
                if (entity.Contact.Length > 50)
                {
                    throw new BusinessException(LangHelper.GetText("联系方式长度不能超过50！"));
                }
            }

            if (!string.IsNullOrWhiteSpace(entity.Note))
            {
                if (entity.Note.Length > 200)
                {
                    throw new BusinessException(LangHelper.GetText("备注长度不能超过200！"));
                }
            }

        }


    }
}
