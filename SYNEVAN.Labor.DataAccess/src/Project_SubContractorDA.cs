/*
 * Keeps the links between projects and subcontractors in ProjectSubContractor, each link tagged
 * with a ContractorType. Links are inserted one at a time, cleared all together and counted. They
 * are also used to look up the SubContractorInfo rows tied to one project.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class Project_SubContractorDA
    {
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static int InsertProjectSubContractor(Project_SubContractor entity)
        {
            string sql = @"INSERT INTO ProjectSubContractor
                (
                ProjectSysNo,
                SubContractorSysNo,
                ContractorType
                ) 
                VALUES 
                (
                @ProjectSysNo,
                @SubContractorSysNo,
                @ContractorType
                )";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除所有
        /// </summary>
        public static void DeleteProjectSubContractor()
        {
            // Removes every link for every project, with no condition.
            string sql = @"DELETE FROM ProjectSubContractor";
            DataCommand cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取工地和承包商总记录数
        /// </summary>
        public static int GetProjectSubContractorCount()
        {
            string sql = "SELECT count(1) FROM ProjectSubContractor ";
            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 根据当前工地系统编号获取承包商
        /// </summary>
        /// <param name="projectSysNo">当前工地系统编号</param>
        /// <returns>承包商实体列表</returns>
        public static List<SubContractorInfo> GetSubContractorByProjectSysNo(int projectSysNo)
        {
            // The DISTINCT subquery collapses repeated links, so a subcontractor linked to the
            // project several times, for example under two ContractorTypes, appears once. The
            // inner JOIN drops link numbers with no SubContractorInfo row, and a project with no
            // links yields no rows.
            string sql = @"
                        SELECT *
                          FROM SubContractorInfo sc
                               JOIN
                               (
                                   SELECT DISTINCT subcontractorsysno
                                     FROM ProjectSubContractor ps
                                    WHERE ps.ProjectSysNo = @ProjectSysNo
                               )
                               da ON sc.sysno = da.subcontractorsysno;";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@ProjectSysNo", DbType.Int32, projectSysNo);
            return cmd.ExecuteEntityList<SubContractorInfo>();
        }

    }
}
