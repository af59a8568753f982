/*
 * Keeps a local list of projects and their contractors in the Project table. Rows are added one at
 * a time, removed all at once, counted, or read back ordered by ProjectSysNo. There is no per-row
 * update or delete.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class ProjectDA
    {
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static int InsertProject(Project entity)
        {
            // The ProjectSysNo column is filled from the entity's SysNo through @SysNo. The method
            // returns whatever ExecuteNonQuery reports.
            string sql = @"INSERT INTO [Project]
                (
                [ProjectCode],
                [ProjectSysNo],
                [ContractorCode],
                [ContractorName],
                [ProjectName],
                [ParentContractorCode],
                [ParentProjectSysNo]
                ) 
                VALUES 
                (
                @ProjectCode,
                @SysNo,
                @ContractorCode,
                @ContractorName,
                @ProjectName,
                @ParentContractorCode,
                @ParentProjectSysNo
                )";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除所有的工地
        /// </summary>
        public static void DeleteProject()
        {
            // Removes every row, with no condition.
            string sql = @"DELETE FROM Project";
            DataCommand cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取工地总记录数
        /// </summary>
        public static int GetProjectCount()
        {
            string sql = "SELECT count(1) FROM Project ";
            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 获取所有工地和所有承包商
        /// </summary>
        public static List<Project> GetProjectList()
        {
            string sql = "SELECT * FROM Project ORDER BY projectSysNo";
            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteEntityList<Project>();
        }
    }
}
