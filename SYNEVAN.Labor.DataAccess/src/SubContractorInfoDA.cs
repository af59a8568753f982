using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using System.Collections;
using Newtonsoft.Json;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 分包商信息数据库操作
    /// </summary>
    public class SubContractorInfoDA
    {

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        public static int InsertSubContractorInfo(SubContractorInfo entity)
        {
            string sqlString =  @"INSERT INTO SubContractorInfo
                (
                    [SysNo],
                [SubContractorName],
                [Pinyin],
                [SubContractorTypeSysNo],
                [OrganizationCode],
                [BizRegisterCode],
                [AreaCode],
                [Address],
                [ZipCode],
                [RepresentPeopleName],
                [RepresentPeopleIDCardType],
                [RepresentPeopleIDCardNumber],
                [RegisterMoney],
                [RegisterMoneyCurrency],
                [EstablishDate],
                [PhoneNumber],
                [FaxNumber],
                [ContactPeopleName],
                [ContactPeoplePhone],
                [ContactPeopleCellPhone],
                [Email],
                [HomeWebsiteUrl],
                [Memo],
                [EntryExitStatus],
                [Status],
                [ContractorCode],
                [InUserName],
                [InDate],
                [EditUserName],
                [EditDate]
                ) 
                VALUES 
                (
                    @SysNo,
                @SubContractorName,
                @Pinyin,
                @SubContractorTypeSysNo,
                @OrganizationCode,
                @BizRegisterCode,
                @AreaCode,
                @Address,
                @ZipCode,
                @RepresentPeopleName,
                @RepresentPeopleIDCardType,
                @RepresentPeopleIDCardNumber,
                @RegisterMoney,
                @RegisterMoneyCurrency,
                @EstablishDate,
                @PhoneNumber,
                @FaxNumber,
                @ContactPeopleName,
                @ContactPeoplePhone,
                @ContactPeopleCellPhone,
                @Email,
                @HomeWebsiteUrl,
                @Memo,
                @EntryExitStatus,
                @Status,
                @ContractorCode,
                @InUserName,
                DATETIME('now', 'localtime'),
                @EditUserName,
                @EditDate
                );
                ";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
            return entity.SysNo;
        }

        /// <summary>
        /// 批量插入分包商信息
        /// </summary>
        public static void BatchInsertSubContractorInfo(List<SubContractorInfo> entityList)
        {
            if (!entityList.Any())
            {
                return;
            }
            List<Int32> sysNoList = entityList.Select(f => f.SysNo).ToList();
            List<ArrayList> rowValuesList = entityList.Select(f => new ArrayList()
                {
                    f.SysNo,f.SubContractorName,f.Pinyin,f.SubContractorTypeSysNo,f.OrganizationCode,f.BizRegisterCode,
                    f.AreaCode,f.Address,f.ZipCode,f.RepresentPeopleName,f.RepresentPeopleIDCardType,
                    f.RepresentPeopleIDCardNumber,f.RegisterMoney,f.RegisterMoneyCurrency,f.EstablishDate,f.PhoneNumber,f.FaxNumber,
                    f.ContactPeopleName,f.ContactPeoplePhone,f.ContactPeopleCellPhone,f.Email,f.HomeWebsiteUrl,
                    f.Memo,f.EntryExitStatus,f.Status,f.ContractorCode,f.InUserName,DateTime.Now,
                    f.EditUserName,f.EditDate
            }).ToList();

            List<string> rowList = new List<string>();
            for (int i = 0; i < rowValuesList.Count; i++)
            {
                List<string> nameList = new List<string>();
                for (int j = 0; j < rowValuesList[i].Count; j++)
                {
                    nameList.Add("@BatchRow" + i + "_" + j);
                }
                rowList.Add("(" + string.Join(",", nameList) + ")");
            }
            string valuesString = string.Join(",", rowList);
            string sqlString = @"DELETE FROM SubContractorInfo #STRWHERE# ;
          INSERT INTO SubContractorInfo
                (         [SysNo],
                [SubContractorName],
                [Pinyin],
                [SubContractorTypeSysNo],
                [OrganizationCode],
                [BizRegisterCode],

                [AreaCode],
                [Address],
                [ZipCode],
                [RepresentPeopleName],
                [RepresentPeopleIDCardType],

                [RepresentPeopleIDCardNumber],
                [RegisterMoney],
                [RegisterMoneyCurrency],
                [EstablishDate],
                [PhoneNumber],

                [FaxNumber],
                [ContactPeopleName],
                [ContactPeoplePhone],
                [ContactPeopleCellPhone],
                [Email],

                [HomeWebsiteUrl],
                [Memo],
                [EntryExitStatus],
                [Status],
                [ContractorCode],

                [InUserName],
                [InDate],
                [EditUserName],
                [EditDate]
                ) 
                VALUES " + valuesString;

            //为了保证原子性，需要指定在一个CMD上下文中执行，因此不要直接使用DataCommandManager.GetDataCommand()方法，而要手工创建CMD
            DataCommand cmd = new DataCommand(sqlString);
            for (int i = 0; i < rowValuesList.Count; i++)
            {
                for (int j = 0; j < rowValuesList[i].Count; j++)
                {
                    object value = rowValuesList[i][j];
                    cmd.SetParameter("@BatchRow" + i + "_" + j, DbType.Object, value ?? DBNull.Value);
                }
            }
            cmd.QuerySetCondition("SysNo", ConditionOperation.In, DbType.UInt32, sysNoList);
            cmd.CommandText = cmd.CommandText.Replace(" #STRWHERE#", cmd.QueryConditionString);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        public static void UpdateSubContractorInfo(SubContractorInfo entity)
        {
            string sqlString = @"UPDATE SubContractorInfo SET 
                [SubContractorName] = @SubContractorName,
                [Pinyin] = @Pinyin,
                [SubContractorTypeSysNo] = @SubContractorTypeSysNo,
                [OrganizationCode] = @OrganizationCode,
                [BizRegisterCode] = @BizRegisterCode,
                [AreaCode] = @AreaCode,
                [Address] = @Address,
                [ZipCode] = @ZipCode,
                [RepresentPeopleName] = @RepresentPeopleName,
                [RepresentPeopleIDCardType] = @RepresentPeopleIDCardType,
                [RepresentPeopleIDCardNumber] = @RepresentPeopleIDCardNumber,
                [RegisterMoney] = @RegisterMoney,
                [RegisterMoneyCurrency] = @RegisterMoneyCurrency,
                [EstablishDate] = @EstablishDate,
                [PhoneNumber] = @PhoneNumber,
                [FaxNumber] = @FaxNumber,
                [ContactPeopleName] = @ContactPeopleName,
                [ContactPeoplePhone] = @ContactPeoplePhone,
                [ContactPeopleCellPhone] = @ContactPeopleCellPhone,
                [Email] = @Email,
                [HomeWebsiteUrl] = @HomeWebsiteUrl,
                [Memo] = @Memo,
                [EntryExitStatus] = @EntryExitStatus,
                [Status] = @Status,
                [EditUserName] = @EditUserName,
                [EditDate] = DATETIME('now', 'localtime'),
                [ContractorCode] = @ContractorCode 
            WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sysNo">系统编号</param>
        public static void DeleteSubContractorInfo(int sysNo)
        {
            DataCommand cmd = new DataCommand(@"UPDATE SubContractorInfo set Status=-999 WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        public static void DeleteAllSubContractorInfo()
        {
            DataCommand cmd = new DataCommand(@"DELETE FROM SubContractorInfo");
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 加载有效的列表
        /// </summary>
        public static List<SubContractorInfo> QuerySubContractorInfo(string keyword)
        {
            string sqlCommand = @"SELECT A.*,    
                B.DictName as SubContractorTypeName,C.Name AS AreaName
                    FROM SubContractorInfo A 
                    LEFT JOIN CommonDict B ON A.SubContractorTypeSysNo=B.SysNo
                    LEFT JOIN Area C ON A.AreaCode=C.SortCode
                    WHERE A.Status>0  
                             #DynamicParameters#";

            DataCommand cmd = new DataCommand(sqlCommand);
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                string safeKeyword = keyword.Replace("'", "''");
                cmd.QuerySetCondition("AND (SubContractorName LIKE '%" + safeKeyword + "%' OR A.Pinyin LIKE '%" + safeKeyword + "%')");
            }

            //执行，并返回结果
            List<SubContractorInfo> result = cmd.ExecuteEntityList<SubContractorInfo>("#DynamicParameters#"); 

            return result;
        }


        /// <summary>
        /// 加载单个实体
        /// </summary>
        /// <param name="sysNo">系统编号</param>
        public static SubContractorInfo LoadSubContractorInfo(int sysNo)
        {
            DataCommand cmd = new DataCommand(@"SELECT *  FROM SubContractorInfo WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            SubContractorInfo result = cmd.ExecuteEntity<SubContractorInfo>();
            return result;
        }

        /// <summary>
        /// 加载全部有效的列表
        /// </summary>
        public static List<SubContractorInfo> GetAllSubContractorInfoList()
        {
            string sqlCommand = @"SELECT A.*,    
                B.DictName as SubContractorTypeName,C.Name AS AreaName
                    FROM SubContractorInfo A 
                    LEFT JOIN CommonDict B ON A.SubContractorTypeSysNo=B.SysNo
                    LEFT JOIN Area C ON A.AreaCode=C.SortCode
                    WHERE A.Status>0";

            DataCommand cmd = new DataCommand(sqlCommand);
            List<SubContractorInfo> result = cmd.ExecuteEntityList<SubContractorInfo>();
            return result;
        }

        public static int GetAllSubContractorInfoListCount()
        {
            string sqlCommand = @"SELECT COUNT(1)
                    FROM SubContractorInfo A 
                    LEFT JOIN CommonDict B ON A.SubContractorTypeSysNo=B.SysNo
                    LEFT JOIN Area C ON A.AreaCode=C.SortCode
                    WHERE A.Status>0";

            DataCommand cmd = new DataCommand(sqlCommand);
            return cmd.ExecuteScalar<int>();
        }

    }
}
