/*
 * Upgrades a PostgreSQL schema one step at a time by mapping a stored schema version to the SQL
 * script that moves it to the next version. Migrate picks the script for the given version and
 * hands it to ApplyAsync. ApplyAsync runs the SQL through ExecuteSqlAsync and ExecuteNonQueryAsync
 * on the NHibernate session's connection and returns the version the script declares. A failing
 * script is rethrown as an ApplyDatabaseMigrationException that carries the target version and the
 * full SQL. Each call advances at most one step, so reaching the newest schema takes repeated
 * calls, each passing in the version returned by the one before.
 */
using System.Data.Common;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.Diagnostics;
using VeltaZa.DatabaseMigration;

namespace VeltaZa.Backend.DatabaseMigration;

/// <summary>
/// The attribute's argument is the same text as the Name constant below, so the registration name
/// and the constant stay in step only if both are edited together.
/// </summary>
[DatabaseMigration("DefaultDatabaseMigration")]
internal class DefaultDatabaseMigration : IDatabaseMigration
{
    /// <summary>
    /// Public copy of the migration's name, equal to the string given to the DatabaseMigration
    /// attribute on this class.
    /// </summary>
    public const string Name = "DefaultDatabaseMigration";
    
    /// <summary>
    /// Session whose open connection runs every migration script; ExecuteNonQueryAsync builds its
    /// commands on session.Connection.
    /// </summary>
    private readonly ISession session;
    private ILogger logger;

    [System.NonSerialized] 
    private string databaseProductName;

    /// <summary>
    /// Only stores the injected session and logger; no SQL runs until Migrate is called.
    /// </summary>
    public DefaultDatabaseMigration(ISession session, ILogger<DefaultDatabaseMigration> logger)
    {
        this.session = session;
        this.logger = logger;
    }

    /// <summary>
    /// Target version reported when no script applies, for the version-0 case and the default case;
    /// its first component 26 matches LatestVersion and the last script's target, so all three must
    /// change together when a step is added.
    /// </summary>
    public DatabaseVersion Latest => new DatabaseVersion(26, 5120);

    /// <summary>
    /// Upper bound for Migrate's input: the assertion requires currentVersion to be below this
    /// value, so 25 is the highest version that still gets a script.
    /// </summary>
    public int LatestVersion => 26;

    /// <summary>
    /// Lowest version this migration declares it accepts; Migrate itself does not check it.
    /// </summary>
    public int MinimumVersion => 1;

    /// <summary>
    /// Runs at most one script per call, chosen by currentVersion, and returns the version the
    /// database is at afterwards. Example: Migrate(12) runs the case 12 script and returns version
    /// 13 with 0 as its second component; passing 13 next runs case 13 and returns 18. Versions
    /// without a case, such as 1 to 7 and 14 to 17, return Latest without touching the database.
    /// </summary>
    public async Task<DatabaseVersion> Migrate(int currentVersion)
    {
        // Precondition: currentVersion must be below LatestVersion (26), so a database already at
        // 26 must not be passed in again.
        Assertion.Assert(currentVersion < LatestVersion);

        // Each case states its target version explicitly, and the targets do not always follow on
        // by one: case 13 jumps straight to 18, which is why there are no cases 14 to 17.
        switch (currentVersion)
        {
            // Version 0 returns Latest at once and runs no SQL, so nothing here creates the schema
            // for that case.
            case 0:
                return this.Latest;
            // Adds an extension column to the embedding table, widens tz_FileSystem."Extension" to
            // varchar(50) with an explicit cast, and adds a non-null SemanticIndexVersion column
            // whose default 0 fills existing rows.
            case 8:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table "tz_AI_TextSpanEmbedding" 
                        add "FileSystem_Extension" varchar(50);
                        
                    alter table "tz_FileSystem"
                        alter column "Extension" type varchar(50) using "Extension"::varchar(50); 
                        
                        
                    alter table "tz_FileSystemSource"
                        add "SemanticIndexVersion" double precision default 0 not null;

                    """, 9, 0));
            // Replaces the vector index on tz_AI_TextSpanEmbedding with an ivfflat index that uses
            // inner-product operators and 100 lists; the drop has no IF EXISTS, so it fails if the
            // old index is absent.
            case 9:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    drop index public."tz_AI_TextSpanEmbedding_Vector_idx";
                    CREATE INDEX "tz_AI_TextSpanEmbedding_Vector_ip_idx" ON "tz_AI_TextSpanEmbedding" USING ivfflat ("Vector" vector_ip_ops) WITH (lists = 100);
                    """, 10, 0));
            // Order matters: DetectAtUtc is added as nullable, filled from ChangeAtUtc for
            // existing rows, and only then made NOT NULL; setting NOT NULL before the update would
            // fail on any existing row.
            case 10:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table "tz_FileSystemChange"
                        alter column "ChangeAtUtc" set not null;

