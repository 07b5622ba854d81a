-- The program's database schema (PostgreSQL), part 1: the tables of the relational data.
-- The database boot runs it once, when it has just created the database (006 gh_eval_bcw, after CREATE EXTENSION vector);
-- together with db-schema-advanced.sql it is the schema of the latest database version (26): the migrations
-- (041 DefaultDatabaseMigration) then only record that version. Names are quoted: the session factory quotes them too.

-- Migration versions (041 MigrationModelMap).
create table "tz_Migration"
(
    "Id"      varchar(50) not null
        constraint tz_migration_pkey primary key,
    "Version" integer
);

-- Settings (038 SettingItemEntityMapping).
create table "tz_SettingItem"
(
    "Id"            varchar(45)  not null
        constraint tz_settingitem_pkey primary key,
    "Key"           varchar(255) not null,
    "Group_Module"  varchar(50),
    "Group_Feature" varchar(50),
    "DataType"      varchar(255),
    "Value"         text,
    "IsNullable"    boolean,
    constraint tz_settingitem_group_key unique ("Group_Module", "Group_Feature", "Key")
);

-- Search sources: the folders the program indexes (003 FileSystemSourceMap, with its components).
create table "tz_FileSystemSource"
(
    "Id"                                                        varchar(45)  not null
        constraint tz_filesystemsource_pkey primary key,
    "VolumeId"                                                  varchar(255) not null,
    "Directory"                                                 varchar(500) not null,
    "CreatedAtUtc"                                              timestamptz,
    "ModifiedAtUtc"                                             timestamptz,
    "IndexType"                                                 integer,
    "IndexVersion"                                              integer,
    "SemanticIndexVersion"                                      double precision default 0 not null,
    "Status"                                                    varchar(50),
    "StatusText"                                                varchar(1000),
    "RuntimeState_Status"                                       integer      not null default 10,
    "RuntimeState_StatusCode"                                   varchar(100),
    "RuntimeState_StatusText"                                   varchar(1000),
    "RuntimeState_UpdatedAt"                                    timestamptz,
    "VolumeType"                                                varchar(50),
    "IndexingOptions_AnalyzeLevel"                              integer,
    "IndexingOptions_SpacePrefer"                               integer,
    "ContentResolveOptions_UseOcr"                              boolean,
    "ContentResolveOptions_ExtractArchiveInnerFileName"         boolean,
    "ContentResolveOptions_ExtractArchiveInnerFileContent"      boolean,
    "ContentResolveOptions_TextLengthFilter_SkipGreaterThan"    bigint,
    "ContentResolveOptions_TextLengthFilter_TruncateGreaterThan" bigint,
    "ContentResolveOptions_FileSizeFilter_SkipGreaterThan"      bigint,
    "ContentResolveOptions_ImageRecognition_Enabled"            boolean,
    "ContentResolveOptions_ImageRecognition_Threshold"          float,
    "ContentResolveOptions_ImageRecognition_ModelTypes"         varchar(200),
    "ContentResolveOptions_FaceRecognition_Enabled"             boolean,
    "ContentResolveOptions_FaceRecognition_DetectionThreshold"  float,
    "ContentResolveOptions_FaceRecognition_ModelTypes"          varchar(400),
    "ContentResolveOptions_FileSemantic_Enabled"                boolean,
    "ContentResolveOptions_FileSemantic_Name"                   boolean,
    "ContentResolveOptions_FileSemantic_Content"                boolean,
    "Credential_Username"                                       varchar(255),
    "Credential_Password"                                       varchar(255)
);

-- Indexed files and folders (003 FileSystemSubclassMap: FileSystemMapUtility and KnownMapUtility).
create table "tz_FileSystem"
(
    "Id"              varchar(45)  not null
        constraint tz_filesystem_pkey primary key,
    "RowVersion"      integer      not null default 0,
    "Version"         integer,
    "LatestVersion"   integer,
    "Path"            varchar(755),
    "Directory"       varchar(500),
    "Name"            varchar(255),
    "Extension"       varchar(50),
    "Size"            bigint,
    "Status"          varchar(10),
    "FileType"        integer,
    "SourceId"        varchar(35),
    "CreatedAtUtc"    timestamptz,
    "LastWriteAtUtc"  timestamptz,
    "LastAccessAtUtc" timestamptz,
    "SetupAtUtc"      timestamptz
);
create index "tz_FileSystem_SourceId_idx" on "tz_FileSystem" ("SourceId");
create index "tz_FileSystem_Path_idx" on "tz_FileSystem" ("Path");

