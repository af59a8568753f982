/*
 * Handles the project-master record that LoadProjectMaster reads without any key, so the data
 * layer decides which record comes back. Loading fills display fields from the area, dictionary
 * and hardware tables. InsertProjectSummary validates with CheckProjectSummary before writing. The
 * update and delete calls forward straight to ProjectMasterDA without that check.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 工地基础信息表
    /// </summary>
    public class ProjectMasterService
    {
        #region Insert
        /// <summary>
        /// 招标文件的摘要信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertProjectSummary(ProjectMaster entity)
        {
            CheckProjectSummary(entity, true);
            return ProjectMasterDA.InsertProjectSummary(entity);
        }
        #endregion

        #region Load
        /// <summary>
        /// 加载工程信息
        /// </summary>
        /// <returns></returns>
        public SYNEVAN.Labor.Entity.ProjectMaster LoadProjectMaster()
        {
            // A null result skips every lookup below and is returned as null.
            ProjectMaster entity = ProjectMasterDA.LoadProjectMaster();
            if (entity != null)
            {
                // Name lookups tolerate missing rows: an unknown AreaCode or category leaves
                // AreaName or ProjectCategoryName as the loaded entity had them.
                Area area = AreaDA.LoadArea(entity.AreaCode);
                if (area != null) entity.AreaName = area.Name;
                CommonDict projectCategory = CommonDictDA.LoadCommonDict(entity.ProjectCategory);
                if (projectCategory != null) entity.ProjectCategoryName = projectCategory.DictName;

                // Only enabled hardware counts; with none, HardWareCount and CardNumberLength keep
                // whatever the loaded entity carried.
                List<HardwareConfig> hardwareConfigList = HardwareConfigDA.QueryEnabledHardwareConfig();
                if (hardwareConfigList != null && hardwareConfigList.Count > 0)
                {
                    entity.HardWareCount = hardwareConfigList.Count;
                    // Card length comes from the first enabled device's read mode alone. For
                    // example, three enabled devices give HardWareCount 3 and the card length for
                    // the mode of device [0], whatever modes the other two use.
                    entity.CardNumberLength = GlobalData.GetCardLength(hardwareConfigList[0].ReadCardMode);
                }
            }

            return entity;
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新配置文件
        /// </summary>
        /// <param name="config">最新配置文件的字符串</param>
        public void UpdateProjectConfig(string config,string projectCode)
        {
            // Stores the configuration string for the given projectCode without parsing or
            // checking it here.
            ProjectMasterDA.UpdateProjectConfig(config,projectCode);
        }
        /// <summary>
        /// 招标文件的摘要信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public void UpdateProjectSummary(ProjectMaster entity)
        {
            // Writes without calling CheckProjectSummary, so the insert-time rules do not run on
            // this path.
            ProjectMasterDA.UpdateProjectSummary(entity);
        }
        /// <summary>
        /// 更新工程基础信息
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateProjectMasterInfo(ProjectMaster entity)
        {
            ProjectMasterDA.UpdateProjectMasterInfo(entity);
        }

        /// <summary>
        /// 更新项目检测结果
        /// </summary>
        /// <param name="checkResult"></param>
        public void UpdateProjectCheckResult(string projectCode, int checkResult)
        {
            ProjectMasterDA.UpdateProjectCheckResult(projectCode, checkResult);
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除所有数据
        /// </summary>
        public void DeleteProject()
        {
            // No key is passed, so this method does not scope the delete to one project.
            ProjectMasterDA.DeleteProject();
        }
        #endregion

        #region Check
        /// <summary>
        /// Throws BusinessException on the first failure. ProjectCode must be non-empty; this check
        /// uses IsNullOrEmpty, so a whitespace-only code passes. ContractorCode may be at most 40
        /// characters, SecretKey is required and may be at most 50, and Version may be at most 20.
        /// </summary>
        private void CheckProjectSummary(ProjectMaster entity, bool isCreate)
        {
            if (string.IsNullOrEmpty(entity.ProjectCode))
                throw new BusinessException(LangHelper.GetText("请传入项目编号！"));
            if (!string.IsNullOrWhiteSpace(entity.ContractorCode))
            {
                if (entity.ContractorCode.Length > 40)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("关联的总包方编号，也是对接时的APPID长度不能超过40！"));

            }
            if (string.IsNullOrWhiteSpace(entity.SecretKey))
                throw new BusinessException(LangHelper.GetText("验签密钥不能为空！"));
            if (!string.IsNullOrWhiteSpace(entity.SecretKey))
            {
                // A 50-character key passes; a 51-character one throws.
                if (entity.SecretKey.Length > 50)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("验签密钥长度不能超过50！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.Version))
            {
                if (entity.Version.Length > 20)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("版本长度不能超过20！"));
            }
        }
        #endregion
    }
}
