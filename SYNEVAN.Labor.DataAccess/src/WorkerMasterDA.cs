namespace SYNEVAN.Labor.DataAccess
{
    using SYNEVAN.Labor.Entity;
    using SYNEVAN.Utility;

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class WorkerMasterDA
    {
        public static int InsertWorkerMaster(WorkerMaster entity)
        {
            entity.UploadFlag = UploadFlag.UnUpload;

            entity.UploadFlagHeadImage = UploadFlag.Uploaded;

            return InsertWorkerMasterRaw(entity);
        }
        /// <summary>
        /// 根据卡号，证件类型，证件号，系统编号判断卡号是否存在
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="idCardType"></param>
        /// <param name="idCardNumber"></param>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public static bool IsCardNumberExist(string cardNumber, IDCardType idCardType, string idCardNumber, int sysNo)
        {
            string cmdText = @"SELECT * FROM WorkerMaster 
                                   WHERE CardNumber = @CardNumber
                                     AND ((IDCardType != @IDCardType OR IDCardNumber != @IDCardNumber)
                                       OR (CardType = @CardType AND SysNo != @SysNo))";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CardNumber", DbType.String, cardNumber);
            cmd.SetParameter("@IDCardType", DbType.Int32, idCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNumber);
            cmd.SetParameter("@CardType", DbType.Int32, CardType.Temporary);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            var entity = cmd.ExecuteEntity<WorkerMaster>();

            return entity != null;
        }
        public static int InsertWorkerMasterRaw(WorkerMaster entity)
        {
            entity.SK = CryptoManager.Encrypt(entity.IDCardNumber);
            string cmdText = @"INSERT INTO WorkerMaster
                (
                [WorkerName],
                [Pinyin],
                [IDCardType],
                [IDCardNumber],
                [Gender],
                [BirthPlaceCode],
                [BirthPlaceName],
                [Nation],
                [Birthday],
                [HeadImagePath],
                [HeadImageName],
                [Address],
                [PoliticsType],
                [IsJoined],
                [JoinedTime],
                [JobTitle],
                [CellPhone],
                [CultureLevelType],
                [Specialty],
                [UrgentContractName],
                [UrgentContractCellphone],
                [WorkDate],
                [WorkTypeCode],
                [CurrentStatus],
                [TeamDataID],
                [TeamName],
                [SubContractorSysNo],
                [SubContractorName],
                [IssueCardTime],
                [EntryTime],
                [ExitTime],
                [CompleteCardTime],
                [IssueCardPic],
                [CompleteCardType],
                [CardNumber],
                [CardType],
                [PayRollBankCardNumber],
                [PayRollBankName],
                [IsPhysicalExamed],
                [LastMedicalCheckDate],
                [HasBadMedicalHistory],
                [HasTabooMedicalHistory],
                [HasContract],
                [HasBuyInsurance],
                [WorkerAccommodationType],
                [Source],
                [UploadFlagHeadImage],
                [UploadFlag],
                [Status],
                [InUserName],
                [InDate],
                [PayRollTopBankSysNo],
                [PayRollTopBankName],
                [Dormitory],
                [BedNo],
                [CardStatus],
                [IsTeamUpdate],
[Memo],
[SK]

                ) 
                VALUES 
                (
                @WorkerName,
                @Pinyin,
                @IDCardType,
                @IDCardNumber,
                @Gender,
                @BirthPlaceCode,
                @BirthPlaceName,
                @Nation,
                @Birthday,
                @HeadImagePath,
                @HeadImageName,
                @Address,
                @PoliticsType,
                @IsJoined,
                @JoinedTime,
                @JobTitle,
                @CellPhone,
                @CultureLevelType,
                @Specialty,
                @UrgentContractName,
                @UrgentContractCellphone,
                @WorkDate,
                @WorkTypeCode,
                @CurrentStatus,
                @TeamDataID,
                @TeamName,
                @SubContractorSysNo,
                @SubContractorName,
                @IssueCardTime,
                @EntryTime,
                @ExitTime,
                @CompleteCardTime,
                @IssueCardPic,
                @CompleteCardType,
                @CardNumber,
                @CardType,
                @PayRollBankCardNumber,
                @PayRollBankName,
                @IsPhysicalExamed,
                @LastMedicalCheckDate,
                @HasBadMedicalHistory,
                @HasTabooMedicalHistory,
                @HasContract,
                @HasBuyInsurance,
                @WorkerAccommodationType,
                @Source,
                @UploadFlagHeadImage,
                @UploadFlag,
                1,
                @InUserName,
               (datetime('now', 'localtime')),
                @PayRollTopBankSysNo,
                @PayRollTopBankName,
                @Dormitory,
                @BedNo,
                @CardStatus,
                @IsTeamUpdate,
                @Memo,
@SK
                );
Select LAST_INSERT_ROWID();
";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter(entity);

            int result = cmd.ExecuteScalar<int>();
            return result;
        }

        public static int UpdateWorkerMaster(WorkerMaster entity)
        {
            entity.UploadFlag = UploadFlag.Updated;

            return UpdateWorkerMasterRaw(entity);
        }

        public static int UpdateWorkerMasterRaw(WorkerMaster entity)
        {
            string cmdText = @"UPDATE WorkerMaster SET 
                [WorkerName] = @WorkerName,
                [Pinyin] = @Pinyin,
                [IDCardType] = @IDCardType,
                [IDCardNumber] = @IDCardNumber,
                [Gender] = @Gender,
                [BirthPlaceCode] = @BirthPlaceCode,
                [BirthPlaceName] = @BirthPlaceName,
                [Nation] = @Nation,
                [Birthday] = @Birthday,
                [HeadImageName] = @HeadImageName,
                [Address] = @Address,
                [PoliticsType] = @PoliticsType,
                [IsJoined] = @IsJoined,
                [JoinedTime] = @JoinedTime,
                [JobTitle] = @JobTitle,
                [CellPhone] = @CellPhone,
                [CultureLevelType] = @CultureLevelType,
                [Specialty] = @Specialty,
                [UrgentContractName] = @UrgentContractName,
                [UrgentContractCellphone] = @UrgentContractCellphone,
                [WorkDate] = @WorkDate,
                [WorkTypeCode] = @WorkTypeCode,
                [CurrentStatus] = @CurrentStatus,
                [TeamDataID] = @TeamDataID,
                [TeamName] = @TeamName,
                [SubContractorSysNo] = @SubContractorSysNo,
                [SubContractorName] = @SubContractorName,
                [IssueCardTime] = @IssueCardTime,
                [EntryTime] = @EntryTime,
                [ExitTime] = @ExitTime,
                [CompleteCardTime] = @CompleteCardTime,
                [IssueCardPic] = @IssueCardPic,
                [CompleteCardType] = @CompleteCardType,
                [CardNumber]=@CardNumber,
                [CardType]=@CardType,
                [PayRollBankCardNumber]=@PayRollBankCardNumber,
                [PayRollBankName]=@PayRollBankName,
                [IsPhysicalExamed] = @IsPhysicalExamed,
                [LastMedicalCheckDate] = @LastMedicalCheckDate,
                [HasBadMedicalHistory] = @HasBadMedicalHistory,
                [HasTabooMedicalHistory] = @HasTabooMedicalHistory,
                [HasContract] = @HasContract,
                [HasBuyInsurance] = @HasBuyInsurance,
                [WorkerAccommodationType] = @WorkerAccommodationType,
                [UploadFlagHeadImage] = @UploadFlagHeadImage,
                [UploadFlag] = @UploadFlag,
                [Status] = @Status,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime')),
                [PayRollTopBankSysNo] = @PayRollTopBankSysNo,
                [PayRollTopBankName] = @PayRollTopBankName,
                [Dormitory] = @Dormitory,
                [BedNo] = @BedNo,
                [CardStatus]=@CardStatus,
                [IsTeamUpdate]=@IsTeamUpdate,
                [Memo]=@Memo
            WHERE IDCardNumber = @IDCardNumber
              AND IDCardType = @IDCardType";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter(entity);

            return cmd.ExecuteNonQuery();
        }
        public static void UpdateWorkerMasterHeadImagePath(WorkerMaster entity)
        {
            string cmdText = @"UPDATE WorkerMaster SET 
                [HeadImagePath] = @HeadImagePath,
                [UploadFlag] = 2,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime'))
            WHERE IDCardNumber = @IDCardNumber
              AND IDCardType = @IDCardType";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        public static void DeleteWorkerMaster(int sysNo)
        {
            DataCommand cmd = new DataCommand("UPDATE WorkerMaster SET Status=-999,UploadFlagHeadImage=3,UploadFlag=3 WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }
        public static void DeleteTeamFromWorkerMaster(string teamDataID, string userName)
        {
            string cmdText = @"UPDATE WorkerMaster 
                           SET TeamDataID = NULL,
                               TeamName = NULL,
                               UploadFlag = 2,
                               EditDate = (datetime('now', 'localtime')),
                               EditUserName = @EditUserName
                         WHERE TeamDataID = @TeamDataID";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@TeamDataID", DbType.String, teamDataID);
            cmd.SetParameter("@EditUserName", DbType.String, userName);
            cmd.ExecuteNonQuery();
        }

        public static List<WorkerMaster> GetAllWorkerList()
        {
            var cmd = new DataCommand("SELECT   *   FROM WorkerMaster  WHERE Status>0");
            var entityList = cmd.ExecuteEntityList<WorkerMaster>();

            return entityList;
        }
        public static int GetAllWorkerListCount()
        {
            var cmd = new DataCommand("SELECT  COUNT(1)   FROM WorkerMaster  WHERE Status>0");
            var count = cmd.ExecuteScalar<int>();

            return count;
        }
        public static void ChangeWorkerCurrentDayStatus(string IDCardNumber, IDCardType IDCardType, CurrentDayStatus status)
        {
            string sqlCommandText = @"  update workermaster 
                                set CurrentDayStatus=@CurrentDayStatus,uploadflag=@UploadFlag 
                                where idcardnumber=@IDCardNumber and idcardtype=@IDCardType and CurrentDayStatus<>@CurrentDayStatus";
            DataCommand dataCommand = new DataCommand(sqlCommandText);
            dataCommand.SetParameter("@CurrentDayStatus", DbType.Int32, status);
            dataCommand.SetParameter("@UploadFlag", DbType.Int32, UploadFlag.Updated);
            dataCommand.SetParameter("@IDCardNumber", DbType.String, IDCardNumber);
            dataCommand.SetParameter("@IDCardType", DbType.Int32, IDCardType);

            dataCommand.ExecuteNonQuery();
        }

        public static List<WorkerMaster> LoadWorkerMaster(int subContractorSysNo, string teamDataID, int queryType,
            string val, List<CardType> cardTypes)
        {
            string cmdText = @"SELECT *          
            FROM WorkerMaster wm        
            WHERE Status > 0     
            #DynamicParameters#";
            DataCommand cmd = new DataCommand(cmdText);

            if (subContractorSysNo > 0)
            {
                cmd.SetDynamicParameter("SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, subContractorSysNo);
            }
            if (!String.IsNullOrWhiteSpace(teamDataID))
            {
                cmd.SetDynamicParameter("TeamDataID", ConditionOperation.Equal, DbType.String, teamDataID);
            }

            switch (queryType)
            {
                case 3:
                    cmd.SetDynamicParameter("IDCardNumber", ConditionOperation.Like, DbType.String, val);
                    break;
                case 2:
                    cmd.SetDynamicParameter("CardNumber", ConditionOperation.Like, DbType.String, val);
                    break;
                case 1:
                    cmd.SetDynamicParameter("WorkerName", ConditionOperation.Like, DbType.String, val);
                    break;
            }


            if (cardTypes != null && cardTypes.Any())
            {
                var cardTypeValues = cardTypes.Select(x => (int)x).ToList();
                cmd.SetDynamicParameter("CardType", ConditionOperation.In, DbType.Int32, cardTypeValues);
            }
            var entityList = cmd.ExecuteEntityList<WorkerMaster>("#DynamicParameters#");

            return entityList;
        }

        public static DataTable LoadWorkerMasterDataSet(QF_WorkerMaster filter)
        {
            var cmd = GetWorkerMasterCommand(filter);
            var ds = cmd._queryExecute(filter, " wm.indate ASC");
            return ds.Tables[1];
        }
        public static DataCommand GetWorkerMasterCommand(QF_WorkerMaster filter)
        {
            string sqlCommandText = @"SELECT COUNT(1) AS TotalCount
              FROM WorkerMaster wm 
              left join WorkTypeDict wtd
                 on wm.WorkTypeCode = wtd.WorkTypeCode 
              #STRWHERE# ;   
        
    
              SELECT *
              FROM WorkerMaster wm 
              left join WorkTypeDict wtd
                 on wm.WorkTypeCode = wtd.WorkTypeCode  
              #STRWHERE#   order by @SortFields LIMIT (@PageIndex * @PageSize),(@PageSize) ";
            var sqlCmd = new DataCommand(sqlCommandText);

            sqlCmd.QuerySetCondition("WorkerName", ConditionOperation.Like, DbType.String, filter.WorkerName);
            sqlCmd.QuerySetCondition("IDCardNumber", ConditionOperation.Like, DbType.AnsiString, filter.IDCardNumber);
            sqlCmd.QuerySetCondition("SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, filter.SubContractorSysNo);
            sqlCmd.QuerySetCondition("Gender", ConditionOperation.Equal, DbType.Int32, filter.Gender);
            sqlCmd.QuerySetCondition("CellPhone", ConditionOperation.Equal, DbType.AnsiString, filter.CellPhone);
            sqlCmd.QuerySetCondition("CurrentStatus", ConditionOperation.Equal, DbType.Int32, filter.CurrentStatus);
            sqlCmd.QuerySetCondition("IsJoined", ConditionOperation.Equal, DbType.Int32, filter.IsJoined);
            sqlCmd.QuerySetCondition("CardNumber", ConditionOperation.Equal, DbType.AnsiString, filter.CardNumber);
            sqlCmd.QuerySetCondition("CardType", ConditionOperation.Equal, DbType.Int32, filter.CardType);
            sqlCmd.QuerySetCondition("TeamDataID", ConditionOperation.Equal, DbType.String, filter.TeamDataID);

            sqlCmd.QuerySetCondition("Memo", ConditionOperation.Like, DbType.String, filter.Memo);

            if (!String.IsNullOrWhiteSpace(filter.InProjectTime))
            {
                var date = (DateTime.Parse(filter.InProjectTime)).AddDays(1).ToString("yyyy-MM-dd");
                sqlCmd.QuerySetCondition("EntryTime", ConditionOperation.LessThanEqual, DbType.DateTime, date);
                date = (DateTime.Parse(filter.InProjectTime)).ToString("yyyy-MM-dd");
                sqlCmd.QuerySetCondition(String.Format(" and (ExitTime > '{0}' or ExitTime is null)", date));
            }
            sqlCmd.QuerySetCondition("wm.Status", ConditionOperation.In, DbType.Int32, filter.Status);
            sqlCmd.QuerySetCondition("wm.Status", ConditionOperation.NotIn, DbType.Int32, filter.ExceptStatus);
            return sqlCmd;
        }

        public static QueryResult<WorkerMaster> QueryWorkerMasterList(QF_WorkerMaster filter)
        {
            var cmd = GetWorkerMasterCommand(filter);
            var result = cmd.Query<WorkerMaster>(filter, " wm.indate ASC");

            return result;
        }

        public static List<WorkerMaster> GetAllNotUploadWorkerMaster()
        {
            string cmdText = @"SELECT * FROM WorkerMaster 
                            WHERE UploadFlag <> 1
                              AND CardType <> @CardType";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CardType", DbType.Int32, CardType.Temporary);
            List<WorkerMaster> entityList = cmd.ExecuteEntityList<WorkerMaster>();

            return entityList;
        }

        public static List<WorkerMaster> GetAllNotUploadHeadImageWorkerMaster()
        {
            string cmdText = @"SELECT * FROM WorkerMaster WHERE UploadFlagHeadImage <> 1";
            DataCommand cmd = new DataCommand(cmdText);
            List<WorkerMaster> entityList = cmd.ExecuteEntityList<WorkerMaster>();

            return entityList;
        }
        public static List<WorkerTrainingImport> GetAllNormalWorker(int days)
        {
            string cmdText = @"SELECT IDCardNumber,IDCardType,CardStatus,CardNumber,CardType FROM WorkerMaster where
                                CurrentStatus=@CurrentStatus and 
                                status=@Status and
                                (julianday(datetime('now', 'localtime'))-julianday(entrytime)>@Day)";

            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CurrentStatus", DbType.Int32, CurrentStatus.InProject);
            cmd.SetParameter("@Status", DbType.Int32, Status.Approved);
            cmd.SetParameter("@Day", DbType.Int32, days);

            List<WorkerTrainingImport> entityList = cmd.ExecuteEntityList<WorkerTrainingImport>();

            return entityList;
        }
        public static void SetCardStatus(List<int> workerSysNos, CardStatus? cardStatus)
        {
            ///编辑卡状态后需要重新上传
            string cmdText = @" update workermaster
                            set  CardStatus=@CardStatus,
                                    UploadFlag=@UploadFlag
                            #STRWHERE# and CardStatus<>2";

            DataCommand cmd = new DataCommand(cmdText);
            cmd.QuerySetCondition("SysNo", ConditionOperation.In, DbType.Int32, workerSysNos);
            cmd.SetParameter("@CardStatus", DbType.Int32, cardStatus);
            cmd.SetParameter("@UploadFlag", DbType.Int32, UploadFlag.Updated);

            cmd.CommandText = cmd.CommandText.Replace(" #STRWHERE#", cmd.QueryConditionString);
            cmd.ExecuteNonQuery();
        }
        public static int SetCardInvaid(string IDCardNumber, IDCardType IDCardType, CompleteCardType cardType)
        {
            string cmdText = @" update workermaster
                            set CurrentStatus = @CurrentStatus, 
                                    CompleteCardType = @CompleteCardType,
                                    UploadFlag=@UploadFlag,
                                    cardnumber='',
                                    CardStatus=@CardStatus,
                                    exittime=(datetime('now', 'localtime')),
                                    completecardtime=(datetime('now', 'localtime'))
                            where IDCardNumber=@IDCardNumber and IDCardType=@IDCardType ";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CardStatus", DbType.Int32, CardStatus.Invaid);
            cmd.SetParameter("@CurrentStatus", DbType.Int32, CurrentStatus.Invaid);
            cmd.SetParameter("@UploadFlag", DbType.Int32, UploadFlag.Updated);
            cmd.SetParameter("@CompleteCardType", DbType.Int32, cardType);

            cmd.SetParameter("@IDCardNumber", DbType.String, IDCardNumber);
            cmd.SetParameter("@IDCardType", DbType.Int32, IDCardType);
            return cmd.ExecuteNonQuery();
        }
        public static void SetCardInvaidNoPincard(string IDCardNumber, IDCardType IDCardType, CompleteCardType cardType)
        {
            string cmdText = @" update workermaster
                            set CurrentStatus = @CurrentStatus, 
                                    CompleteCardType = @CompleteCardType,
                                    UploadFlag=@UploadFlag,
                                    exittime=(datetime('now', 'localtime')),
                                    completecardtime=(datetime('now', 'localtime'))
                            where IDCardNumber=@IDCardNumber and IDCardType=@IDCardType ";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CurrentStatus", DbType.Int32, CurrentStatus.Invaid);
            cmd.SetParameter("@UploadFlag", DbType.Int32, UploadFlag.Updated);
            cmd.SetParameter("@CompleteCardType", DbType.Int32, cardType);

            cmd.SetParameter("@IDCardNumber", DbType.String, IDCardNumber);
            cmd.SetParameter("@IDCardType", DbType.Int32, IDCardType);
            cmd.ExecuteNonQuery();
        }
        public static WorkerMaster LoadWorkerMaster(int sysNo)
        {
            string cmdText = @"SELECT   *   FROM WorkerMaster  WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);

            WorkerMaster entity = cmd.ExecuteEntity<WorkerMaster>();
            return entity;
        }

        public static WorkerMaster LoadWorkerMasterByIDCard(int cardType, string cardNum)
        {
            string cmdText = @"SELECT WM.*, WT.WorkTypeName 
                             FROM WorkerMaster WM
                        LEFT JOIN WorkTypeDict WT
                               ON WM.WorkTypeCode = WT.WorkTypeCode
                            WHERE WM.IDCardType = @IDCardType AND WM.IDCardNumber = @IDCardNumber";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@IDCardType", DbType.Int32, cardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, cardNum);
            WorkerMaster entity = cmd.ExecuteEntity<WorkerMaster>();

            return entity;
        }
        public static WorkerMaster LoadWorkerMasterByCardNumber(string cardNum)
        {
            string cmdText = @"SELECT WM.*, WT.WorkTypeName 
                             FROM WorkerMaster WM
                        LEFT JOIN WorkTypeDict WT
                               ON WM.WorkTypeCode = WT.WorkTypeCode
                            WHERE WM.CardNumber = @CardNumber";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CardNumber", DbType.String, cardNum);

            WorkerMaster entity = cmd.ExecuteEntity<WorkerMaster>();

            return entity;
        }

        public static List<WorkerMaster> GetWorkerMasterByCardNumber(List<string> cardNums)
        {
            string sqlCommandText = @"SELECT WM.*, WT.WorkTypeName 
                             FROM WorkerMaster WM
                        LEFT JOIN WorkTypeDict WT
                               ON WM.WorkTypeCode = WT.WorkTypeCode
                            #STRWHERE# ";

            DataCommand dataCommand = new DataCommand(sqlCommandText);
            dataCommand.QuerySetCondition("WM.CardNumber", ConditionOperation.In, DbType.String, cardNums);
            dataCommand.CommandText = dataCommand.CommandText.Replace(" #STRWHERE#", dataCommand.QueryConditionString);
            return dataCommand.ExecuteEntityList<WorkerMaster>();
        }
        public static void UpdateWorkerMasterUploadFlag(int idCardType, string idCardNum)
        {
            string cmdText = @"UPDATE WorkerMaster SET 
                [UploadFlag] = 1,[IsTeamUpdate]=0 
            WHERE IDCardType = @IDCardType AND IDCardNumber = @IDCardNumber";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@IDCardType", DbType.Int32, idCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNum);
            cmd.ExecuteNonQuery();
        }
        public static void UpdateWorkerMasterUploadFlagHeadImage(int idCardType, string idCardNum)
        {
            string cmdText = @"UPDATE WorkerMaster SET 
                [UploadFlagHeadImage] = 1
            WHERE IDCardType = @IDCardType AND IDCardNumber = @IDCardNumber";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@IDCardType", DbType.Int32, idCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNum);
            cmd.ExecuteNonQuery();
        }
        public static void UpdateWorkerTeamLeader(TeamMaster team)
        {
            string cmdText = @"UPDATE WorkerMaster SET 
                                  [UploadFlag] = 2,
                                  [TeamDataID] = @TeamDataID,
                                  [TeamName] = @TeamName
                            WHERE IDCardType = @IDCardType 
                              AND IDCardNumber = @IDCardNumber";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@TeamDataID", DbType.String, team.DataID);
            cmd.SetParameter("@TeamName", DbType.String, team.TeamName);
            cmd.SetParameter("@IDCardType", DbType.Int32, team.TeamLeaderIDCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, team.TeamLeaderIDNumber);
            cmd.ExecuteNonQuery();
        }

        public static List<string> GetSortCardNumber()
        {
            string cmdText = @"SELECT CardNumber
                             FROM WorkerMaster  
                            WHERE (
                                      CardType = @StandardCardType
                                  AND CurrentStatus = @InProjectStatus
                                  )
                              OR CardType = @TempCardType
                         ORDER BY CardNumber";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@StandardCardType", DbType.Int32, CardType.Standard);
            cmd.SetParameter("@InProjectStatus", DbType.Int32, CurrentStatus.InProject);
            cmd.SetParameter("@TempCardType", DbType.Int32, CardType.Temporary);
            var entityList = cmd.ExecuteEntityList<WorkerMaster>();
            return entityList.Select(w => w.CardNumber).ToList();

        }

        public static int GetWorkerTotalDay()
        {
            string cmdText = @"  select count(*) as Total from workermaster
                                where status>0
                                and CurrentDayStatus=1";
            DataCommand cmd = new DataCommand(cmdText);

            return cmd.ExecuteScalar<int>();
        }
        public static void UpdateWorkerCurrentDayStatus()
        {
            string cmdText = @"  update workermaster
                                set [CurrentDayStatus] = 0,
                                    [UploadFlag] = 2";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.ExecuteNonQuery();
        }
        public static void UpdateWorkerCardBySysNo(int sysNo, string cardNumber, CardStatus? cardStatus)
        {
            string cmdText = @"UPDATE WorkerMaster
                                 SET CardNumber = @CardNumber,CardStatus=@CardStatus
                               WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.SetParameter("@CardStatus", DbType.Int32, cardStatus);
            cmd.SetParameter("@CardNumber", DbType.String, cardNumber);
            cmd.ExecuteNonQuery();
        }
        public static List<WorkerMaster> GetWorkerMastersByCardStatus(CardStatus cardStatus)
        {
            string cmdText = @"select * from workermaster where status=1 and CardType=@CardType and CardStatus=@CardStatus and Entrytime is not null and exittime  is null order by entrytime ";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CardType", DbType.Int32, CardType.Standard);
            cmd.SetParameter("@CardStatus", DbType.Int32, cardStatus);
            var entityList = cmd.ExecuteEntityList<WorkerMaster>();

            return entityList;

        }
        public static int GetEntryCount()
        {
            string cmdText = String.Format(@"select count(1) from workermaster  where cardtype<> {0} and entrytime is not null", CardType.Temporary.GetHashCode());
            DataCommand cmd = new DataCommand(cmdText);
            return cmd.ExecuteScalar<int>();
        }

        public static List<ReportInfo> GetEntryCountByTeamDataId(int subcontractorSysNo)
        {
            string cmdText = @"select sysno as TeamSysNo, TeamName,count(1) EntryCount from (
select ma.teamname,ma.sysno from teammember me
left join workermaster worker 
on (me.idcardtype=worker.idcardtype and me.idcardnumber=worker.idcardnumber) 
left join teammaster ma on me.teamdataid=ma.dataid
where worker.cardtype <>@CardType
and  me.teamdataid in (select dataid from teammaster
where subcontractorsysno= @SubcontractorSysno)
and entrytime is not null
) group by sysno
";
            DataCommand cmd = new DataCommand(cmdText);
            cmd.SetParameter("@CardType", DbType.Int32, CardType.Temporary);
            cmd.SetParameter("@SubcontractorSysno", DbType.Int32, subcontractorSysNo);
            List<ReportInfo> infos = cmd.ExecuteEntityList<ReportInfo>();
            return infos;

        }
        public static int GetNotExitCount()
        {
            string cmdText = String.Format(@"select count(1) from workermaster where cardtype<>{0} and entrytime is not null and exittime is  null", CardType.Temporary.GetHashCode());
            DataCommand cmd = new DataCommand(cmdText);
            return cmd.ExecuteScalar<int>();
        }
        private static void SetSK(WorkerMaster worker)
        {
            if ((worker == null) || String.IsNullOrEmpty(worker.IDCardNumber)) return;

            var sk = CryptoManager.Encrypt(worker.IDCardNumber);

            var sqlCommandText = "update workermaster set sk=@SK where sysno=@SysNo";
            DataCommand dataCommand = new DataCommand(sqlCommandText);
            dataCommand.SetParameter("@SK", DbType.String, sk);
            dataCommand.SetParameter("@SysNo", DbType.Int32, worker.SysNo);
            dataCommand.ExecuteNonQuery();
        }

        public static void InitSK()
        {
            var sqlCommandText = "select * from workermaster where sk is null or sk=''";
            DataCommand dataCommand = new DataCommand(sqlCommandText);
            var result = dataCommand.ExecuteEntityList<WorkerMaster>();
            if (result != null && result.Any())
            {
                foreach (var item in result.AsParallel())
                {
                    SetSK(item);
                }
            }

        }
    }
}