-- Web pages loaded as files (003 WebPageEntityMapping: joined to their file).
create table "tz_WebPage"
(
    "Id"    varchar(45) not null
        constraint tz_webpage_pkey primary key,
    "Title" varchar(1000),
    "Url"   varchar(2000),
    "Html"  text
);

-- Detected file system changes and their effects on the index (003 FileSystemChangeMapping, FileSystemChangeEffectMap).
create table "tz_FileSystemChange"
(
    "Id"                    bigint      not null
        constraint tz_filesystemchange_pkey primary key,
    "FileId"                varchar(45),
    "FileVersion"           integer,
    "ChangeAtUtc"           timestamptz not null,
    "DetectAtUtc"           timestamptz not null,
    "DetectBy"              integer     not null default 0,
    "Path"                  varchar(755),
    "NewPath"               varchar(755),
    "StatusText"            varchar(1000),
    "Status"                varchar(50),
    "ChangeType"            integer,
    "FileType"              integer,
    "EffectCount"           integer,
    "EffectProcessedLastId" integer,
    "EffectProcessedCount"  integer,
    "EffectStatus"          smallint,
    "RetryCount"            integer
);

create table "tz_FileSystemChangeEffect"
(
    "Id"          bigint not null
        constraint tz_filesystemchangeeffect_pkey primary key,
    "ChangeId"    bigint,
    "FileId"      varchar(45),
    "FileType"    integer,
    "FileVersion" integer,
    "OldPath"     varchar(755),
    "NewPath"     varchar(755),
    "RetryCount"  integer,
    "Status"      smallint
);
create index "tz_FileSystemChangeEffect_ChangeId_idx" on "tz_FileSystemChangeEffect" ("ChangeId");

-- Changes whose index update failed, to retry (003 FileSystemChangeRetryMapping).
create table "tz_FileSystemChangeRetry"
(
    "Id"             bigint not null
        constraint tz_filesystemchangeretry_pkey primary key,
    "ChangeId"       bigint,
    "ChangeEffectId" integer,
    "FileId"         varchar(45),
    "FileType"       integer,
    "Path"           varchar(755),
    "FileVersion"    integer,
    "ErrorMessage"   varchar(4000),
    "HandlerType"    varchar(255),
    "RetrySequence"  integer,
    "CreatedAt"      timestamptz
);

-- Files that could not be indexed (003 gh_eval_a3e).
create table "tz_FileSystemError"
(
    "Id"           varchar(45) not null
        constraint tz_filesystemerror_pkey primary key,
    "FileId"       varchar(45),
    "FileVersion"  integer,
    "FileType"     integer,
    "Path"         varchar(755),
    "Type"         varchar(50),
    "CreatedAtUtc" timestamptz
);

-- Progress of the index setup, deletion and change application per source (003 gh_eval_atr, gh_eval_atl,
-- DefaultFileSystemIndexChangeStateMap; counts from 041 TaskStateMap).
create table "tz_FileSystemIndexSetupState"
(
    "Id"                        varchar(45) not null
        constraint tz_filesystemindexsetupstate_pkey primary key,
    "SourceId"                  varchar(45),
    "Status"                    varchar(50),
    "StatusText"                varchar(1000),
    "DoneCount"                 integer,
    "FailCount"                 integer,
    "ProcessingDoneCount"       integer,
    "ProcessingFailCount"       integer,
    "RemainCount"               integer,
    "TotalCount"                integer,
    "LastBatch_FileId"          varchar(45),
    "LastBatch_FilePath"        varchar(755),
    "LastBatch_FileDateUtc"     timestamptz,
    "LastBatch_FetchAtUtc"      timestamptz,
    "LastCommitted_FileId"      varchar(45),
    "LastCommitted_FilePath"    varchar(755),
    "LastCommitted_FileDateUtc" timestamptz,
    "LastCommitted_FetchAtUtc"  timestamptz
);

create table "tz_FileSystemIndexDeleteState"
(
    "Id"                        varchar(45) not null
        constraint tz_filesystemindexdeletestate_pkey primary key,
    "SourceId"                  varchar(45),
    "Status"                    varchar(50),
    "DoneCount"                 integer,
    "FailCount"                 integer,
    "ProcessingDoneCount"       integer,
    "ProcessingFailCount"       integer,
    "RemainCount"               integer,
    "TotalCount"                integer,
    "LastBatch_FileId"          varchar(45),
    "LastBatch_FilePath"        varchar(755),
    "LastBatch_FileDateUtc"     timestamptz,
    "LastBatch_FetchAtUtc"      timestamptz,
    "LastCommitted_FileId"      varchar(45),
    "LastCommitted_FilePath"    varchar(755),
    "LastCommitted_FileDateUtc" timestamptz,
    "LastCommitted_FetchAtUtc"  timestamptz
);

