using System.Collections.Generic;
using System.Xml.Serialization;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 通用规则配置（CommonConfig.Value中的XML），
    /// 格式：&lt;CommonRuleXmlConfig&gt;&lt;items&gt;&lt;item isChecked="true" Params="16" /&gt;...&lt;/items&gt;&lt;/CommonRuleXmlConfig&gt;
    /// </summary>
    [XmlRoot("CommonRuleXmlConfig")]
    public class CommonRuleXmlConfig
    {
        /// <summary>
        /// 规则项
        /// </summary>
        [XmlArray("items")]
        [XmlArrayItem("item")]
        public List<CommonRuleXmlConfigItemInfo> items { get; set; } = new List<CommonRuleXmlConfigItemInfo>();
    }
}
