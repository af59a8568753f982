/*
 * Keeps the TeamMember table, which holds each worker's entry and exit records per team, in step
 * when a worker or a team leader is registered. The write paths treat an ID card (type plus
 * number) as having one record with Status.Available: they look up that record, mark it
 * Status.Delete, then insert a fresh one. InsertTeamMember and UpdateTeamMember set the upload
 * flag themselves. The controller overload writes through TeamMemberDA directly so it keeps the
 * flag and status it has chosen. The remaining methods pass straight through to TeamMemberDA.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.WCFExtensions;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 进退场人员绑定在TeamMember表，之前的逻辑有问题，这里统一处理下
    /// </summary>
    public class TeamMemberService
    {
        /// <summary>
        /// (worker)班组长进行进退场登记时触发：班组组长变更进场则退掉之前的组长信息，再将现在的组长信息进行进场
        /// </summary>
        public void InsertOrUpdateTeamMember(WorkerMaster worker)
        {
            //检查下是否存在，若存在则变为退场
            TeamMember oldMem = LoadTeamMember((int)worker.IDCardType, worker.IDCardNumber, Status.Available);
            // Only the currently active record is retired; records already at Status.Delete are
            // left as they are.
            if (oldMem != null)
            {
                oldMem.Status = Status.Delete;
                // Going through UpdateTeamMember also sets the retired record to
                // UploadFlag.NoNeed.
                UpdateTeamMember(oldMem);
            }

            //创建新的记录并插入
            TeamMember member = new TeamMember()
            {
                TeamDataID = worker.TeamDataID,
                IDCardType = (int)worker.IDCardType,
                IDCardNumber = worker.IDCardNumber,
                TeamWorkerType = TeamWorkerType.Member,
                DataID = Guid.NewGuid().ToString()
            };
            // InsertTeamMember forces Status.Available and UploadFlag.Uploaded, so the new record
            // starts active and marked as uploaded; the role set here is always Member.
            InsertTeamMember(member);
        }

        /// <summary>
        /// (controller)从后台过来的班组工人的进退场记录，之前记录的无论是动才进场还是动才退场则再插入一法新记录
        /// </summary>
        public void InsertOrUpdateTeamMember(TeamMember teamMember)
        {
            // Set before either branch so both the update and the insert write the Changed flag.
            teamMember.UploadFlag = UploadFlag.Changed;
            //此方法被页面修改，后台直接修改无法被查到
            TeamMember existing = LoadTeamMember(teamMember.DataID);
            if (existing != null)
            {
                // When a stored record exists, the incoming status asks for Available and the
                // stored one differs, the stored status wins. For example, stored Delete plus
                // incoming Available stays Delete, while incoming Delete over stored Available is
                // applied.
                if (existing.Status != teamMember.Status && teamMember.Status == Status.Available)
                {
                    teamMember.Status = existing.Status;
                }
                // SysNo is copied from the stored row, so the caller only has to supply DataID.
                teamMember.SysNo = existing.SysNo;
                // Written through TeamMemberDA rather than UpdateTeamMember, which would replace
                // the Changed flag with NoNeed.
                TeamMemberDA.UpdateTeamMember(teamMember);
            }
            else
            {
                // Only an entry (Available) needs the active-record check; a new exit record is
                // inserted as given.
                if (teamMember.Status == Status.Available)
                {
                    //若进场则检查下该工人之前已退场
                    TeamMemberService teamMemberService = ServiceHelper.GetService<TeamMemberService>();
                    TeamMember activeMember = teamMemberService.LoadTeamMember(teamMember.IDCardType, teamMember.IDCardNumber, Status.Available);
                    if (activeMember != null)
                    {
                        //退场
                        activeMember.Status = Status.Delete;
                        // The retired record is set to NoNeed so only the new record carries the
                        // Changed flag.
                        activeMember.UploadFlag = UploadFlag.NoNeed;
                        TeamMemberDA.UpdateTeamMember(activeMember);
                    }
                }
                // Calls TeamMemberDA directly instead of InsertTeamMember, which would overwrite
                // the status with Available and the flag with Uploaded.
                TeamMemberDA.InsertTeamMember(teamMember);
            }
        }

        /// <summary>
        /// 根据DataID返回进退场信息
        /// </summary>
        public TeamMember LoadTeamMember(string dataID)
        {
            return TeamMemberDA.LoadTeamMember(dataID);
        }

        /// <summary>
        /// 根据证件类型和证件号查询进退场信息
        /// </summary>
        public TeamMember LoadTeamMember(int idCardType, string idCardNumber, Status? status)
        {
            return TeamMemberDA.LoadTeamMember(idCardType, idCardNumber, status);
        }

        /// <summary>
        /// 返回在场未退场的班组人员数量
        /// </summary>
        public int GetTeamMemberCount()
        {
            return TeamMemberDA.GetTeamMemberCount();
        }

        /// <summary>
        /// 根据班组编码查找班组成员
        /// </summary>
        public List<TeamMember> LoadTeamMemberByTeamDataID(string TeamDataID)
        {
            return TeamMemberDA.LoadTeamMemberByTeamDataID(TeamDataID);
        }

        /// <summary>
        /// 插入进退场信息
        /// </summary>
        public int InsertTeamMember(TeamMember entity)
        {
            // Whatever the caller set is overwritten here: every record inserted through this
            // method is active and marked uploaded.
            entity.UploadFlag = UploadFlag.Uploaded;
            entity.Status = Status.Available;
            return TeamMemberDA.InsertTeamMember(entity);
        }

        /// <summary>
        /// 更新进退场信息
        /// </summary>
        public void UpdateTeamMember(TeamMember entity)
        {
            //编辑后不允许再改成需要上传
            entity.UploadFlag = UploadFlag.NoNeed;

            TeamMemberDA.UpdateTeamMember(entity);
        }

        /// <summary>
        /// 清除进退场信息中的班组长
        /// </summary>
        public void ClearTeamLeaderByTeam(string teamDataID)
        {
            TeamMemberDA.ClearTeamLeaderByTeam(teamDataID);
        }

        /// <summary>
        /// (接口)更改班组组长
        /// </summary>
        public void UpdateTeamLeader(string teamDataID, int idCardType, string idCardNumber)
        {
            //清除老的班组组长记录
            TeamMemberDA.ClearTeamLeaderByWorker(idCardType, idCardNumber);

            //更改在场人员记录
            TeamMember member = LoadTeamMember(idCardType, idCardNumber, Status.Available);
            // If the worker has an active record, it becomes the leader record and is moved to the
            // given team, so no second row is created.
            if (member != null)
            {
                member.TeamWorkerType = TeamWorkerType.Leader;
                member.TeamDataID = teamDataID;
                UpdateTeamMember(member);
            }
            else
            {
                // With no active record, a new leader record is created, and InsertTeamMember
                // gives it Status.Available and UploadFlag.Uploaded.
                member = new TeamMember()
                {
                    TeamDataID = teamDataID,
                    IDCardType = idCardType,
                    IDCardNumber = idCardNumber,
                    TeamWorkerType = TeamWorkerType.Leader,
                    DataID = Guid.NewGuid().ToString()
                };
                InsertTeamMember(member);
            }
        }

        /// <summary>
        /// 删除进退场记录
        /// </summary>
        public void DeleteTeamMember(WorkerMaster worker)
        {
            TeamMemberDA.DeleteTeamMember(worker);
        }

        /// <summary>
        /// 更改进退场记录的上传状态为已上传
        /// </summary>
        public void UpdateTeamMemberUploadFlag(string dataID)
        {
            TeamMemberDA.UpdateTeamMemberUploadFlag(dataID);
        }

        /// <summary>
        /// 获取所有未上传的班组成员
        /// </summary>
        /// <returns></returns>
        public List<TeamMember> GetAllNotUploadTeamMember()
        {
            return TeamMemberDA.GetAllNotUploadTeamMember();
        }

        /// <summary>
        /// 返回班组数量：返回的DataTable包含4种类型
        /// 班组总数，总包方总数，分包方总数和班组组长总数
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetTeamCount()
        {
            return TeamMemberDA.GetTeamCount();
        }

        /// <summary>
        /// 获取人员所在班组情况
        /// </summary>
        /// <param name="cardType">证件类型</param>
        /// <param name="idCardNumber">证件号</param>
        public List<TeamMember> GetTeamMembers(IDCardType cardType, string idCardNumber)
        {
            return TeamMemberDA.GetTeamMembers(cardType, idCardNumber);
        }
    }
}
