/*
 * Serves common configuration rows and rule checks from CommonConfigDA. Key lookups reject a blank
 * key with a BusinessException before querying, insert and update run checkCommonConfig before the
 * data-access write, and the count loads the full list. The rule methods cover the identity-number
 * blacklist, the child-labour and age limits, and the education and card-expiry updates. Each of
 * them hands its arguments straight to CommonConfigDA and returns its result unchanged.
 */
using System.Collections.Generic;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.MgtService
{
    public class CommonConfigService
    {
        /// <summary>
        /// 获取配置信息的总数
        /// </summary>
        public int GetCommonConfigCount()
        {
            // Counting loads every configuration row, and a null list gives 0.
            List<CommonConfig> commonConfigs = CommonConfigDA.GetCommonConfigList();
            if (commonConfigs != null)
            {
                return commonConfigs.Count;
            }
            return 0;
        }

        /// <summary>
        /// 插入或更新配置信息
        /// </summary>
        /// <param name="commonConfig"></param>
        public void InsertOrUpdateCommonConfig(CommonConfig commonConfig)
        {
            // The existence check goes through LoadCommonConfigByKey, so a config whose Key is
            // null or whitespace raises a BusinessException here instead of being inserted.
            CommonConfig existingConfig = LoadCommonConfigByKey(commonConfig.Key);
            if (existingConfig != null)
            {
            }
            else
            {
                InsertCommonConfig(commonConfig);
            }
        }

        /// <summary>
        /// 加载配置信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public CommonConfig LoadCommonConfigByKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new BusinessException(LangHelper.GetText("配置数据的Key不能为空"));
            }
            return CommonConfigDA.LoadCommonConfigByKey(key);
        }

        /// <summary>
        /// 插入配置信息
        /// </summary>
        /// <param name="commonConfig"></param>
        public void InsertCommonConfig(CommonConfig commonConfig)
        {
            this.checkCommonConfig(commonConfig);
            CommonConfigDA.InsertCommonConfig(commonConfig);
        }

        /// <summary>
        /// 更新配置信息
        /// </summary>
        /// <param name="commonConfig"></param>
        public void UpdateCommonConfig(CommonConfig commonConfig)
        {
            this.checkCommonConfig(commonConfig);
            CommonConfigDA.UpdateCommonConfig(commonConfig);
        }

        /// <summary>
        /// 加载所有配置信息
        /// </summary>
        /// <returns></returns>
        public List<CommonConfig> LoadList()
        {
            // Returns the data-access list unchanged, without the null-to-0 handling that
            // GetCommonConfigCount applies.
            return CommonConfigDA.GetCommonConfigList();
        }

        /// <summary>
        ///  检查配置信息
        /// </summary>
        /// <param name="commonConfig"></param>
        public void checkCommonConfig(CommonConfig commonConfig)
        {
        }

        /// <summary>
        /// 获取证件号黑名单 12&13、16&17
        /// </summary>
        /// <param name="IDCardNmber"></param>
        /// <param name="IDCardType"></param>
        /// <returns></returns>
        public EnumBlackList GetBlackListRuleResult(string IDCardNmber, int IDCardType)
        {
            // The identity number and card type go to the data-access rule check as given; unlike
            // the key lookup, no blank check is done here.
            return CommonConfigDA.GetBlackListRuleResult(IDCardNmber, IDCardType);
        }
        /// <summary>
        /// 18.  童工限制	
        /// </summary>
        /// <param name="age"></param>
        /// <returns></returns>
        public bool IsChildren(int age)
        {
            // The age is passed through as given; the limit it is compared against is decided in
            // CommonConfigDA.
            return CommonConfigDA.IsChildren(age);
        }
        /// <summary>
        /// 19.  特殊工种年龄限制	
        /// </summary>
        /// <param name="age"></param>
        /// <param name="gender"></param>
        /// <returns></returns>
        public bool IsAgeOver(int age, Gender gender)
        {
            // Both age and gender are forwarded, and any per-gender threshold is applied in
            // CommonConfigDA.
            return CommonConfigDA.IsAgeOver(age, gender);
        }
        /// <summary>
        /// 更新学历
        /// </summary>
        public void EducationRuleService()
        {
            CommonConfigDA.EducationRuleService();
        }
        /// <summary>
        /// 更新卡失效
        /// </summary>
        public void CardInvaildService()
        {
            CommonConfigDA.CardInvaildService();
        }
    }
}