                    alter table "tz_FileSystemChange"
                        add "DetectAtUtc" timestamp;

                    alter table "tz_FileSystemChange"
                    add "DetectBy" integer not null default 0;

                    update "tz_FileSystemChange" set "DetectAtUtc" = "ChangeAtUtc";

                    alter table "tz_FileSystemChange"
                        alter column "DetectAtUtc" set not null;
                    """, 11, 0));
            // Deletes every row from tz_FileSystemChangeEffect and then from tz_FileSystemChange
            // (the where 1=1 matches all rows) before adding status and counter columns. It then
            // converts four tz_FileSystem columns to timestamptz with a plain cast, which reads
            // the old values in the session's time zone. Finally it subtracts 8 hours from the
            // listed timestamps in four tables; running this step twice would shift them by 16.
            case 11:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    delete from "tz_FileSystemChangeEffect" where 1=1;
                    delete from "tz_FileSystemChange" where 1=1;
                        
                    alter table "tz_FileSystemChange"
                        add "EffectStatus" smallint;

                    alter table "tz_FileSystemChange"
                        add "EffectProcessedLastId" integer;

                    alter table "tz_FileSystemChange"
                        add "EffectProcessedCount" integer;

                    alter table "tz_FileSystemChangeEffect"
                        add "RetryCount" integer;

                    alter table "tz_FileSystemChangeEffect"
                        add "Status" smallint;


                    alter table "tz_FileSystem"
                        alter column "CreatedAtUtc" type timestamptz using "CreatedAtUtc"::timestamptz;

                    alter table "tz_FileSystem"
                        alter column "LastWriteAtUtc" type timestamptz using "LastWriteAtUtc"::timestamptz;

                    alter table "tz_FileSystem"
                        alter column "LastAccessAtUtc" type timestamptz using "LastAccessAtUtc"::timestamptz;

                    alter table "tz_FileSystem"
                        alter column "SetupAtUtc" type timestamptz using "SetupAtUtc"::timestamptz;



                    update "tz_FileSystem" set
                                               "LastAccessAtUtc" = "LastAccessAtUtc"-INTERVAL '8 hours',
                                               "LastWriteAtUtc" = "LastWriteAtUtc"-INTERVAL '8 hours',
                                               "CreatedAtUtc" = "CreatedAtUtc"-INTERVAL '8 hours',
                                               "SetupAtUtc" = "SetupAtUtc"-INTERVAL '8 hours';

                    update "tz_FileSystemChange" set
                                               "ChangeAtUtc" = "ChangeAtUtc"-INTERVAL '8 hours',
                                               "DetectAtUtc" = "DetectAtUtc"-INTERVAL '8 hours';

                    update "tz_FileSystemError" set
                                                     "CreatedAtUtc" = "CreatedAtUtc"-INTERVAL '8 hours';

                    update "tz_FileSystemChangeRetry" set
                        "CreatedAt" = "CreatedAt"-INTERVAL '8 hours';


                    """, 12, 0));
            // Adds a nullable ChangeEffectId column to the retry table; existing rows get NULL.
            case 12:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table "tz_FileSystemChangeRetry" 
                    add "ChangeEffectId" integer;
                    """, 13, 0));
            // Adds image-recognition option columns and sets up the vector extension and the AI
            // tables. The embedding and tag tables get 768-dimension vectors and cosine ivfflat
            // indexes, and the projection table is unique on KnowledgeId and TagEmbeddingDefId.
            // Most statements use IF NOT EXISTS so they pass when objects already exist, but the
            // first three ADD COLUMN statements do not, so a rerun fails on them. The ALTER of
            // "Vector" forces the column to vector(768) even when the table already existed.
            case 13:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table "tz_FileSystemSource"
                    add "ContentResolveOptions_ImageRecognition_Enabled" bool;

                    alter table "tz_FileSystemSource"
                    add "ContentResolveOptions_ImageRecognition_Threshold" float;

                    alter table public."tz_FileSystemSource"
                    add "ContentResolveOptions_ImageRecognition_ModelTypes" varchar(200);

                    alter table public."tz_FileSystem"
                    add IF NOT EXISTS "SourceId" varchar(32);


                    CREATE EXTENSION IF NOT EXISTS vector;
                    create table IF NOT EXISTS "tz_AI_TextSpanEmbedding"
                    (
                        "Id"            varchar(45),
                        "Path"          varchar(755),
                        "Sequence" integer,
                        "KnowledgeId"   varchar(40),
                        "SourceId"      varchar(45),
                        "Text"          varchar(256),
                        "FileSystem_Extension"          varchar(50),
                        "Vector"        vector(768)
                    );

                    alter table public."tz_AI_TextSpanEmbedding"
                    alter column "Vector" type vector(768) using "Vector"::vector(768);

                    CREATE INDEX IF NOT EXISTS "tz_AI_TextSpanEmbedding_Vector_cosine_idx" ON "tz_AI_TextSpanEmbedding" USING ivfflat ("Vector" vector_cosine_ops) WITH (lists = 100);

                    create table IF NOT EXISTS public."tz_AI_TagEmbeddingDef"
                    (
                    "Id"     integer generated by default as identity
                    constraint tz_AI_TagEmbeddingDef_PK
                    primary key,
                    "Code"   varchar(80),
                    "Text"   varchar(80),
                    "Vector" vector(768),
                    constraint tz_AI_TagEmbeddingDef_UnionKey
                    unique ("Text")
                    );

                    --create index  IF NOT EXISTS "tz_AI_TagEmbeddingDef_Vector_ip_idx" on public."tz_AI_TagEmbeddingDef" using ivfflat ("Vector" public.vector_ip_ops);
                    CREATE INDEX IF NOT EXISTS  "tz_AI_TagEmbeddingDef_Vector_cosine_idx" ON "tz_AI_TagEmbeddingDef" USING ivfflat ("Vector" vector_cosine_ops) WITH (lists = 100);

                    create table  IF NOT EXISTS public."tz_AI_KnowledgeTagProjection2"
                    (
                    "Id"                varchar(15) not null
                    constraint tz_AI_KnowledgeTagProjection2_PK
                    primary key,
                    "KnowledgeId"       varchar(40),
                    "SourceId"          varchar(35),
                    "Similarity"        float,
                    "TagEmbeddingDefId" integer     not null
                    constraint tz_AI_KnowledgeTagProjection2_TagEmbeddingDef_Id references public."tz_AI_TagEmbeddingDef",
                    "Text"              varchar(80) not null,
                    unique ("KnowledgeId", "TagEmbeddingDefId")
                    );

                    create index if not exists tz_ai_knowledgetagprojection2_knowledgeid_tagembeddingdefid_sim
                        on public."tz_AI_KnowledgeTagProjection2" ("KnowledgeId", "TagEmbeddingDefId", "Similarity");

                    create index if not exists tz_ai_knowledgetagprojection2_tagembeddingdefid_knowledgeid_sim
                        on public."tz_AI_KnowledgeTagProjection2" ("TagEmbeddingDefId", "KnowledgeId", "Similarity");

                    """, 18, 0));
            // Creates the settings table keyed by Id, with a unique constraint on module, feature
            // and key so that one key is stored once per group.
            case 18:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    create table IF NOT EXISTS public."tz_SettingItem"
                    (
                        "Id"            varchar(45)  not null
                            constraint tz_settingitem_pkey
                                primary key,
                        "Key"           varchar(255) not null,
                        "Group_Module"  varchar(50),
                        "Group_Feature" varchar(50),
                        "DataType"      varchar(255),
                        "Value"         text,
                        "IsNullable"    boolean,
                        constraint tz_settingitem_group_key
                            unique ("Group_Module", "Group_Feature", "Key")
                    );

                    """, 19, 5120));
            // Converts the state, source, client and subscription timestamp columns to
            // timestamptz. Each conversion uses AT TIME ZONE 'UTC', so the stored wall-clock
            // values are read as UTC rather than in the session time zone, unlike the plain casts
            // in the version 11 step.
            case 19:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table public."tz_FileSystemIndexSetupState"
                        alter column "LastBatch_FileDateUtc" type timestamptz using "LastBatch_FileDateUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexSetupState"
                        alter column "LastBatch_FetchAtUtc" type timestamptz using "LastBatch_FetchAtUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexSetupState"
                        alter column "LastCommitted_FileDateUtc" type timestamptz using "LastCommitted_FileDateUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexSetupState"
                        alter column "LastCommitted_FetchAtUtc" type timestamptz using "LastCommitted_FetchAtUtc" at time zone 'UTC';

                    alter table public."tz_FileSystemIndexDeleteState"
                        alter column "LastBatch_FileDateUtc" type timestamptz using "LastBatch_FileDateUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexDeleteState"
                        alter column "LastBatch_FetchAtUtc" type timestamptz using "LastBatch_FetchAtUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexDeleteState"
                        alter column "LastCommitted_FileDateUtc" type timestamptz using "LastCommitted_FileDateUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexDeleteState"
                        alter column "LastCommitted_FetchAtUtc" type timestamptz using "LastCommitted_FetchAtUtc" at time zone 'UTC';

                    alter table public."tz_FileSystemIndexChangeState"
                        alter column "LastBatch_ChangeAtUtc" type timestamptz using "LastBatch_ChangeAtUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemIndexChangeState"
                        alter column "LastCommitted_ChangeAtUtc" type timestamptz using "LastCommitted_ChangeAtUtc" at time zone 'UTC';

                    alter table public."tz_FileSystemDirectoryProcessState"
                        alter column "BeginAtUtc" type timestamptz using "BeginAtUtc" at time zone 'UTC';
                    alter table public."tz_FileSystemDirectoryProcessState"
                        alter column "EndAtUtc" type timestamptz using "EndAtUtc" at time zone 'UTC';

                    alter table public."tz_FileSystemChangeScanState"
                        alter column "BeginDate" type timestamptz using "BeginDate" at time zone 'UTC';
                    alter table public."tz_FileSystemChangeScanState"
                        alter column "LastDetectTime" type timestamptz using "LastDetectTime" at time zone 'UTC';

                    alter table public."tz_FileSystemIgnore"
                        alter column "CreatedAt" type timestamptz using "CreatedAt" at time zone 'UTC';

                    alter table public."tz_NtfsDatabaseInfo"
                        alter column "Date" type timestamptz using "Date" at time zone 'UTC';

                    alter table public."tz_FileSystemSource"
                        alter column "ModifiedAtUtc" type timestamptz using "ModifiedAtUtc" at time zone 'UTC';

                    alter table public."tz_ClientInstance"
                        alter column "InstallDateUtc" type timestamptz using "InstallDateUtc" at time zone 'UTC';
                    alter table public."tz_ClientInstance"
                        alter column "StartDateUtc" type timestamptz using "StartDateUtc" at time zone 'UTC';
                    alter table public."tz_ClientInstance"
                        alter column "EndDateUtc" type timestamptz using "EndDateUtc" at time zone 'UTC';
                    alter table public."tz_ClientInstance"
                        alter column "User_Ticket_ExpireAt" type timestamptz using "User_Ticket_ExpireAt" at time zone 'UTC';

                    alter table public."tz_Subscription"
                        alter column "StartDateUtc" type timestamptz using "StartDateUtc" at time zone 'UTC';
                    alter table public."tz_Subscription"
                        alter column "EndDateUtc" type timestamptz using "EndDateUtc" at time zone 'UTC';

                    """, 20, 5120));
            // Creates the face, people and group tables with 512-dimension embeddings, lookup
            // indexes, and a unique index on FileId plus ObservationIndex. The foreign keys are
            // added inside a DO block that first looks each constraint name up in pg_constraint,
            // because ADD CONSTRAINT has no IF NOT EXISTS form; this lets the script run again
            // without failing on constraints it already added.
            case 20:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    CREATE EXTENSION IF NOT EXISTS vector;

                    create table IF NOT EXISTS public."tz_AI_Face"
                    (
                        "Id" varchar(45) not null
                            constraint tz_ai_face_pkey primary key,
                        "RepresentativeObservationId" varchar(45),
                        "RepresentativeEmbedding" vector(512),
                        "ObservationCount" integer not null default 0,
                        "Status" integer not null default 0,
                        "CreatedAtUtc" timestamptz not null default now(),
                        "UpdatedAtUtc" timestamptz not null default now()
                    );

                    create table IF NOT EXISTS public."tz_AI_FaceObservation"
                    (
                        "Id" varchar(45) not null
                            constraint tz_ai_faceobservation_pkey primary key,
                        "FileId" varchar(45) not null,
                        "SourceId" varchar(45),
                        "FaceId" varchar(45),
                        "ObservationIndex" integer not null,
                        "DetectionScore" real not null default 0,
                        "QualityScore" real,
                        "Embedding" vector(512),
                        "BoxX" real not null default 0,
                        "BoxY" real not null default 0,
                        "BoxWidth" real not null default 0,
                        "BoxHeight" real not null default 0,
                        "CreatedAtUtc" timestamptz not null default now()
                    );

                    create unique index IF NOT EXISTS "tz_AI_FaceObservation_FileId_ObservationIndex_uidx"
                        on public."tz_AI_FaceObservation" ("FileId", "ObservationIndex");
                    create index IF NOT EXISTS "tz_AI_FaceObservation_FaceId_idx"
                        on public."tz_AI_FaceObservation" ("FaceId");
                    create index IF NOT EXISTS "tz_AI_FaceObservation_SourceId_idx"
                        on public."tz_AI_FaceObservation" ("SourceId");
                    CREATE INDEX IF NOT EXISTS "tz_AI_FaceObservation_Embedding_cosine_idx"
                        ON public."tz_AI_FaceObservation" USING ivfflat ("Embedding" vector_cosine_ops) WITH (lists = 100);

                    create table IF NOT EXISTS public."tz_AI_People"
                    (
                        "Id" varchar(45) not null
                            constraint tz_ai_people_pkey primary key,
                        "Name" varchar(255),
                        "Status" integer not null default 0,
                        "CreatedAtUtc" timestamptz not null default now(),
                        "UpdatedAtUtc" timestamptz not null default now()
                    );

                    create table IF NOT EXISTS public."tz_AI_PeopleFace"
                    (
                        "PeopleId" varchar(45) not null,
                        "FaceId" varchar(45) not null,
                        constraint tz_ai_peopleface_pkey primary key ("PeopleId", "FaceId")
                    );
                    create index IF NOT EXISTS "tz_AI_PeopleFace_FaceId_idx"
                        on public."tz_AI_PeopleFace" ("FaceId");

                    create table IF NOT EXISTS public."tz_AI_Group"
                    (
                        "Id" varchar(45) not null
                            constraint tz_ai_group_pkey primary key,
                        "Name" varchar(255),
                        "Status" integer not null default 0,
                        "CreatedAtUtc" timestamptz not null default now(),
                        "UpdatedAtUtc" timestamptz not null default now()
                    );

                    create table IF NOT EXISTS public."tz_AI_GroupMember"
                    (
                        "GroupId" varchar(45) not null,
                        "PeopleId" varchar(45) not null,
                        constraint tz_ai_groupmember_pkey primary key ("GroupId", "PeopleId")
                    );
                    create index IF NOT EXISTS "tz_AI_GroupMember_PeopleId_idx"
                        on public."tz_AI_GroupMember" ("PeopleId");

                    create table IF NOT EXISTS public."tz_AI_FaceSuggestion"
                    (
                        "Id" varchar(45) not null
                            constraint tz_ai_facesuggestion_pkey primary key,
                        "ObservationId" varchar(45) not null,
                        "CandidateFaceId" varchar(45),
                        "Type" integer not null default 0,
                        "Status" integer not null default 0,
                        "Score" real not null default 0,
                        "CreatedAtUtc" timestamptz not null default now()
                    );
                    create index IF NOT EXISTS "tz_AI_FaceSuggestion_ObservationId_idx"
                        on public."tz_AI_FaceSuggestion" ("ObservationId");
                    create index IF NOT EXISTS "tz_AI_FaceSuggestion_CandidateFaceId_idx"
                        on public."tz_AI_FaceSuggestion" ("CandidateFaceId");

                    DO $$
                    BEGIN
                        IF NOT EXISTS (SELECT 1 FROM pg_constraint WHERE conname = 'tz_ai_faceobservation_faceid_fk') THEN
                            ALTER TABLE public."tz_AI_FaceObservation"
                                ADD CONSTRAINT tz_ai_faceobservation_faceid_fk foreign key ("FaceId") references public."tz_AI_Face" ("Id");
                        END IF;
                        IF NOT EXISTS (SELECT 1 FROM pg_constraint WHERE conname = 'tz_ai_peopleface_peopleid_fk') THEN
                            ALTER TABLE public."tz_AI_PeopleFace"
                                ADD CONSTRAINT tz_ai_peopleface_peopleid_fk foreign key ("PeopleId") references public."tz_AI_People" ("Id");
                        END IF;
                        IF NOT EXISTS (SELECT 1 FROM pg_constraint WHERE conname = 'tz_ai_peopleface_faceid_fk') THEN
                            ALTER TABLE public."tz_AI_PeopleFace"
                                ADD CONSTRAINT tz_ai_peopleface_faceid_fk foreign key ("FaceId") references public."tz_AI_Face" ("Id");
                        END IF;
                        IF NOT EXISTS (SELECT 1 FROM pg_constraint WHERE conname = 'tz_ai_groupmember_groupid_fk') THEN
                            ALTER TABLE public."tz_AI_GroupMember"
                                ADD CONSTRAINT tz_ai_groupmember_groupid_fk foreign key ("GroupId") references public."tz_AI_Group" ("Id");
                        END IF;
                        IF NOT EXISTS (SELECT 1 FROM pg_constraint WHERE conname = 'tz_ai_groupmember_peopleid_fk') THEN
                            ALTER TABLE public."tz_AI_GroupMember"
                                ADD CONSTRAINT tz_ai_groupmember_peopleid_fk foreign key ("PeopleId") references public."tz_AI_People" ("Id");
                        END IF;
                    END
                    $$;
                    """, 21, 5120));
            // Adds the face-recognition option columns to tz_FileSystemSource; IF NOT EXISTS makes
            // each addition a no-op when the column is already there.
            case 21:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table "tz_FileSystemSource"
                        add IF NOT EXISTS "ContentResolveOptions_FaceRecognition_Enabled" bool;

                    alter table "tz_FileSystemSource"
                        add IF NOT EXISTS "ContentResolveOptions_FaceRecognition_DetectionThreshold" float;

                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "ContentResolveOptions_FaceRecognition_ModelTypes" varchar(400);
                    """, 22, 5120));
            // Extends tz_AI_FaceSuggestion, which the version 20 step created, with SourceFaceId
            // and a Rank defaulting to 0, and indexes SourceFaceId.
            case 22:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table public."tz_AI_FaceSuggestion"
                        add IF NOT EXISTS "SourceFaceId" varchar(45);

                    alter table public."tz_AI_FaceSuggestion"
                        add IF NOT EXISTS "Rank" integer not null default 0;

                    create index IF NOT EXISTS "tz_AI_FaceSuggestion_SourceFaceId_idx"
                        on public."tz_AI_FaceSuggestion" ("SourceFaceId");
                    """, 23, 5120));
            // Adds three nullable boolean file-semantic option columns to tz_FileSystemSource.
            case 23:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "ContentResolveOptions_FileSemantic_Enabled" bool;

                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "ContentResolveOptions_FileSemantic_Name" bool;

                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "ContentResolveOptions_FileSemantic_Content" bool;
                    """, 24, 5120));
            // Adds runtime-state columns; RuntimeState_Status is NOT NULL with default 10, which
            // also fills existing rows.
            case 24:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "RuntimeState_Status" integer not null default 10;

                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "RuntimeState_StatusCode" varchar(100);

                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "RuntimeState_StatusText" varchar(1000);

                    alter table public."tz_FileSystemSource"
                        add IF NOT EXISTS "RuntimeState_UpdatedAt" timestamptz;

                    alter table public."tz_FileSystemIndexSetupState"
                        add IF NOT EXISTS "StatusText" varchar(1000);
                    """, 25, 5120));
            // Drops tz_AI_FaceSuggestion together with the columns and indexes the version 20 and
            // 22 steps gave it, and reaches version 26, which equals LatestVersion.
            case 25:
                return await this.ApplyAsync(new DatabaseMigrationScript(
                    """
                    drop table IF EXISTS public."tz_AI_FaceSuggestion";
                    """, 26, 5120));
            // Any version without its own case reports Latest and runs no SQL.
            default:
                return this.Latest;
        }
    }

    /// <summary>
    /// Runs the script's SQL and, only if it succeeds, returns the version the script declares,
    /// which Migrate passes back unchanged. Any exception becomes an
    /// ApplyDatabaseMigrationException, so callers see one exception type whatever the database
    /// reported.
    /// </summary>
    private async Task<DatabaseVersion> ApplyAsync(DatabaseMigrationScript script)
    {
        var version = script.Version;
        var sql = script.Sql;
        try
        {
            // The whole script goes out as a single command text, so multi-statement scripts
            // depend on the provider accepting several statements in one command.
            await this.ExecuteSqlAsync(sql);
        }
        catch (Exception e)
        {
            // The version in the message is the script's target, not the starting version. A
            // failing version 12 step, for example, is reported with the value
            // DatabaseVersion.ToInt32 gives for version 13.
            throw CreateException(DatabaseVersion.ToInt32(version), e, sql);
        }

        // Reached only after the SQL finished without throwing, so the returned version never
        // outruns the work actually done.
        return version;
    }

    /// <summary>
    /// Builds the message from the target version, the inner exception's message and the full SQL
    /// after a CRLF, and keeps the original exception as the inner exception for its stack trace.
    /// </summary>
    private static ApplyDatabaseMigrationException CreateException(int version, Exception exception, string sql)
    {
        return new ApplyDatabaseMigrationException($"Apply DatabaseMigration {version} error: {exception.Message}, SQL:\r\n{sql}", exception);
    }

    /// <summary>
    /// Single point through which ApplyAsync sends SQL; it passes the text on unchanged and returns
    /// the affected-row count from ExecuteNonQueryAsync.
    /// </summary>
    private Task<int> ExecuteSqlAsync(string sql)
    { 
        return this.ExecuteNonQueryAsync(sql);
    }
    
    /// <summary>
    /// Sends the SQL as a non-query command on the session's current connection and returns the
    /// provider's affected-row count, which ApplyAsync ignores.
    /// </summary>
    private async Task<int> ExecuteNonQueryAsync(string sql)
    {
        // The command is created from the session's connection object, so that connection must
        // already be open when a migration runs.
        var command = this.session.Connection.CreateCommand();
        command.CommandText = sql;
        return await command.ExecuteNonQueryAsync().AnyContext();
    }
}
