/*
 * Validates and stores reviews of subcontractors and teams, passing each call on to TeamReviewDA.
 * Insert and update first run CheckTeamReview, which throws a BusinessException with a localized
 * message on the first rule broken, so nothing is written for an invalid entity. Delete, load,
 * query and the upload-flag methods do no checking of their own.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.WCFExtensions;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 分包方和班组评价服务
    /// </summary>
    public class TeamReviewService
    {
        /// <summary>
        /// 创建分包方和班组评价
        /// </summary>
        /// <param name="entity">分包方和班组评价实体</param>
        /// <returns>新创建的分包方和班组评价主键</returns>
        public int InsertTeamReview(TeamReview entity)
        {
            //检查分包方和班组评价
            this.CheckTeamReview(entity, true);

            // Reached only when every check has passed; creates need no SysNo, and the returned
            // key comes from the data layer.
            return TeamReviewDA.InsertTeamReview(entity);
        }

        /// <summary>
        /// 更新分包方和班组评价
        /// </summary>
        /// <param name="entity">分包方和班组评价实体</param>
        public void UpdateTeamReview(TeamReview entity)
        {
            //检查分包方和班组评价
            this.CheckTeamReview(entity, false);

            TeamReviewDA.UpdateTeamReview(entity);
        }

        /// <summary>
        /// 删除分包方和班组评价
        /// </summary>
        /// <param name="sysNo">分包方和班组评价主键</param>
        public void DeleteTeamReview(int sysNo)
        {
            TeamReviewDA.DeleteTeamReview(sysNo);
        }

        /// <summary>
        /// 返回分包方和班组评价实体
        /// </summary>
        /// <param name="sysNo">分包方和班组评价主键编号</param>
        /// <returns>分包方和班组评价实体</returns>
        public TeamReview LoadTeamReview(int sysNo)
        {
            return TeamReviewDA.LoadTeamReview(sysNo);
        }

        /// <summary>
        /// 查询符合条件的分包方和班组评价实体列表
        /// </summary>
        /// <param name="entity">分包方和班组评价查询实体,为空则表示无需过滤</param>
        /// <returns>符合条件的分包方和班组评价实体列表</returns>
        public List<TeamReview> QueryTeamReview(TeamReview entity, HasReview? hasReview)
        {
            return TeamReviewDA.QueryTeamReview(entity, hasReview);
        }

        /// <summary>
        /// 获取所有未上传到总包管理平台的分包方和班组评价信息
        /// </summary>
        /// <returns>分包方和班组评价列表</returns>
        public List<TeamReview> GetAllNotUploadTeamReview()
        {
            return TeamReviewDA.GetAllNotUploadTeamReview();
        }

        /// <summary>
        /// 更新已上传到总包管理平台的分包方和班组评价标志
        /// </summary>
        /// <param name="dataID">分包方和班组评价唯一标别ID</param>
        public void UpdateTeamReviewUploadFlag(string dataID)
        {
            TeamReviewDA.UpdateTeamReviewUploadFlag(dataID);
        }

        /// <summary>
        /// 检查建班组评价实体
        /// </summary>
        /// <param name="entity">班组评价实体实体</param>
        /// <param name="isCreate">是否为创建</param>
        private void CheckTeamReview(TeamReview entity, bool isCreate)
        {
            // Updates need a non-zero SysNo to identify the row; creates skip this rule.
            if (!isCreate && (entity.SysNo == 0))
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }
            // Subcontractor name and review note are required; team name is optional but
            // length-limited.
            if (string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                throw new BusinessException(LangHelper.GetText("分包方名称不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                // The limit counts string length including any surrounding spaces, so a
                // 101-character name is rejected while exactly 100 passes.
                if (entity.SubContractorName.Length > 100)
                {
                    throw new BusinessException(LangHelper.GetText("分包方名称长度不能超过100！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.TeamName))
            {
                if (entity.TeamName.Length > 100)
                {
                    throw new BusinessException(LangHelper.GetText("班组名称长度不能超过100！"));
                }
            }
            if (string.IsNullOrWhiteSpace(entity.Note))
            {
                throw new BusinessException(LangHelper.GetText("评价说明不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.Note))
            {
                // The note may hold up to 800 characters; an 801-character note throws here after
                // all earlier checks have passed.
                if (entity.Note.Length > 800)
                {
                    throw new BusinessException(LangHelper.GetText("评价说明长度不能超过800！"));
                }
            }
        }

    }
}
