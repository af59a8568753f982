/*
 * Stores and reads project records through ProjectDA. DownloadProject inserts a batch one record
 * at a time and returns quietly on a null or empty list.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService
{
    public class ProjectService
    {
        /// <summary>
        /// 添加Project信息
        /// </summary>
        /// <param name="entity"></param>
        public void InsertProject(SYNEVAN.Labor.Entity.Project entity)
        {
            ProjectDA.InsertProject(entity);
        }


        /// <summary>
        /// 删除所有数据
        /// </summary>
        public void DeleteProject()
        {
            // Removes project rows through ProjectDA with no filter passed from here.
            ProjectDA.DeleteProject();
        }

        /// <summary>
        /// 子线程下载信息封装方法
        /// </summary>
        /// <param name="records"></param>
        public void DownloadProject(List<SYNEVAN.Labor.Entity.Project> records)
        {

            if (records == null || !records.Any()) { return; }

            // Each record is a separate InsertProject call, so if one throws, the earlier ones are
            // already written and the rest are skipped.
            records.ForEach(InsertProject);
        }

        /// <summary>
        /// 获取项目数量
        /// </summary>
        /// <returns></returns>
        public int GetProjectCount()
        {
            return ProjectDA.GetProjectCount();
        }

        /// <summary>
        /// 获取项目集合
        /// </summary>
        /// <returns></returns>
        public List<Project> GetProjectList()
        {
            return ProjectDA.GetProjectList();
        }
    }
}
