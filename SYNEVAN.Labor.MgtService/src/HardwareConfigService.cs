/*
 * Stores and checks hardware configuration rows by calling the static methods of HardwareConfigDA.
 * InsertOrUpdate treats HardwareSN as the natural key. It looks up an existing row by serial
 * number and updates that row, keeping its SysNo, or inserts a new one. Both write paths run
 * CheckHardwareConfig first, so invalid input throws a BusinessException before anything is
 * written. The read, delete, disable and host methods pass straight through to the data layer.
 * QueryEnabledHardwareConfig also sets AntiPassback on every row it returns.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.ServiceClient;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 硬件配置Service
    /// </summary>
    public class HardwareConfigService
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="entity"></param>
        public void InsertOrUpdate(HardwareConfig entity)
        {
            // The lookup runs before any validation, so a null or blank serial number still
            // reaches the data layer here; CheckHardwareConfig rejects it only afterwards.
            var model = LoadHardwareConfig(entity.HardwareSN);
            if (model != null)
            {
                // Copying the stored SysNo makes the update target the existing row. It also lets
                // the entity pass the update check, which rejects SysNo 0.
                entity.SysNo = model.SysNo;
                UpdateHardwareConfig(entity);
            }
            else
            {
                InsertHardwareConfig(entity);
            }
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="entity"></param>
        public int InsertHardwareConfig(HardwareConfig entity)
        {
            // With isCreate set to true, the primary-key check is skipped. A new entity normally
            // has SysNo 0 at this point.
            this.CheckHardwareConfig(entity, true);
            return HardwareConfigDA.InsertHardwareConfig(entity);
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateHardwareConfig(HardwareConfig entity)
        {
            // With isCreate set to false, a SysNo of 0 throws before the update is sent.
            this.CheckHardwareConfig(entity, false);
            HardwareConfigDA.UpdateHardwareConfig(entity);
        }
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public HardwareConfig LoadHardwareConfig(string sn)
        {
            return HardwareConfigDA.LoadHardwareConfig(sn);
        }
        /// <summary>
        /// 获取启用的配置的硬件
        /// </summary>
        /// <returns></returns>
        public List<HardwareConfig> QueryEnabledHardwareConfig(bool antiPassback = false)
        {
            List<HardwareConfig> hardwareConfigs = HardwareConfigDA.QueryEnabledHardwareConfig();
            if (hardwareConfigs != null && hardwareConfigs.Any())
            {
                // The stored flag is overwritten on each item with the caller's value, which
                // defaults to false. A null or empty list is returned unchanged.
                hardwareConfigs.ForEach(item => { item.AntiPassback = antiPassback; });
            }
            return hardwareConfigs;
        }

        /// <summary>
        /// 获取启用的配置的硬件
        /// </summary>
        /// <returns></returns>
        public List<HardwareConfig> QueryHardwareConfig()
        {
            return HardwareConfigDA.QueryHardwareConfig();
        }

        /// <summary>
        /// 更新非当前设备类型的启用状态
        /// </summary>
        /// <returns></returns>
        public void UpdateOtherTypeDisable(int hardwareType)
        {
            HardwareConfigDA.UpdateOtherTypeDisable(hardwareType);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="sysNo"></param>
        public void DeleteHardwareConfig(int sysNo)
        {
            HardwareConfigDA.DeleteHardwareConfig(sysNo);
        }

        public void SetHardwareHost(YesOrNo status, int sysNo)
        {
            // The status and SysNo are handed to the data layer as they are, with no validation.
            HardwareConfigDA.SetHost(status, sysNo);
        }

        #region 对输入数据的校验

        /// <summary>
        /// 对插入和更新的数据进行校验
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="isCreate"></param>
        private void CheckHardwareConfig(HardwareConfig entity, bool isCreate)
        {
            // An update must carry a non-zero key. Without one, the data layer would not know
            // which row to change.
            if (isCreate == false && entity.SysNo == 0)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"), 0);
            }
            if (string.IsNullOrWhiteSpace(entity.HardwareSN))
            {
                throw new BusinessException(LangHelper.GetText("硬件编码不能为空！"), 0);
            }
            if (!string.IsNullOrWhiteSpace(entity.HardwareSN))
            {
                // Length counts UTF-16 characters. A 400-character serial number passes, and 401
                // characters throws.
                if (entity.HardwareSN.Length > 400)
                {
                    throw new BusinessException(LangHelper.GetText("硬件编码长度不能超过400！"), 0);
                }
            }
            // ConfigValue is optional, so null or whitespace skips the check. Anything longer than
            // 4000 characters, for example 4001, throws.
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
