using System.Xml.Serialization;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 通用规则配置项
    /// </summary>
    public class CommonRuleXmlConfigItemInfo
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        [XmlAttribute("isChecked")]
        public bool isChecked { get; set; }

        /// <summary>
        /// 规则参数
        /// </summary>
        [XmlAttribute("Params")]
        public string Params { get; set; }
    }
}
