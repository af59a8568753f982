/*
 * Stores and reads project-to-subcontractor links through Project_SubContractorDA.
 * DownloadProjectSubContractor inserts a batch one link at a time and returns at once on a null or
 * empty list.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService
{
    public class Project_SubContractorService
    {
        /// <summary>
        /// 添加ProjectSubContractor信息
        /// </summary>
        /// <param name="entity"></param>
        public void InsertProjectSubContractor(Project_SubContractor entity)
        {
            Project_SubContractorDA.InsertProjectSubContractor(entity);
        }


        /// <summary>
        /// 删除所有数据
        /// </summary>
        public void DeleteProjectSubContractor()
        {
            // Removes link rows with no filter passed from here.
            Project_SubContractorDA.DeleteProjectSubContractor();
        }

        /// <summary>
        /// 子线程下载信息封装方法
        /// </summary>
        /// <param name="records"></param>
        public void DownloadProjectSubContractor(List<SYNEVAN.Labor.Entity.Project_SubContractor> records)
        {

            if (records == null || !records.Any()) { return; }

            // One insert per link: an exception stops the loop with the earlier links already
            // written.
            records.ForEach(InsertProjectSubContractor);
        }

        /// <summary>
        /// 获取项目与施工队伍的关系数
        /// </summary>
        /// <returns></returns>
        public int GetProjectSubContractorCount()
        {
            // Counts link rows, not distinct projects or subcontractors, as far as this call
            // passes anything.
            return Project_SubContractorDA.GetProjectSubContractorCount();
        }

        /// <summary>
        /// 按项目加载施工队伍
        /// </summary>
        /// <param name="projectSysNo"></param>
        /// <returns></returns>
        public List<SubContractorInfo> GetSubContractorByProjectSysNo(int projectSysNo)
        {
            // Returns SubContractorInfo rows for one project, chosen by its integer key.
            return Project_SubContractorDA.GetSubContractorByProjectSysNo(projectSysNo);
        }
    }
}
