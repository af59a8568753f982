using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 项目信息
    /// </summary>
    public class ProjectMaster
    {
        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }

        /// <summary>
        /// 总包单位编码
        /// </summary>
        public string ContractorCode { get; set; }

        /// <summary>
        /// 接口密钥
        /// </summary>
        public string SecretKey { get; set; }

        /// <summary>
        /// 接口版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 平台地址
        /// </summary>
        public string CloudUrl { get; set; }

        /// <summary>
        /// 校验结果
        /// </summary>
        public int CheckResult { get; set; }

        /// <summary>
        /// 是否重点项目
        /// </summary>
        public int IsMajorProject { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string Pinyin { get; set; }

        /// <summary>
        /// 项目描述
        /// </summary>
        public string ProjectDescription { get; set; }

        /// <summary>
        /// 项目类别
        /// </summary>
        public string ProjectCategory { get; set; }

        /// <summary>
        /// 项目类别名称
        /// </summary>
        public string ProjectCategoryName { get; set; }

        /// <summary>
        /// 建设单位名称
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// 总包单位名称
        /// </summary>
        public string ContractorName { get; set; }

        /// <summary>
        /// 项目所在地编码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 项目所在地
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 合同总金额
        /// </summary>
        public decimal TotalContractAmt { get; set; }

        /// <summary>
        /// 建筑面积
        /// </summary>
        public decimal BuildingArea { get; set; }

        /// <summary>
        /// 开工日期
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// 竣工日期
        /// </summary>
        public DateTime? CompleteDate { get; set; }

        /// <summary>
        /// 项目状态
        /// </summary>
        public int ProjectStatus { get; set; }

        /// <summary>
        /// 项目配置
        /// </summary>
        public string Config { get; set; }

        /// <summary>
        /// 门禁设备数量
        /// </summary>
        public int HardWareCount { get; set; }

        /// <summary>
        /// 卡号长度
        /// </summary>
        public int CardNumberLength { get; set; }
    }
}