create table "tz_FileSystemIndexChangeState"
(
    "Id"                        bigint not null
        constraint tz_filesystemindexchangestate_pkey primary key,
    "SourceId"                  varchar(45),
    "Status"                    varchar(50),
    "LastBatch_ChangeId"        bigint,
    "LastBatch_FileId"          varchar(45),
    "LastBatch_FilePath"        varchar(755),
    "LastBatch_ChangeAtUtc"     timestamptz,
    "LastCommitted_ChangeId"    bigint,
    "LastCommitted_FileId"      varchar(45),
    "LastCommitted_FilePath"    varchar(755),
    "LastCommitted_ChangeAtUtc" timestamptz
);

-- Folder walks and change scans per source (003 ProcessStateMap, FileSystemChangeScanStateEntityMap).
create table "tz_FileSystemDirectoryProcessState"
(
    "Id"               varchar(45) not null
        constraint tz_filesystemdirectoryprocessstate_pkey primary key,
    "SourceId"         varchar(45),
    "BeginAtUtc"       timestamptz,
    "EndAtUtc"         timestamptz,
    "Directory"        varchar(500),
    "Status"           varchar(50),
    "LastPopDirectory" varchar(500),
    "DirectoryStack"   text
);

create table "tz_FileSystemChangeScanState"
(
    "Id"                      varchar(100) not null
        constraint tz_filesystemchangescanstate_pkey primary key,
    "SourceId"                varchar(45),
    "Directory"               varchar(500),
    "Status"                  varchar(50),
    "BeginDate"               timestamptz,
    "LastDetectTime"          timestamptz,
    "DirectoryProcessStateId" varchar(45)
        constraint tz_filesystemchangescanstate_processstate_fk references "tz_FileSystemDirectoryProcessState"
);

-- Ignore rules and filters (003 FileSystemIgnoreMap).
create table "tz_FileSystemIgnore"
(
    "Id"          varchar(45) not null
        constraint tz_filesystemignore_pkey primary key,
    "Expression"  varchar(1000),
    "IgnoreType"  varchar(50),
    "CreatedAt"   timestamptz,
    "SourceId"    varchar(45),
    "FilterFlags" varchar(100)
);

-- Volumes and their NTFS databases (003 StorageDeviceMap, NtfsDatabaseInfoMap).
create table "tz_Volume"
(
    "Id"   varchar(45) not null
        constraint tz_volume_pkey primary key,
    "Name" varchar(255)
);

create table "tz_NtfsDatabaseInfo"
(
    "Id"             varchar(45) not null
        constraint tz_ntfsdatabaseinfo_pkey primary key,
    "VolumeName"     varchar(255),
    "Date"           timestamptz,
    "EntryCount"     integer,
    "FileCount"      integer,
    "DirectoryCount" integer
);

-- Performance mode on battery and on power (041 gh_eval_ov).
create table "tz_PerformanceSetting"
(
    "Id"        varchar(45) not null
        constraint tz_performancesetting_pkey primary key,
    "OnBattery" varchar(50),
    "OnPower"   varchar(50)
);

-- The account's subscription and this installation (041 ORMapPingOfSubscription, ORMapPingOfInstall).
create table "tz_Subscription"
(
    "Id"                  varchar(45) not null
        constraint tz_subscription_pkey primary key,
    "CloudSubscriptionId" varchar(255),
    "SubscriptionType"    varchar(100),
    "StartDateUtc"        timestamptz,
    "EndDateUtc"          timestamptz,
    "UserId"              varchar(255)
);

create table "tz_ClientInstance"
(
    "Id"                       varchar(45) not null
        constraint tz_clientinstance_pkey primary key,
    "InstallDateUtc"           timestamptz,
    "StartDateUtc"             timestamptz,
    "EndDateUtc"               timestamptz,
    "CurrentSubscriptionId"    varchar(45)
        constraint tz_clientinstance_subscription_fk references "tz_Subscription",
    "User_UserId"              varchar(255),
    "User_Username"            varchar(255),
    "User_Email"               varchar(255),
    "User_Ticket_AccessToken"  varchar(4000),
    "User_Ticket_RefreshToken" varchar(4000),
    "User_Ticket_Duration"     integer,
    "User_Ticket_ExpireAt"     timestamptz
);
