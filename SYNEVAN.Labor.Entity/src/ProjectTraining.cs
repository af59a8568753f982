using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 项目培训
    /// </summary>
    public class ProjectTraining
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 培训时间
        /// </summary>
        public DateTime TrainingTime { get; set; }

        /// <summary>
        /// 培训时长
        /// </summary>
        public decimal TrainingDuration { get; set; }

        /// <summary>
        /// 培训名称
        /// </summary>
        public string TrainingName { get; set; }

        /// <summary>
        /// 培训类型（字典编号）
        /// </summary>
        public int TrainingTypeSysNo { get; set; }

        /// <summary>
        /// 培训类型名称（查询列）
        /// </summary>
        public string TrainingTypeSysNoStr { get; set; }

        /// <summary>
        /// 培训类型名称
        /// </summary>
        public string TrainingTypeName { get; set; }

        /// <summary>
        /// 培训人
        /// </summary>
        public string Trainer { get; set; }

        /// <summary>
        /// 培训描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参训工人（WorkerTrainingImport列表的JSON）
        /// </summary>
        public string Workers { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
