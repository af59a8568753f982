/*
 * Exposes payroll-detail records by forwarding each call unchanged to the static PayRollDetailDA
 * class. It adds no validation or transformation of its own. Most methods key records by the
 * integer sysNo, but the upload flag is set by a string dataID.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService
{
    public class PayRollDetailService
    {
        /// <summary>
        /// 检查记录是否存在
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public bool ExistBySysNo(int sysNo)
        {
            // The answer comes entirely from PayRollDetailDA; nothing is cached here.
            return PayRollDetailDA.ExistBySysNo(sysNo);
        }
        /// <summary>
        /// 计算表的数量
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return PayRollDetailDA.GetCount();
        }
        /// <summary>
        /// 增加数据库条目
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertPayRollDetail(PayRollDetail entity)
        {
            // No checks run before the insert, unlike PayRollService.InsertPayRoll; the returned
            // int is whatever PayRollDetailDA.InsertPayRollDetail returns.
            return PayRollDetailDA.InsertPayRollDetail(entity);
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="entity"></param>
        public void UpdatePayRollDetail(PayRollDetail entity)
        {
            // Passes the entity through without checking SysNo, so an entity with key 0 reaches
            // the data layer as is.
            PayRollDetailDA.UpdatePayRollDetail(entity);
        }
        /// <summary>
        /// 按主键删除数据
        /// </summary>
        /// <param name="sysNo"></param>
        public void DeletePayRollDetail(int sysNo)
        {
            PayRollDetailDA.DeletePayRollDetail(sysNo);
        }
        /// <summary>
        /// 按主键加载数据
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public PayRollDetail LoadPayRollDetail(int sysNo)
        {
            return PayRollDetailDA.LoadPayRollDetail(sysNo);
        }
        /// <summary>
        /// 获取还没有上传的数据集合
        /// </summary>
        /// <returns></returns>
        public List<PayRollDetail> GetAllNotUploadPayRollDetail()
        {
            // Paired with UpdatePayRollDetailUploadFlag, which marks a record by its string dataID
            // rather than by the integer sysNo the other methods take.
            return PayRollDetailDA.GetAllNotUploadPayRollDetail();

        }
        /// <summary>
        /// 更新已上传标记
        /// </summary>
        /// <param name="dataID"></param>
        public void UpdatePayRollDetailUploadFlag(string dataID)
        {
            // Keyed by the string dataID, not sysNo; the matching rule lives in the data layer.
            PayRollDetailDA.UpdatePayRollDetailUploadFlag(dataID);
        }
        public List<Entity.PayRollDetail> GetPayRollDetailList(QF_PayRollDetail filter)
        {
            // Filtering rules live entirely in QF_PayRollDetail and the data layer; this method
            // passes the filter through.
            return PayRollDetailDA.GetPayRollDetailList(filter);
        }
    }
}
