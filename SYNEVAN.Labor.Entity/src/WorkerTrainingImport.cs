using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 参训工人（按证件类型和证件号码判断相等）
    /// </summary>
    public class WorkerTrainingImport
    {
        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 卡状态
        /// </summary>
        public CardStatus? CardStatus { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public CardType CardType { get; set; }

        /// <summary>
        /// 考勤时间
        /// </summary>
        public DateTime? CheckTime { get; set; }

        /// <summary>
        /// 证件类型和证件号码相同即为同一工人
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is WorkerTrainingImport other && other.IDCardType == IDCardType && other.IDCardNumber == IDCardNumber;
        }

        /// <summary>
        /// 按证件类型和证件号码计算
        /// </summary>
        public override int GetHashCode()
        {
            return ((int)IDCardType * 397) ^ (IDCardNumber ?? "").GetHashCode();
        }
    }
}
