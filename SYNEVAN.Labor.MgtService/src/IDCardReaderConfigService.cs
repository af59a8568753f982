/*
 * Stores and checks ID-card-reader configuration rows through the static methods of
 * IDCardReaderConfigDA. InsertOrUpdate keys each row on the reader type: it updates the existing
 * row for that type, reusing its SysNo, or inserts a new one. Both write paths run
 * CheckIDCardReaderConfig first, so bad input throws a BusinessException before any write. The
 * query, load, delete and disable methods pass straight through to the data layer.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.ServiceClient;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 身份证读卡器配置 Service
    /// </summary>
    public class IDCardReaderConfigService
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="entity"></param>
        public void InsertOrUpdate(IDCardReaderConfig entity)
        {
            // The enum is cast to int for the lookup, so at most one row per reader type is
            // expected to be reused.
            var model = LoadIDCardReaderConfig((int)entity.IDCardReaderType);
            if (model != null)
            {
                // Copying SysNo makes the update hit the stored row and pass the update check,
                // which rejects a key of 0.
                entity.SysNo = model.SysNo;
                UpdateIDCardReaderConfig(entity);
            }
            else
            {
                InsertIDCardReaderConfig(entity);
            }
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="entity"></param>
        public int InsertIDCardReaderConfig(IDCardReaderConfig entity)
        {
            // Creation skips the primary-key check and only enforces the ConfigValue length.
            this.CheckIDCardReaderConfig(entity, true);
            return IDCardReaderConfigDA.InsertIDCardReaderConfig(entity);
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateIDCardReaderConfig(IDCardReaderConfig entity)
        {
            this.CheckIDCardReaderConfig(entity, false);
            IDCardReaderConfigDA.UpdateIDCardReaderConfig(entity);
        }

        /// <summary>
        /// 获取身份证读卡器配置列表
        /// </summary>
        /// <returns></returns>
        public List<IDCardReaderConfig> QueryCardReaderConfigConfig()
        {
            return IDCardReaderConfigDA.QueryCardReaderConfig();
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="sysNo"></param>
        public void DeleteIDCardReaderConfig(int sysNo)
        {
            IDCardReaderConfigDA.DeleteIDCardReaderConfig(sysNo);
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="idCardReaderType"></param>
        /// <returns></returns>
        public IDCardReaderConfig LoadIDCardReaderConfig(int idCardReaderType)
        {
            // The lookup is by reader type, not by SysNo.
            return IDCardReaderConfigDA.LoadIDCardReaderConfig(idCardReaderType);
        }

        /// <summary>
        /// 获取启用的身份证读卡器配置
        /// </summary>
        /// <returns></returns>
        public IDCardReaderConfig LoadEnabledIDCardReaderConfig()
        {
            // Returns a single config, not a list.
            return IDCardReaderConfigDA.LoadEnabledIDCardReaderConfig();
        }
        /// <summary>
        /// 更新非当前身份证读卡器类型的启用状态
        /// </summary>
        /// <returns></returns>
        public void UpdateOtherTypeDisable(int idCardReaderType)
        {
            // The reader type passed in is the one to keep. The data layer is asked to change the
            // enabled state of the other types.
            IDCardReaderConfigDA.UpdateOtherTypeDisable(idCardReaderType);
        }
        #region 对输入数据的校验

        /// <summary>
        /// 对插入和更新的数据进行校验
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="isCreate"></param>
        private void CheckIDCardReaderConfig(IDCardReaderConfig entity, bool isCreate)
        {
            // Reader type is not validated. An update only requires a non-zero SysNo, and
            // ConfigValue, when present, must be at most 4000 characters.
            if (isCreate == false && entity.SysNo == 0)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"), 0);
            }
            if (!string.IsNullOrWhiteSpace(entity.ConfigValue))
            {
                if (entity.ConfigValue.Length > 4000)
                {
                    throw new BusinessException(LangHelper.GetText("配置项Value值(Json格式)长度不能超过4000！"), 0);
                }
            }
        }
        #endregion
    }
}
