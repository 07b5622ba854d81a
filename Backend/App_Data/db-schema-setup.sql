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
