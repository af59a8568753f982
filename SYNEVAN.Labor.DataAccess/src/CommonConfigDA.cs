/*
 * Stores key/value settings in the CommonConfig table and evaluates business rules kept there as
 * XML. Each rule method loads a row by Key, throws BusinessException when it is missing, returns a
 * neutral result when Status is not Normal, then deserializes Value into CommonRuleXmlConfig and
 * reads checkboxes and parameters by list position. The two services select workers and, through
 * SetCardInvaild, invalidate Normal cards and write CancelCardRecords rows; IsChildren and
 * IsAgeOver share the ageoverrule row at different positions. Deletion sets Status to -999, which
 * GetCommonConfigList leaves out by requiring Status above 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using System.Data;
using System.Configuration;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 功能： 一般配置的数据操作类
    /// </summary>
    public class CommonConfigDA
    {
        /// <summary>
        /// 插入一条一般配置记录
        /// </summary>
        public static int InsertCommonConfig(CommonConfig entity)
        {
            // SysNo is supplied by the caller through the entity, and InDate is stamped by
            // SQLite's local clock.
            string sqlStr = @"INSERT INTO CommonConfig
                (
                    [SysNo],
                [KeyName],
                [Key],
                [Value],
                [Status],
                [MgtFlag],
                [InUserSysNo],
                [InUserName],
                [InDate]
                ) 
                VALUES 
                (
                    @SysNo,
                @KeyName,
                @Key,
                @Value,
                @Status,
                @MgtFlag,
                @InUserSysNo,
                @InUserName,
                DATETIME('now', 'localtime')
                )";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新一条一般配置记录
        /// </summary>
        public static void UpdateCommonConfig(CommonConfig entity)
        {
            // Matched on Key alone, and only Value is written; Status, MgtFlag and the other
            // columns keep their values.
            string sqlStr = @" UPDATE CommonConfig SET 
                            [Value] = @Value
                            WHERE Key = @Key";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除一条一般配置记录
        /// </summary>
        public static void DeleteCommonConfig(int sysNo)
        {
            // Soft delete: the row stays, is left out of GetCommonConfigList by its Status>0
            // filter, and is still returned by LoadCommonConfig and LoadCommonConfigByKey, which
            // apply no Status filter.
            string sqlStr = @"UPDATE CommonConfig SET Status=-999 WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@SysNo", System.Data.DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 查询单个一般配置
        /// </summary>
        /// <param name="sysNo">主键</param>
        public static CommonConfig LoadCommonConfig(int sysNo)
        {
            string sqlStr = @" SELECT  *  FROM CommonConfig  WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@SysNo", System.Data.DbType.Int32, sysNo);

            CommonConfig entity = cmd.ExecuteEntity<CommonConfig>();
            return entity;
        }

        /// <summary>
        /// 查询单个一般配置
        /// </summary>
        /// <param name="key">配置键</param>
        public static CommonConfig LoadCommonConfigByKey(string key)
        {
            string sqlStr = @"SELECT  *  FROM CommonConfig WHERE Key = @Key";

            DataCommand cmd = new DataCommand(sqlStr);
            // The key is bound as DbType.StringFixedLength, unlike the String binding used for
            // lookups elsewhere in these classes.
            cmd.SetParameter("@Key", DbType.StringFixedLength, key);

            CommonConfig entity = cmd.ExecuteEntity<CommonConfig>();
            return entity;
        }

        /// <summary>
        /// 查询一般配置列表
        /// </summary>
        public static List<CommonConfig> GetCommonConfigList()
        {
            string sqlStr = @" SELECT  *  FROM CommonConfig  WHERE Status>0";

            DataCommand cmd = new DataCommand(sqlStr);
            List<CommonConfig> entityList = cmd.ExecuteEntityList<CommonConfig>();
            return entityList;
        }

        /// <summary>
        /// 根据证件号码获取黑名单规则结果
        /// </summary>
        /// <param name="IDCardNmber">证件号码</param>
        /// <param name="IDCardType">证件类型</param>
        /// <returns>黑名单规则结果</returns>
        public static EnumBlackList GetBlackListRuleResult(string IDCardNmber,int IDCardType)
        {
            // Every rule evaluation reads the row again from the database, so a changed setting
            // takes effect on the next call.
            CommonConfig config = LoadCommonConfigByKey("blacklistrule");

            // A missing rule row is an error, whereas a disabled one below simply lets the worker
            // through.
            if (config == null) throw new SYNEVAN.Utility.BusinessException("黑名单规则不存在！");

            /*是否启用 */
            if (config.Status != Status.Normal)
            {
                // A rule whose Status is not Normal counts as switched off and never blocks.
                return EnumBlackList.NotStop;
            }

            // Only a worker found in the blacklist by card number and card type goes on to the
            // rule settings.
            WorkerBlackList workerBlackList = WorkerBlackListDA.LoadWorkerBlackListByIDCardNumber(IDCardNmber, IDCardType);

            if (workerBlackList == null)
            {
                return EnumBlackList.NotStop;
            }

            // The meaning of each item comes from its position in items, so the XML needs at least
            // two items here or indexing throws.
            CommonRuleXmlConfig commonRuleXmlConfig = SYNEVAN.Utility.SerializeHelper.XmlDeserialize<CommonRuleXmlConfig>(config.Value);

            CommonRuleXmlConfigItemInfo ruleItem = commonRuleXmlConfig.items[0];

            //参数一
            if (ruleItem.isChecked)
            {
                // The first checked item wins: items[0] gives Stop even when items[1] is also
                // checked.
                return EnumBlackList.Stop;
            }

            ruleItem = commonRuleXmlConfig.items[1];

            //参数二
            if (ruleItem.isChecked)
            {
                // Reached only when items[0] is unchecked.
                return EnumBlackList.AlertStop;
            }

            return EnumBlackList.NotStop;
        }

        /// <summary>
        /// 是否未成年人
        /// </summary>
        /// <param name="age">年龄</param>
        /// <returns>true 是 false 否</returns>
        public static bool IsChildren(int age)
        {
            // Shares the ageoverrule row with IsAgeOver; items[0] holds the minor limit.
            CommonConfig config = LoadCommonConfigByKey("ageoverrule");

            if (config == null) throw new SYNEVAN.Utility.BusinessException("工人超龄规则不存在！");

            /*是否启用 */
            if (config.Status != Status.Normal)
            {
                return false;
            }

            CommonRuleXmlConfig commonRuleXmlConfig = SYNEVAN.Utility.SerializeHelper.XmlDeserialize<CommonRuleXmlConfig>(config.Value);

            CommonRuleXmlConfigItemInfo ruleItem = commonRuleXmlConfig.items[0];

            //未成年人限制
            if (ruleItem.isChecked)
            {
                // Params must parse as an integer or int.Parse throws; with Params "18", age 17
                // gives true and age 18 gives false.
                return age < int.Parse(ruleItem.Params);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 工人是否已经超龄
        /// </summary>
        /// <param name="age">年龄</param>
        /// <param name="gender">性别</param>
        /// <returns>true 是 false 否</returns>
        public static bool IsAgeOver(int age, Gender gender)
        {
            CommonConfig config = LoadCommonConfigByKey("ageoverrule");

            if (config == null) throw new SYNEVAN.Utility.BusinessException("工人超龄规则不存在！");

            /*是否启用 */
            if (config.Status != Status.Normal)
            {
                return false;
            }

            CommonRuleXmlConfig commonRuleXmlConfig = SYNEVAN.Utility.SerializeHelper.XmlDeserialize<CommonRuleXmlConfig>(config.Value);

            // items[1] applies to Gender.Male and items[2] to any other gender value, so the list
            // needs at least three items.
            CommonRuleXmlConfigItemInfo ruleItem = gender == Gender.Male ? commonRuleXmlConfig.items[1] : commonRuleXmlConfig.items[2];

            if (ruleItem.isChecked)
            {
                // The bound is inclusive: with Params "60", age 60 is over age and 59 is not.
                return age >= int.Parse(ruleItem.Params);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 更新超出教育培训制定天数的人的卡片状态或者工种信息
        /// </summary>
        public static void EducationRuleService()
        {
            CommonConfig config = LoadCommonConfigByKey("educationrule");

            if (config == null) throw new SYNEVAN.Utility.BusinessException("教育培训规则不存在！");

            /*是否启用 */
            if (config.Status != Status.Normal)
            {
                return;
            }

            CommonRuleXmlConfig commonRuleXmlConfig = SYNEVAN.Utility.SerializeHelper.XmlDeserialize<CommonRuleXmlConfig>(config.Value);

            // A checked items[0] switches the rule off even when Status is Normal; items[1] holds
            // the day count in Params.
            CommonRuleXmlConfigItemInfo disabledItem = commonRuleXmlConfig.items[0];
            CommonRuleXmlConfigItemInfo daysItem = commonRuleXmlConfig.items[1];

            //教育记录限制
            if (disabledItem.isChecked)
            {
                return;
            }
            else
            {
                if (daysItem.isChecked)
                {
                    // Read from application settings; a missing key yields null, which is passed
                    // on unchanged.
                    string dictTypeKey = ConfigurationManager.AppSettings["EducationTypeDictTypeKey"];
                    /*获取安全教育培训记录*/
                    List<WorkerTrainingImport> aqjyList = ProjectTrainingDA.GetAQJYTrainging(int.Parse(daysItem.Params), dictTypeKey);
                    /*获取正常卡片工人*/
                    List<WorkerTrainingImport> workerList = WorkerMasterDA.GetAllNormalWorker(int.Parse(daysItem.Params));
                    // Workers with no matching training record are invalidated; Contains uses
                    // WorkerTrainingImport's default equality, so how that type defines equality
                    // decides which workers count as trained.
                    foreach (WorkerTrainingImport w in workerList)
                    {
                        if (!aqjyList.Contains(w))
                        {
                            SetCardInvaild(w);
                        }
                    }
                }
                return ;
            }
        }

        /// <summary>
        /// 更新卡片失效的卡片状态
        /// </summary>
        public static void CardInvaildService()
        {
            // Same layout as the education rule: items[0] checked disables it and items[1].Params
            // holds a day count.
            CommonConfig config = LoadCommonConfigByKey("cartexpirerule");

            if (config == null) throw new SYNEVAN.Utility.BusinessException("卡片失效规则不存在！");

            /*是否启用 */
            if (config.Status != Status.Normal)
            {
                return;
            }

            CommonRuleXmlConfig commonRuleXmlConfig = SYNEVAN.Utility.SerializeHelper.XmlDeserialize<CommonRuleXmlConfig>(config.Value);

            CommonRuleXmlConfigItemInfo disabledItem = commonRuleXmlConfig.items[0];
            CommonRuleXmlConfigItemInfo daysItem = commonRuleXmlConfig.items[1];

            //卡片失效不启用
            if (disabledItem.isChecked)
            {
                return;
            }
            else
            {
                if (daysItem.isChecked)
                {
                    /*获取已经卡片失效的记录*/
                    List<WorkerTrainingImport> list = WorkerAttendanceDA.GetOverTimeAttendance(int.Parse(daysItem.Params));
                    
                    // Every returned record is passed on; SetCardInvaild itself skips cards that
                    // are not Normal.
                    foreach (WorkerTrainingImport w in list)
                    {
                        SetCardInvaild(w);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// 将卡片状态设置为失效
        /// </summary>
        private static void SetCardInvaild(WorkerTrainingImport item)
        {
            // Only Normal cards are touched, so a later run over an already invalid card does
            // nothing.
            if (item.CardStatus == CardStatus.Normal)
            {
                // The && chain runs SetCardInvaid first, so the card is invalidated even when no
                // record follows; a cancel record is written only if the update changed a row, a
                // card number is present and the card is not a temporary card.
                if (WorkerMasterDA.SetCardInvaid(item.IDCardNumber, item.IDCardType, CompleteCardType.SetInvaildByCommonConfig) > 0 && !string.IsNullOrWhiteSpace(item.CardNumber) && item.CardType != CardType.TemporaryCard)
                {
                    // A new GUID becomes DataID, the key CancelCardRecordsDA updates and loads by;
                    // UploadFlag starts as NotUploaded and both user names are "sys".
                    CancelCardRecordsDA.InsertCancelCardRecords(
                          new CancelCardRecords
                          {
                              DataID = Guid.NewGuid().ToString(),
                              CardNumber = item.CardNumber,
                              IDCardNumber = item.IDCardNumber,
                              IDCardType = item.IDCardType,
                              Reason = Reason.Invalid,
                              UploadFlag = UploadFlag.NotUploaded,
                              InUserName = "sys",
                              EditUserName = "sys"
                          });
                }      
            }
            else
                return;
        }
    }
}
