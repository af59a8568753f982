/*
 * Handles two SQLite tables: CommonDictType, keyed by DictTypeKey, and CommonDict, whose rows
 * carry a DictTypeKey and are keyed by SysNo. Insert and update methods take their values from the
 * entity and stamp InDate with SQLite's local time, and each list or lookup method runs one SELECT
 * and maps rows to entities. Type lists keep rows with Status above 0 while dictionary lists keep
 * only Status 1, and the single-row lookups apply no Status filter.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 功能：字典类型表 字典表  的数据操作类
    /// </summary>
    public class CommonDictDA
    {
        #region 字典类型表增删改查
        /// <summary>
        /// 插入一条字典类型记录
        /// </summary>
        public static int InsertCommonDictType(CommonDictType entity)
        {
            // InDate is stamped by SQLite rather than taken from the entity.
            string sqlStr = @"INSERT INTO CommonDictType
                ( [DictTypeKey],
                [DictTypeName],
                [Status],
                [InDate] 
                ) 
                VALUES 
                (
                @DictTypeKey,
                @DictTypeName,
                @Status,
                DATETIME('now', 'localtime')
                )";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新一条字典类型记录
        /// </summary>
        public static void UpdateCommonDictType(CommonDictType entity)
        {
            // Every update also resets InDate to the current time, so after any edit InDate holds
            // the time of the last save rather than the insert.
            string sqlStr = @"UPDATE CommonDictType SET 
                [DictTypeName] = @DictTypeName,
                [Status] = @Status,
                [InDate] = DATETIME('now', 'localtime')
            WHERE DictTypeKey = @DictTypeKey";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }
             

        /// <summary>
        /// 查询字典类型列表
        /// </summary>
        public static List<CommonDictType> GetCommonDictTypeList()
        {
            // Status>0 admits any positive status, unlike the dictionary lists below, which
            // require exactly 1.
            string sqlStr = @"SELECT  DictTypeKey
                ,DictTypeName
                ,Status
                ,InDate  FROM  CommonDictType WHERE Status>0";

            DataCommand cmd = new DataCommand(sqlStr);
            List<CommonDictType> entityList = cmd.ExecuteEntityList<CommonDictType>();
            return entityList;
        }
        
        #endregion

        #region 字典表增删改查

        /// <summary>
        /// 插入一条字典记录
        /// </summary>
        public static int InsertCommonDict(CommonDict entity)
        {
            // SysNo is supplied by the caller through the entity, and InDate is stamped by SQLite.
            string sqlStr = @"INSERT INTO CommonDict
                ( 
                [SysNo],
                [DictTypeKey],
                [DictCode],
                [DictName],
                [Pinyin],
                [Priority],
                [Status],
                [InUserSysNo],
                [InUserName],
                [InDate]
                ) 
                VALUES 
                (
                @SysNo,
                @DictTypeKey,
                @DictCode,
                @DictName,
                @Pinyin,
                @Priority,
                @Status,
                @InUserSysNo,
                @InUserName,
                DATETIME('now', 'localtime')
                )";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新一条字典记录
        /// </summary>
        public static void UpdateCommonDict(CommonDict entity)
        {
            // Matched by SysNo; DictTypeKey is among the written columns, so an entry can be moved
            // to another type, while InDate is left unchanged.
            string strSql = @"UPDATE CommonDict SET  
                [SysNo] = @SysNo,
                [DictCode] = @DictCode,
                [DictTypeKey] = @DictTypeKey,
                [DictName] = @DictName,
                [Pinyin] = @Pinyin,
                [Priority] = @Priority,
                [Status] = @Status 
            WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(strSql);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// 查询字典表
        /// </summary>
        public static List<CommonDict> GetCommonDictList()
        {
            // Only Status 1 rows are returned, across every dictionary type.
            string sqlStr = @"SELECT  DictTypeKey
                ,SysNo
                ,DictCode
                ,DictName
                ,Pinyin
                ,Priority
                ,Status
                ,InUserSysNo
                ,InUserName
                ,InDate 
      FROM  CommonDict WHERE Status=1";

            DataCommand cmd = new DataCommand(sqlStr);
            List<CommonDict> entityList = cmd.ExecuteEntityList<CommonDict>();
            return entityList;
        }

        /// <summary>
        /// 查询字典表
        /// </summary>
        public static List<CommonDict> GetCommonDictListByTypeKey(string dictTypeKey)
        {
            // Narrows the same Status 1 filter to one type; an unknown key gives an empty list.
            string sqlStr = @"SELECT  
                 SysNo
                ,DictTypeKey
                ,DictCode
                ,DictName
                ,Pinyin
                ,Priority
                ,Status
                ,InUserSysNo
                ,InUserName
                ,InDate 
      FROM  CommonDict WHERE 
                    DictTypeKey = @DictTypeKey
                    AND Status=1";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@DictTypeKey",DbType.String,dictTypeKey);
            List<CommonDict> entityList = cmd.ExecuteEntityList<CommonDict>();
            return entityList;
        }


        /// <summary>
        /// 查询单个字典表
        /// </summary>
        /// <param name="dictCode">主键</param>
        public static CommonDict LoadCommonDict(string dictCode)
        {
            // Filtered by DictCode alone, without DictTypeKey or Status, so a disabled entry is
            // returned too and a code shared by several types matches more than one row.
            string sqlStr = @"SELECT   SysNo
                ,DictTypeKey               
                ,DictCode
                ,DictName
                ,Pinyin
                ,Priority
                ,Status
                ,InUserSysNo
                ,InUserName
                ,InDate 
      FROM  CommonDict WHERE DictCode=@DictCode";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@DictCode", DbType.String, dictCode);

            CommonDict entity = cmd.ExecuteEntity<CommonDict>();
            return entity;
        }

        /// <summary>
        /// 查询单个字典表
        /// </summary>
        public static CommonDict LoadCommonDict(int dictSysNo)
        {
            // Looks up by SysNo, the key UpdateCommonDict matches on, with no Status filter.
            string sqlStr = @"SELECT   SysNo
                ,DictTypeKey               
                ,DictCode
                ,DictName
                ,Pinyin
                ,Priority
                ,Status
                ,InUserSysNo
                ,InUserName
                ,InDate 
      FROM  CommonDict WHERE SysNo=@SysNo";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@SysNo", DbType.Int32, dictSysNo);

            CommonDict entity = cmd.ExecuteEntity<CommonDict>();
            return entity;
        }


        /// <summary>
        /// 查询单个字典类型
        /// </summary>
        /// <param name="dictTypeKey">主键</param>
        public static CommonDictType LoadCommonDictType(string dictTypeKey)
        {
            // No Status filter, so a type is found whether or not GetCommonDictTypeList would list
            // it.
            string sqlStr = @"SELECT DictTypeKey, 
                                  DictTypeName, 
                                  Status, 
                                  InDate
                             FROM CommonDictType
                           WHERE DictTypeKey = @DictTypeKey";    
            
            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter("@DictTypeKey",DbType.String,dictTypeKey);
            CommonDictType entity = cmd.ExecuteEntity<CommonDictType>();
            return entity;
        }

        #endregion
    }




}
