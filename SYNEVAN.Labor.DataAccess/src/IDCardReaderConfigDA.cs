/*
 * Keeps ID card reader settings in the IDCardReaderConfig table, with each reader's settings held
 * as JSON in ConfigValue and rows addressed by reader type. Insert, update and the enable toggle
 * write through DataCommand using the entity's properties or single bound values. Only
 * QueryCardReaderConfig also parses ConfigValue into IDCardReadConfigValue; both Load methods
 * return the raw string and leave that property unset. IDCardReaderType acts as the key for update
 * and load, while SysNo is the key for delete.
 */
using Newtonsoft.Json;
using System.Data;
using System.Linq;

namespace SYNEVAN.Labor.DataAccess
{
    using System.Collections.Generic;
    using SYNEVAN.Labor.Entity;


    /// <summary>
    /// 身份证读卡器配置
    /// </summary>
    public class IDCardReaderConfigDA
    {


        /// <summary>
        /// 添加身份证读卡器配置
        /// </summary>
        /// <param name="entity">身份证读卡器配置实体</param>
        public static int InsertIDCardReaderConfig(IDCardReaderConfig entity)
        {
            // InUserSysNo and InUserName come from the entity, and InDate comes from SQLite's
            // local clock. The trailing SELECT LAST_INSERT_ROWID() supplies the new row id that
            // ExecuteScalar returns.
            const string Sql = @"INSERT INTO IDCardReaderConfig
                                    (
                                    [IDCardReaderType],
                                    [IsEnable],
                                    [ConfigValue],
                                    [InUserSysNo],
                                    [InUserName],
                                    [InDate]
                                    ) 
                                    VALUES 
                                    (
                                    @IDCardReaderType,
                                    @IsEnable,
                                    @ConfigValue,
                                    @InUserSysNo,
                                    @InUserName,
                                    DATETIME('now', 'localtime')
                                    );
                                    SELECT LAST_INSERT_ROWID();";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);

            var result = command.ExecuteScalar<int>();

            return result;
        }


        public static List<IDCardReaderConfig> QueryCardReaderConfig()
        {
            const string Sql = @"SELECT 
                            * 
                            FROM IDCardReaderConfig";
            DataCommand command = new DataCommand(Sql);

            var configList = command.ExecuteEntityList<IDCardReaderConfig>();

            var listResult = new List<IDCardReaderConfig>();
            if (configList != null)
            {
                // Each loaded object receives its parsed JSON in place, and a null or malformed
                // ConfigValue makes Newtonsoft throw. A null list from the query leaves the empty
                // list created above.
                listResult = configList.Select(h =>
                {
                    h.IDCardReadConfigValue = JsonConvert.DeserializeObject<IDCardReadConfigValue>(h.ConfigValue);

                    return h;
                }).ToList();
            }


            return listResult;
        }


        /// <summary>
        /// 修改身份证读卡器配置
        /// </summary>
        /// <param name="entity">身份证读卡器配置实体</param>
        public static void UpdateIDCardReaderConfig(IDCardReaderConfig entity)
        {
            // The reader type is both the match key and a SET column, so the type cannot be
            // changed here, and every row of that type receives the same values. InUserSysNo,
            // InUserName and InDate keep their inserted values.
            const string Sql = @"UPDATE IDCardReaderConfig SET 
                                [IDCardReaderType] = @IDCardReaderType,
                                [IsEnable] = @IsEnable,
                                [ConfigValue] = @ConfigValue
                         WHERE IDCardReaderType = @IDCardReaderType";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);
            command.ExecuteNonQuery();

        }
        /// <summary>
        /// 删除身份证读卡器配置
        /// </summary>
        /// <param name="sysNo">身份证读卡器配置系统编号</param>
        public static void DeleteIDCardReaderConfig(int sysNo)
        {
            const string Sql = @"DELETE FROM IDCardReaderConfig
                              WHERE SysNo = @SysNo";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@SysNo", DbType.Int32, sysNo);
            command.ExecuteNonQuery();


        }



        /// <summary>
        /// 读取身份证读卡器配置
        /// </summary>
        public static IDCardReaderConfig LoadIDCardReaderConfig(int idCardReaderType)
        {
            const string Sql = @"SELECT 
                * 
                FROM IDCardReaderConfig 
                WHERE IDCardReaderType = @IDCardReaderType";
            DataCommand command = new DataCommand(Sql);

            command.SetParameter("@IDCardReaderType", DbType.Int32, idCardReaderType);
            // Returns a single row for the type without parsing ConfigValue, so
            // IDCardReadConfigValue stays null; a caller that needs the object must parse the
            // string itself.
            IDCardReaderConfig entity = command.ExecuteEntity<IDCardReaderConfig>();

            return entity;
        }



        /// <summary>
        /// 加载已启用的身份证读卡器
        /// </summary>
        public static IDCardReaderConfig LoadEnabledIDCardReaderConfig()
        {
            const string Sql = @"SELECT 
                * 
                FROM IDCardReaderConfig 
                WHERE IsEnable = @IsEnable";
            DataCommand command = new DataCommand(Sql);

            // ExecuteEntity yields one entity, so if several rows are enabled only one of them
            // comes back. ConfigValue is again left unparsed.
            command.SetParameter("@IsEnable", DbType.Int32, YesOrNo.Yes);
            IDCardReaderConfig entity = command.ExecuteEntity<IDCardReaderConfig>();

            return entity;
        }

        /// <summary>
        /// 将其它类型的身份证读卡器都设置为不启用
        /// </summary>
        public static void UpdateOtherTypeDisable(int idCardReaderType)
        {
            // Sets IsEnable to 0 on every other reader type and leaves rows of the given type as
            // they are, so enabling the chosen reader takes a separate update.
            const string Sql = @"UPDATE IDCardReaderConfig
                           SET IsEnable = 0
                         WHERE IDCardReaderType <> @IDCardReaderType";

            DataCommand command = new DataCommand(Sql);

            command.SetParameter("@IDCardReaderType", DbType.Int32, idCardReaderType);
            command.ExecuteNonQuery();
        }

    }
}
