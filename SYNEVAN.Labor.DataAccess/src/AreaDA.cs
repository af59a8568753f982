/*
 * Reads and writes the Area table of a SQLite database through DataCommand: single-row insert and
 * update, lookups by SortCode, a birth-place name built from the leading characters of a code, and
 * a batch replace. Each method builds its SQL text, binds parameters on a fresh DataCommand and
 * runs it once, so no state is shared between calls. The batch method deletes the rows whose Code
 * matches an incoming area and then inserts every area, both within one command text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 功能说明：地区字典操作类
    /// </summary>
    public class AreaDA
    {
        /// <summary>
        /// 插入一条地区字典记录
        /// </summary>
        public static int InsertArea(Area entity)
        {
            // InDate is not taken from the entity; SQLite's DATETIME('now', 'localtime') stamps it
            // with the database's local time at insert.
            string sqlStr = @"INSERT INTO Area
                ( [Code],
                [SortCode],
                [Name],
                [Pinyin],
                [ZoneName],
                [AreaType],
                [InDate]
                ) 
                VALUES 
                ( @Code,
                @SortCode,
                @Name,
                @Pinyin,
                @ZoneName,
                @AreaType,
                DATETIME('now', 'localtime')
                )";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新一条地区字典记录
        /// </summary>
        public static void UpdateArea(Area entity)
        {
            // Rows are matched on SortCode, and the same parameter is written back into SortCode,
            // so this cannot change a row's SortCode; Code and the other listed columns are
            // overwritten.
            string sqlStr = @"UPDATE Area SET 
                    [Code] = @Code,
                [SortCode] = @SortCode,
                [Name] = @Name,
                [Pinyin] = @Pinyin,
                [ZoneName] = @ZoneName,
                [AreaType] = @AreaType
            WHERE SortCode = @SortCode";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 查询单个地区字典
        /// </summary>
        /// <param name="sortCode">主键</param>
        public static Area LoadArea(string sortCode)
        {
            // Code is not in the select list, so the Area built from this query carries no Code
            // from the row.
            string sqlStr = @"SELECT SortCode
                ,Name
                ,Pinyin
                ,ZoneName
                ,AreaType
                ,InUserName
                ,InDate 
      FROM Area WHERE SortCode=@SortCode";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@SortCode", DbType.String, sortCode);

            Area entity = cmd.ExecuteEntity<Area>();
            return entity;
        }

        /// <summary>
        /// 查询地区字典列表
        /// </summary>
        public static List<Area> LoadAreaList()
        {
            string sqlStr = @"SELECT SortCode
                ,Name
                ,Pinyin
                ,ZoneName
                ,AreaType
                ,InUserName
                ,InDate 
            FROM Area";

            DataCommand cmd = new DataCommand(sqlStr);
            List<Area> entityList = cmd.ExecuteEntityList<Area>();
            return entityList;
        }

        /// <summary>
        /// 根据出生地代码获取地区名称组合
        /// </summary>
        /// <param name="birthPlaceCode">出生地代码</param>
        public static string LoadBirthPlace(string birthPlaceCode)
        {
            // Null, blank or codes shorter than 4 characters give an empty string, because both
            // prefixes below need 4 characters; for example "123" returns empty.
            if (string.IsNullOrWhiteSpace(birthPlaceCode) || birthPlaceCode.Length < 4)
                return string.Empty;

            // Example: "110105" gives "11" here and "1101" below, and both are looked up as
            // SortCode values.
            string twoDigitCode = birthPlaceCode.Substring(0, 2);

            string fourDigitCode = birthPlaceCode.Substring(0, 4);

            // group_concat joins the Name of every matching row with commas into one value; when
            // no row matches it yields NULL, which is handled below.
            string sqlStr = @"SELECT group_concat(Name) as BirthPlaceName FROM area 
                            WHERE SortCode = @TwoDigitCode
                               OR SortCode = @FourDigitCode";


            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@TwoDigitCode", DbType.String, twoDigitCode);
            cmd.SetParameter("@FourDigitCode", DbType.String, fourDigitCode);

            DataRow row = cmd.ExecuteDataRow();
            // A NULL aggregate arrives as DBNull, so a missing row, null or DBNull all fall
            // through to an empty string.
            if (row != null && row["BirthPlaceName"] != null && row["BirthPlaceName"] != System.DBNull.Value)
                return (string)row["BirthPlaceName"];
            else
                return string.Empty;
        }

        public static void BatchInsertOrUpdateArea(List<Area> areas)
        {
            // An empty list returns before any SQL is built, since a VALUES clause with no rows
            // would be invalid; a null list throws from Any().
            if (!areas.Any())
            {
                return;
            }
            // These codes become the IN condition of the DELETE, so rows already holding an
            // incoming Code are removed before the insert.
            List<string> codes = areas.Select(f => f.Code).ToList();

            List<string> valueRows = new List<string>();
            for (int index = 0; index < areas.Count; index++)
            {
                // One tuple per area, with each placeholder suffixed by the list index; two areas
                // give "(@Code0, ...)" and "(@Code1, ...)", joined by commas below.
                valueRows.Add(string.Format("(@Code{0}, @SortCode{0}, @Name{0}, @Pinyin{0}, @ZoneName{0}, @AreaType{0}, @InDate{0})", index));
            }

            // DELETE and INSERT run as two statements in one command text; #STRWHERE# is a marker
            // replaced further down with the Code condition.
            string sqlText = @"DELETE FROM Area #STRWHERE# ;
          INSERT INTO Area
                ( [Code],
                [SortCode],
                [Name],
                [Pinyin],
                [ZoneName],
                [AreaType],
                [InDate]
                ) 
                VALUES " + string.Join(",", valueRows);

            DataCommand cmd = new DataCommand(sqlText);
            for (int index = 0; index < areas.Count; index++)
            {
                Area area = areas[index];
                cmd.SetParameter("@Code" + index, DbType.String, area.Code);
                cmd.SetParameter("@SortCode" + index, DbType.String, area.SortCode);
                cmd.SetParameter("@Name" + index, DbType.String, area.Name);
                cmd.SetParameter("@Pinyin" + index, DbType.String, area.Pinyin);
                cmd.SetParameter("@ZoneName" + index, DbType.String, area.ZoneName);
                cmd.SetParameter("@AreaType" + index, DbType.Object, area.AreaType);
                // InDate comes from the application clock as each row is bound, unlike InsertArea,
                // which uses SQLite's clock.
                cmd.SetParameter("@InDate" + index, DbType.DateTime, DateTime.Now);
            }
            // Builds the IN condition on Code from the collected codes; its text is read back
            // through QueryConditionString.
            cmd.QuerySetCondition("Code", ConditionOperation.In, System.Data.DbType.UInt32, codes);
            // The search pattern includes the space before the marker, so the condition text
            // replaces both the space and #STRWHERE#.
            cmd.CommandText = cmd.CommandText.Replace(" #STRWHERE#", cmd.QueryConditionString);
            cmd.ExecuteNonQuery();
          
        }

    }
}
