/*
 * Keeps card cancellation records in the CancelCardRecords table, each identified by a DataID
 * string. Records are inserted with the caller's UploadFlag, listed while UploadFlag is not 1, and
 * marked with UploadFlag 1 by DataID, which takes them out of that pending list. Each method runs
 * one statement on a new DataCommand.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 功能说明：注销卡记录操作类
    /// </summary>
    public class CancelCardRecordsDA
    {
        /// <summary>
        /// 插入一条注销卡记录记录
        /// </summary>
        public static int InsertCancelCardRecords(CancelCardRecords entity)
        {
            // InDate and EditDate are both stamped from SQLite's local clock, so values the entity
            // holds for them are not used.
            string sqlStr = @"INSERT INTO CancelCardRecords
                (
                [IDCardType],
                [IDCardNumber],
                [Reason],
                [CardNumber],
                [InDate],
                [DataID],
                [UploadFlag],
                [InUserName],
                [EditUserName],
                [EditDate]
                ) 
                VALUES 
                (
                @IDCardType,
                @IDCardNumber,
                @Reason,
                @CardNumber,
                DATETIME('now', 'localtime'),
                @DataID,
                @UploadFlag,
                @InUserName,
                @EditUserName,
                DATETIME('now', 'localtime')
                )";

            DataCommand cmd = new DataCommand(sqlStr);
            cmd.SetParameter(entity);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 修改注销卡记录记录
        /// </summary>
        public static int UpdateCancelCardRecords(CancelCardRecords entity)
        {
            // DataID is the match key and also a written column, so it is rewritten with its own
            // value; InDate comes from the entity here, unlike the insert, while EditDate is reset
            // to now on every update.
            string sqlStr = @"UPDATE CancelCardRecords SET 
                [IDCardType] = @IDCardType,
                [IDCardNumber] = @IDCardNumber,
                [Reason] = @Reason,
                [CardNumber] = @CardNumber,
                [InDate] = @InDate,
                [UploadFlag] = @UploadFlag,
                [DataID] = @DataID,
                [EditUserName]=@EditUserName,
                [EditDate]=DATETIME('now', 'localtime')
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sqlStr);
          
            cmd.SetParameter(entity);
            return cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// 修改注销卡记录记录UploadFlag
        /// </summary>
        public static int UpdateCancelCardRecordsUploadFlag(string dataID)
        {
            // Only UploadFlag changes; a DataID that matches nothing updates no rows and returns
            // 0.
            string sqlStr = @"UPDATE CancelCardRecords SET 
                [UploadFlag] = 1

            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sqlStr);

            cmd.SetParameter("@DataID", DbType.String, dataID);
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取所有未上传的数据
        /// </summary>
        public static List<CancelCardRecords> GetAllNotUploadCancelCardRecords()
        {
            // Rows whose UploadFlag is NULL are left out as well, because NULL <> 1 is not true in
            // SQL; the #DynamicParameters# marker is handed to ExecuteEntityList along with the
            // text.
            string sqlText = @"SELECT * FROM CancelCardRecords WHERE UploadFlag <> 1 #DynamicParameters#";

            DataCommand cmd = new DataCommand(sqlText);
            List<CancelCardRecords> tempEntityList = cmd.ExecuteEntityList<CancelCardRecords>("#DynamicParameters#");
            return tempEntityList; 
        }

         /// <summary>
        ///根据DataID获取数据
        /// </summary>
        /// <param name="dataID">数据ID</param>
        public static CancelCardRecords LoadCancelCardRecordsByDataID(string dataID)
        {
            // SELECT * returns every column, so all mapped properties of the entity can be filled.
            DataCommand cmd = new DataCommand(@"SELECT *  FROM  CancelCardRecords WHERE DataID=@DataID");
            cmd.SetParameter("@DataID", DbType.String, dataID);

            CancelCardRecords entity = cmd.ExecuteEntity<CancelCardRecords>();
            return entity;

        }

         /// <summary>
        ///获取所有记录的数
        /// </summary>
        /// <returns>统计数量</returns>
        public static int GetCancelCardRecordsCount()
        {
            // count(1) counts every row, uploaded or not.
            string sqlStr = @"SELECT count(1) FROM CancelCardRecords ";

            DataCommand cmd = new DataCommand(sqlStr);
          
            return cmd.ExecuteScalar<int>();
        }
    }
}
