-- SQLite schema of the labour database: the tables and columns that the SQL in the *DA classes reads and writes,
-- plus the JobGetDataLog rows of every download job that APIManageService.GetData dispatches.
-- Run as one text (plain statements separated by ';'). Dates are TEXT in the form 'yyyy-MM-dd HH:mm:ss', as
-- datetime('now','localtime') and the DateTime parameters write them; amounts are REAL; ints, enums and flags INTEGER.
-- SysNo is INTEGER PRIMARY KEY: AUTOINCREMENT where the database assigns it, plain where the code inserts the
-- platform's SysNo. WorkerDoorArea, FaceEntity, WorkerLastAttendance, CancelCardRecords, ProjectSubContractor and
-- Project have the columns and NOT NULLs of their CREATE TABLE in TableDA.

CREATE TABLE Area (
    Code TEXT,
    SortCode TEXT,
    Name TEXT,
    Pinyin TEXT,
    ZoneName TEXT,
    AreaType INTEGER,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE CancelCardRecords (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardType INTEGER NOT NULL,
    IDCardNumber TEXT NOT NULL,
    Reason INTEGER NOT NULL,
    CardNumber TEXT NOT NULL,
    DataID TEXT,
    UploadFlag INTEGER NOT NULL,
    InDate TEXT,
    InUserName TEXT,
    EditDate TEXT,
    EditUserName TEXT
);

CREATE TABLE CommonConfig (
    SysNo INTEGER PRIMARY KEY,
    KeyName TEXT,
    [Key] TEXT,
    Value TEXT,
    Status INTEGER,
    MgtFlag INTEGER,
    InUserSysNo INTEGER,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE CommonDictType (
    DictTypeKey TEXT,
    DictTypeName TEXT,
    Status INTEGER,
    InDate TEXT
);

CREATE TABLE CommonDict (
    SysNo INTEGER PRIMARY KEY,
    DictTypeKey TEXT,
    DictCode TEXT,
    DictName TEXT,
    Pinyin TEXT,
    Priority INTEGER,
    Status INTEGER,
    InUserSysNo INTEGER,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE FaceEntity (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    FacesetId TEXT NOT NULL,
    FaceId TEXT NOT NULL,
    UserData TEXT NOT NULL,
    FilePath TEXT NOT NULL,
    InDate TEXT
);

CREATE TABLE HardwareConfig (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    HardwareType INTEGER,
    HardwareSN TEXT,
    IsEnable INTEGER,
    ConfigValue TEXT,
    InDate TEXT,
    IsHost INTEGER
);

CREATE TABLE IDCardReaderConfig (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardReaderType INTEGER,
    IsEnable INTEGER,
    ConfigValue TEXT,
    InUserSysNo INTEGER,
    InUserName TEXT,
    InDate TEXT
);

-- SysNo must stay the first column: JobGetDataLogDA.IsExistDataKey reads the first column of "select *".
CREATE TABLE JobGetDataLog (
    SysNo INTEGER PRIMARY KEY,
    DataKey TEXT,
    DataName TEXT,
    LastGetDataTime TEXT,
    DataCount INTEGER
);

CREATE TABLE PayRoll (
    SysNo INTEGER PRIMARY KEY,
    SubContractorSysNo INTEGER,
    SubContractorName TEXT,
    PayMonth TEXT,
    InUserName TEXT,
    InDate TEXT,
    AttachFiles TEXT,
    PayRollStatus INTEGER,
    Source INTEGER,
    UploadFlag INTEGER,
    DataID TEXT
);

CREATE TABLE PayRollDetail (
    SysNo INTEGER PRIMARY KEY,
    PayRollSysNo INTEGER,
    WorkerName TEXT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    PayRollBankCardNumber TEXT,
    PayRollBankName TEXT,
    EstimatedCheckingAmount REAL,
    CheckingAmount REAL,
    BorrowingAmount REAL,
    WithHoldingAmount REAL,
    TotalPayAmount REAL,
    Days REAL,
    WorkHours REAL,
    UploadFlag INTEGER,
    DataID TEXT,
    Status INTEGER
);

CREATE TABLE Project (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    ProjectCode TEXT,
    ContractorName TEXT,
    ProjectSysNo INTEGER NOT NULL,
    ContractorCode TEXT,
    ProjectName TEXT,
    ParentContractorCode TEXT,
    ParentProjectSysNo INTEGER NOT NULL
);

CREATE TABLE ProjectMaster (
    ProjectCode TEXT,
    ContractorCode TEXT,
    SecretKey TEXT,
    Version TEXT,
    CloudUrl TEXT,
    CheckResult INTEGER,
    IsMajorProject INTEGER,
    ProjectName TEXT,
    Pinyin TEXT,
    ProjectDescription TEXT,
    ProjectCategory TEXT,
    OwnerName TEXT,
    ContractorName TEXT,
    AreaCode TEXT,
    TotalContractAmt REAL,
    BuildingArea REAL,
    StartDate TEXT,
    CompleteDate TEXT,
    ProjectStatus INTEGER,
    Config TEXT
);

CREATE TABLE ProjectSubContractor (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    ProjectSysNo INTEGER NOT NULL,
    SubContractorSysNo INTEGER NOT NULL,
    ContractorType INTEGER NOT NULL
);

CREATE TABLE ProjectTraining (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    TrainingTime TEXT,
    TrainingDuration REAL,
    TrainingName TEXT,
    TrainingTypeSysNo INTEGER,
    Trainer TEXT,
    Description TEXT,
    Workers TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE SubContractorInfo (
    SysNo INTEGER PRIMARY KEY,
    SubContractorName TEXT,
    Pinyin TEXT,
    SubContractorTypeSysNo INTEGER,
    OrganizationCode TEXT,
    BizRegisterCode TEXT,
    AreaCode TEXT,
    Address TEXT,
    ZipCode TEXT,
    RepresentPeopleName TEXT,
    RepresentPeopleIDCardType INTEGER,
    RepresentPeopleIDCardNumber TEXT,
    RegisterMoney REAL,
    RegisterMoneyCurrency TEXT,
    EstablishDate TEXT,
    PhoneNumber TEXT,
    FaxNumber TEXT,
    ContactPeopleName TEXT,
    ContactPeoplePhone TEXT,
    ContactPeopleCellPhone TEXT,
    Email TEXT,
    HomeWebsiteUrl TEXT,
    Memo TEXT,
    EntryExitStatus INTEGER,
    Status INTEGER,
    ContractorCode TEXT,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT
);

CREATE TABLE Sys_Role (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    RoleName TEXT,
    RoleCode TEXT,
    Status INTEGER
);

CREATE TABLE Sys_User (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT,
    LoginName TEXT,
    IDCardNumber TEXT,
    Pwd TEXT,
    Tel TEXT,
    Note TEXT,
    MgtFlag INTEGER,
    InUserSysNo INTEGER,
    InUserName TEXT,
    InDate TEXT,
    EditUserSysNo INTEGER,
    EditUserName TEXT,
    EditDate TEXT,
    Status INTEGER,
    DataID TEXT
);

CREATE TABLE Sys_UserRole (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    UserSysNo INTEGER,
    RoleSysNo INTEGER
);

CREATE TABLE TeamBadRecords (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    TeamDataID TEXT,
    TeamName TEXT,
    ContractorCode TEXT,
    SubContractorSysNo INTEGER,
    BadRecordType INTEGER,
    BadRecordLevelType INTEGER,
    OccurrenceDate TEXT,
    Reason TEXT,
    ProcessResult TEXT,
    Source INTEGER,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT
);

CREATE TABLE TeamGoodRecords (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    TeamDataID TEXT,
    TeamName TEXT,
    ContractorCode TEXT,
    SubContractorSysNo INTEGER,
    GoodRecordType INTEGER,
    GoodRecordLevelType INTEGER,
    OccurrenceDate TEXT,
    Details TEXT,
    Source INTEGER,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT
);

CREATE TABLE TeamMaster (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    TeamType INTEGER,
    ProjectSysNo INTEGER,
    SubContractorSysNo INTEGER,
    SubContractorName TEXT,
    TeamName TEXT,
    TeamLeader TEXT,
    TeamLeaderIDCardType INTEGER,
    TeamLeaderIDNumber TEXT,
    Contact TEXT,
    Note TEXT,
    Status INTEGER,
    UploadFlag INTEGER,
    DataID TEXT,
    InUserName TEXT,
    InDate TEXT,
    SK TEXT
);

CREATE TABLE TeamMember (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    TeamDataID TEXT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    TeamWorkerType INTEGER,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT
);

CREATE TABLE TeamReview (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    SubContractorSysNo INTEGER,
    SubContractorName TEXT,
    TeamDataID TEXT,
    TeamName TEXT,
    Option1 INTEGER,
    Option2 INTEGER,
    Option3 INTEGER,
    Option4 INTEGER,
    Note TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE WorkTypeDict (
    WorkTypeCode TEXT,
    WorkTypeName TEXT,
    Pinyin TEXT,
    IsSpecial INTEGER,
    Note TEXT,
    Status INTEGER,
    PlatformWorkTypeCode TEXT,
    Source INTEGER,
    InUserSysNo INTEGER,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE WorkerAttendance (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    WorkerSysNo INTEGER,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    CheckTime TEXT,
    CheckType INTEGER,
    CheckChannel TEXT,
    Status INTEGER,
    UploadFlag INTEGER,
    DataID TEXT
);

CREATE TABLE WorkerLastAttendance (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    WorkerSysNo INTEGER NOT NULL,
    IDCardType INTEGER NOT NULL,
    IDCardNumber TEXT NOT NULL,
    CheckTime TEXT NOT NULL,
    CheckType INTEGER NOT NULL,
    CheckChannel TEXT NOT NULL,
    UploadFlag INTEGER NOT NULL
);

CREATE TABLE WorkerBadRecords (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    ContractorCode TEXT,
    SubContractorSysNo INTEGER,
    BadRecordType INTEGER,
    BadRecordLevelType INTEGER,
    OccurrenceDate TEXT,
    Reason TEXT,
    ProcessResult TEXT,
    Source INTEGER,
    DataID TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT
);

CREATE TABLE WorkerGoodRecords (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    ContractorCode TEXT,
    SubContractorSysNo INTEGER,
    GoodRecordType INTEGER,
    GoodRecordLevelType INTEGER,
    OccurrenceDate TEXT,
    Details TEXT,
    Source INTEGER,
    DataID TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT
);

CREATE TABLE WorkerBlackList (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    WorkerSysNo INTEGER,
    SubContractorSysNo INTEGER,
    SubContractorName TEXT,
    TeamSysNo INTEGER,
    TeamName TEXT,
    BlackReason TEXT,
    Note TEXT,
    ContractorCode TEXT,
    Source INTEGER,
    DataID TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT,
    WorkerBlackStatus INTEGER,
    ValidDate TEXT
);

CREATE TABLE WorkerBlackList_Attrachments (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    WorkerBlackSysNo INTEGER,
    AttachmentFileName TEXT,
    AttachmentFileUrl TEXT,
    AttachmentDesc TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT
);

CREATE TABLE WorkerCredentials (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardNumber TEXT,
    IDCardType INTEGER,
    WorkerSysNo INTEGER,
    CredentialType INTEGER,
    CredentialName TEXT,
    CredentialNo TEXT,
    ValidBeginDate TEXT,
    ValidEndDate TEXT,
    CredentialLevelType INTEGER,
    AttachmentFiles TEXT,
    Source INTEGER,
    DataID TEXT,
    UploadFlag INTEGER,
    ImageUploadFlag INTEGER,
    Status INTEGER,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT
);

CREATE TABLE WorkerDoorArea (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardType INTEGER NOT NULL,
    IDCardNumber TEXT NOT NULL,
    DoorAreaType INTEGER NOT NULL,
    UploadFlag INTEGER NOT NULL,
    Status INTEGER NOT NULL,
    DataID TEXT,
    InUserSysNo INTEGER,
    InUserName TEXT,
    InDate TEXT
);

CREATE TABLE WorkerMaster (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    WorkerName TEXT,
    Pinyin TEXT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    Gender INTEGER,
    BirthPlaceCode TEXT,
    BirthPlaceName TEXT,
    Nation TEXT,
    Birthday TEXT,
    HeadImagePath TEXT,
    HeadImageName TEXT,
    Address TEXT,
    PoliticsType INTEGER,
    IsJoined INTEGER,
    JoinedTime TEXT,
    JobTitle TEXT,
    CellPhone TEXT,
    CultureLevelType INTEGER,
    Specialty TEXT,
    UrgentContractName TEXT,
    UrgentContractCellphone TEXT,
    WorkDate TEXT,
    WorkTypeCode TEXT,
    CurrentStatus INTEGER,
    TeamDataID TEXT,
    TeamName TEXT,
    SubContractorSysNo INTEGER,
    SubContractorName TEXT,
    IssueCardTime TEXT,
    EntryTime TEXT,
    ExitTime TEXT,
    CompleteCardTime TEXT,
    IssueCardPic TEXT,
    CompleteCardType INTEGER,
    CardNumber TEXT,
    CardType INTEGER,
    PayRollBankCardNumber TEXT,
    PayRollBankName TEXT,
    IsPhysicalExamed INTEGER,
    LastMedicalCheckDate TEXT,
    HasBadMedicalHistory INTEGER,
    HasTabooMedicalHistory INTEGER,
    HasContract INTEGER,
    HasBuyInsurance INTEGER,
    WorkerAccommodationType INTEGER,
    Source INTEGER,
    UploadFlagHeadImage INTEGER,
    UploadFlag INTEGER,
    Status INTEGER,
    InUserName TEXT,
    InDate TEXT,
    EditUserName TEXT,
    EditDate TEXT,
    PayRollTopBankSysNo INTEGER,
    PayRollTopBankName TEXT,
    Dormitory TEXT,
    BedNo TEXT,
    CardStatus INTEGER,
    IsTeamUpdate INTEGER,
    Memo TEXT,
    SK TEXT,
    CurrentDayStatus INTEGER DEFAULT 0
);

CREATE TABLE WorkerReview (
    SysNo INTEGER PRIMARY KEY AUTOINCREMENT,
    IDCardType INTEGER,
    IDCardNumber TEXT,
    ContractorCode TEXT,
    SubContractorSysNo INTEGER,
    SubContractorName TEXT,
    Option1 INTEGER,
    Option2 INTEGER,
    Option3 INTEGER,
    Option4 INTEGER,
    Note TEXT,
    UploadFlag INTEGER,
    Status INTEGER,
    DataID TEXT,
    InUserName TEXT,
    InDate TEXT
);

-- One row per download job key of APIManageService.GetData, in its dispatch order. DataKey is spelt as the jobs
-- pass it (UpdateJobGetDataLog matches it with '='). LastGetDataTime is the watermark sent as TimeStamp; a new key
-- starts at 2016-01-01 00:00:00, as JobGetDataLogDA.InsertJobGetDataLog writes it. SysNo follows the count + 1 rule
-- of InsertJobGetDataLog, so TableDA.AddDownloadTask finds its keys present and adds nothing.
INSERT INTO JobGetDataLog (SysNo, DataKey, DataName, LastGetDataTime, DataCount) VALUES
    (1, 'ProjectMaster', '项目信息', '2016-01-01 00:00:00', 0),
    (2, 'WorkTypeDictList', '工种字典', '2016-01-01 00:00:00', 0),
    (3, 'CommonDictTypeList', '通用字典类别', '2016-01-01 00:00:00', 0),
    (4, 'CommonDictList', '通用字典', '2016-01-01 00:00:00', 0),
    (5, 'CommonConfigList', '系统配置', '2016-01-01 00:00:00', 0),
    (6, 'AreaList', '区域数据字典', '2016-01-01 00:00:00', 0),
    (7, 'SubcontractorList', '项目分包商信息', '2016-01-01 00:00:00', 0),
    (8, 'WorkerInfoList', '工人信息', '2016-01-01 00:00:00', 0),
    (9, 'WorkerBlackLists', '工人黑名单', '2016-01-01 00:00:00', 0),
    (10, 'GetProjectPayRoll', '工资单', '2016-01-01 00:00:00', 0),
    (11, 'GetProjectPayRollDetail', '工资单明细', '2016-01-01 00:00:00', 0),
    (12, 'GetTeamInfoList', '班组信息', '2016-01-01 00:00:00', 0),
    (13, 'GetTeamMemberInfoList', '班组成员信息', '2016-01-01 00:00:00', 0),
    (14, 'GetProjectTraining', '项目培训记录', '2016-01-01 00:00:00', 0),
    (15, 'GetWorkerBadRecords', '工人不良记录', '2016-01-01 00:00:00', 0),
    (16, 'GetWorkerGoodRecords', '工人奖励记录', '2016-01-01 00:00:00', 0),
    (17, 'GetTeamBadRecords', '班组不良记录', '2016-01-01 00:00:00', 0),
    (18, 'GetTeamGoodRecords', '班组奖励记录', '2016-01-01 00:00:00', 0),
    (19, 'GetCancelCardRecords', '销卡记录', '2016-01-01 00:00:00', 0),
    (20, 'GetProjectSubContractor', '项目分包商记录', '2016-01-01 00:00:00', 0),
    (21, 'GetProject', '所有项目信息', '2016-01-01 00:00:00', 0);
