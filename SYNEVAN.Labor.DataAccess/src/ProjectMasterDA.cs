/*
 * Stores the registered project's settings in ProjectMaster, which the read treats as a single
 * row: LoadProjectMaster takes the first row, and DeleteProject clears the whole table.
 * InsertProjectSummary writes only the registration fields and sets CheckResult to 0. The
 * descriptive columns are filled later by UpdateProjectMasterInfo, and Config and CheckResult each
 * have their own update. Every update is keyed on ProjectCode, so it changes nothing when the code
 * does not match the stored row.
 */
using System;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class ProjectMasterDA
    {
        /// <summary>
        ///  获取工地信息
        /// </summary>
        /// <returns></returns>
        public static ProjectMaster LoadProjectMaster()
        {
            // Without ORDER BY, LIMIT 0,1 returns an unspecified row when more than one exists.
            // CloudUrl is not selected, so the loaded entity does not carry it.
            string sql = @"SELECT ProjectCode,
                [ContractorCode],
                [SecretKey],
                [Version],
                [ProjectName],
                [Pinyin],
                [ProjectDescription],
                [ProjectCategory],
                [OwnerName],
                [ContractorName],
                [AreaCode],
                [TotalContractAmt],
                [BuildingArea],
                [StartDate],
                [CompleteDate],
                [ProjectStatus],
                [IsMajorProject],
                CheckResult ,
                [Config]
                FROM ProjectMaster limit 0,1";

            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteEntity<ProjectMaster>();
        }

        /// <summary>
        ///  登记工地
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static int InsertProjectSummary(ProjectMaster entity)
        {
            // Columns not listed, such as ProjectName and Config, are not set by this insert and
            // stay at the table's defaults until UpdateProjectMasterInfo or UpdateProjectConfig
            // writes them.
            string sql = @"INSERT INTO ProjectMaster
                (ProjectCode,
                [ContractorCode],
                [SecretKey],
                [Version],
                CloudUrl,
                CheckResult,
                [IsMajorProject]
                ) 
                VALUES 
                (
                @ProjectCode,
                @ContractorCode,
                @SecretKey,
                @Version,
                @CloudUrl,
                0,
                @IsMajorProject
                )";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            int result = cmd.ExecuteNonQuery();
            return result;
        }

        /// <summary>
        /// Writes Config alone, keyed on ProjectCode, and leaves every other column untouched.
        /// </summary>
        public static void UpdateProjectConfig(string config, string projectCode)
        {
            string sql = @"UPDATE ProjectMaster SET 
                Config = @Config
            WHERE ProjectCode = @ProjectCode";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@Config", DbType.String, config);
            cmd.SetParameter("@ProjectCode", DbType.String, projectCode);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新工地信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static void UpdateProjectSummary(ProjectMaster entity)
        {
            // ProjectCode is both the key and the new value, so it never changes here. In effect
            // only SecretKey is updated.
            string sql = @"UPDATE ProjectMaster SET 
                ProjectCode = @ProjectCode,
                [SecretKey] = @SecretKey
            WHERE ProjectCode = @ProjectCode";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        ///  更新工地体检状态
        /// </summary>
        /// <param name="projectCode"></param>
        /// <param name="checkResult"></param>
        public static void UpdateProjectCheckResult(string projectCode, int checkResult)
        {
            // CheckResult starts at 0 from InsertProjectSummary and changes only through this
            // method.
            string sql = @"UPDATE ProjectMaster SET 
                CheckResult = @CheckResult
            WHERE ProjectCode = @ProjectCode";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@CheckResult", DbType.Int32, checkResult);
            cmd.SetParameter("@ProjectCode", DbType.String, projectCode);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        ///  删除工地
        /// </summary>
        public static void DeleteProject()
        {
            // Deletes every row of ProjectMaster, not just one project selected by code.
            string sql = @"DELETE FROM ProjectMaster";
            DataCommand cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 修改工地信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static void UpdateProjectMasterInfo(ProjectMaster entity)
        {
            // Rewrites the descriptive columns from the entity. ProjectCode, CheckResult, Config
            // and CloudUrl keep their stored values.
            string sql = @" UPDATE ProjectMaster SET      
                [ContractorCode] = @ContractorCode,     
                [SecretKey] = @SecretKey,
                [Version] = @Version,         
                [ProjectName] = @ProjectName,
                [Pinyin] = @Pinyin,
                [ProjectDescription] = @ProjectDescription,
                [ProjectCategory] = @ProjectCategory,
                [OwnerName] = @OwnerName,
                [ContractorName] = @ContractorName,
                [AreaCode] = @AreaCode,
                [TotalContractAmt] = @TotalContractAmt,
                [BuildingArea] = @BuildingArea,
                [StartDate] = @StartDate,
                [CompleteDate] = @CompleteDate,
                [ProjectStatus] = @ProjectStatus,
                [IsMajorProject] = @IsMajorProject
            WHERE ProjectCode = @ProjectCode";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }
    }
}
