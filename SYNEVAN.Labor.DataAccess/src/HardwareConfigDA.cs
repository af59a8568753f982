/*
 * Stores hardware device settings in the HardwareConfig table, where each row keeps its settings
 * as a JSON string in ConfigValue. The read methods load rows through DataCommand and then parse
 * that JSON with Newtonsoft into HardwareConfigValue, so the returned entities carry both forms.
 * The write methods store only the string, so the entity's ConfigValue must already hold
 * serialized JSON. Rows are addressed by serial number for load and update, but by SysNo for
 * delete and host marking.
 */
using System.Linq;
using Newtonsoft.Json;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    using System.Collections.Generic;
    using SYNEVAN.Labor.Entity;

    /// <summary>
    /// 硬件配置逻辑处理
    /// </summary>
    public class HardwareConfigDA
    {
        /// <summary>
        /// 添加硬件配置
        /// </summary>
        /// <param name="entity">硬件配置实体</param>
        public static int InsertHardwareConfig(HardwareConfig entity)
        {
            // InDate comes from SQLite's local clock, and the entity's own InDate is not used.
            const string Sql = @" INSERT INTO HardwareConfig
                            (
                                [HardwareType],
                                [HardwareSN],
                                [IsEnable],
                                [ConfigValue],
                                [InDate],[IsHost]
                            ) 
                            VALUES 
                            (
                                @HardwareType,
                                @HardwareSN,
                                @IsEnable,
                                @ConfigValue,
                                DATETIME('now', 'localtime'),@IsHost
                            )";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);

            var result = command.ExecuteScalar<int>();

            return result;
        }

        /// <summary>
        /// 修改硬件配置
        /// </summary>
        /// <param name="entity">硬件配置实体</param>
        public static void UpdateHardwareConfig(HardwareConfig entity)
        {
            // HardwareSN is both the match key and a SET column, so this statement can never
            // change a device's serial number. Every row sharing that serial receives the same
            // values.
            const string Sql = @"UPDATE HardwareConfig SET 
                               [HardwareType] = @HardwareType,
                               [HardwareSN] = @HardwareSN,
                               [ConfigValue] = @ConfigValue,
                               [IsEnable] = @IsEnable,[IsHost]=@IsHost
                        WHERE HardwareSN = @HardwareSN";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);

            command.ExecuteNonQuery();


        }


        /// <summary>
        /// 硬件配置信息
        /// </summary>
        public static HardwareConfig LoadHardwareConfig(string sn)
        {
            const string Sql = @"SELECT 
                            * 
                            FROM HardwareConfig
                            WHERE HardwareSN = @HardwareSN";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@HardwareSN", DbType.String, sn);

            var entity = command.ExecuteEntity<HardwareConfig>();

            if (entity != null)
            {
                // The JSON is parsed only when a row was found. ConfigValue must hold valid JSON
                // text, since Newtonsoft throws on a null string or malformed JSON.
                entity.HardwareConfigValue = JsonConvert.DeserializeObject<HardwareConfigValue>(entity.ConfigValue);
            }


            return entity;

        }


        /// <summary>
        /// 查询硬件配置
        /// </summary>
        public static List<HardwareConfig> QueryHardwareConfig()
        {
            // Sorting by IsHost descending returns rows with the larger IsHost value ahead of the
            // rest.
            const string Sql = @"SELECT 
                            * 
                            FROM HardwareConfig order by IsHost desc";
            DataCommand command = new DataCommand(Sql);
            var list = command.ExecuteEntityList<HardwareConfig>();
            var listResult = new List<HardwareConfig>();

            if (list != null)
            {
                // The lambda fills HardwareConfigValue on the loaded objects themselves and
                // returns them, and ToList forces that parsing to run for every row before
                // returning. A null list from the query yields the empty list created above.
                listResult = list.Select(h =>
                {
                    h.HardwareConfigValue = JsonConvert.DeserializeObject<HardwareConfigValue>(h.ConfigValue);

                    return h;
                }).ToList();
            }


            return listResult;

        }

        /// <summary>
        /// 查询硬件配置
        /// </summary>
        public static List<HardwareConfig> QueryEnabledHardwareConfig()
        {
            const string Sql = @"SELECT 
                            * 
                            FROM HardwareConfig
                           WHERE IsEnable = @IsEnable";
            DataCommand command = new DataCommand(Sql);

            // The YesOrNo.Yes enum is bound as an Int32 so it compares against the integer stored
            // in IsEnable.
            command.SetParameter("@IsEnable", DbType.Int32, YesOrNo.Yes);

            var list = command.ExecuteEntityList<HardwareConfig>();

            var listResult = new List<HardwareConfig>();

            if (list != null)
            {
                listResult = list.Select(h =>
                {
                    h.HardwareConfigValue = JsonConvert.DeserializeObject<HardwareConfigValue>(h.ConfigValue);

                    return h;
                }).ToList();
            }
            return listResult;

        }


        /// <summary>
        /// 将其它类型的硬件设置为不启用
        /// </summary>
        public static void UpdateOtherTypeDisable(int hardwareType)
        {
            // Clears IsEnable on every row of a different type but does not enable rows of the
            // given type; those keep whatever IsEnable value they had.
            const string Sql = @"UPDATE HardwareConfig
                           SET IsEnable = 0
                         WHERE HardwareType <> @HardwareType";

            DataCommand command = new DataCommand(Sql);

            command.SetParameter("@HardwareType", DbType.Int32, hardwareType);
            command.ExecuteNonQuery();
        }


        /// <summary>
        /// 删除设备
        /// </summary>
        public static void DeleteHardwareConfig(int sysNo)
        {
            // Deletion is by SysNo, unlike load and update, which match on the serial number.
            const string Sql = @"DELETE FROM HardwareConfig
                              WHERE SysNo = @SysNo";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@SysNo", DbType.Int32, sysNo);
            command.ExecuteNonQuery();

        }
        /// <summary>
        /// 设置设备主机
        /// </summary>
        public static void SetHost(YesOrNo state, int sysNo)
        {
            // Both values are integers formatted into the SQL. The IsHost<>{0} guard skips a row
            // that already has the requested state, so setting Yes on a row already marked Yes
            // changes nothing. Only the given row is touched; other rows keep their IsHost value.
            var Sql = string.Format("UPDATE HardwareConfig set IsHost={0} where sysNo={1} and IsHost<>{0}",(int)state,sysNo);

            DataCommand command = new DataCommand(Sql);
            
            command.ExecuteNonQuery();
        }

    }
}
