/*
 * Works out where a database's binaries live and which executables start and control it.
 * GetRunInfo prefers a bundled bin folder and falls back to a system install, giving a
 * DatabaseRunInfo. DatabaseInfo merges that with the base settings, resolves full paths for the
 * server and control executables, and builds its DatabaseEvaluator from itself once every field is
 * set.
 */
namespace VeltaZa.Backend.Startup.Database;
#nullable enable

using Microsoft.Extensions.Logging;

using Priravio.Diagnostics;

using VeltaZa.Startup;

internal class DatabaseBaseInfo(string databaseBaseDir, string databaseName, int port, DatabaseType type) {
   public const DatabaseType DefaultDatabaseType = DatabaseType.PostgresDb;

   public readonly string       DatabaseBaseDir = databaseBaseDir;
   /// <summary>
   /// Holds the databaseName constructor argument.
   /// </summary>
   public readonly string       DataDirectory    = databaseName;
   public readonly int          Port            = port;
   public readonly DatabaseType Type            = type;

   /// <summary>
   /// Always returns PostgresDb, matching DefaultDatabaseType.
   /// </summary>
   public static DatabaseType GetDatabaseType() {
      return DatabaseType.PostgresDb;
   }

   /// <summary>
   /// Returns MariaDb only when baseDir/bin/mariadb-install-db.exe exists; otherwise EntityDb, so
   /// this overload never yields PostgresDb.
   /// </summary>
   public static DatabaseType GetDatabaseType(string baseDir) {
      if (File.Exists(Path.Combine(baseDir, @"bin", @"mariadb-install-db.exe"))) {
         return DatabaseType.MariaDb;
      }
      return DatabaseType.EntityDb;
   }
}

internal class DatabaseRunInfo(DatabaseRunMode runMode, string runBaseDir, string binDir) {
   public const string SystemPostgresDir = "/usr/lib/postgresql/17/";

   public DatabaseRunMode RunMode    { get; } = runMode;
   public string          RunBaseDir { get; } = runBaseDir;
   public string          BinDir     { get; } = binDir;
}

internal class DatabaseInfo : DatabaseBaseInfo {
   readonly bool                 useControlTool;
   readonly DatabaseRunMode      databaseRunMode;

   public readonly string DatabaseBinDir;
   public readonly string DatabaseControlQual;
   public readonly string DatabaseServerQual;
   public readonly string RunBaseDir;
   public readonly ILogger Logger;
   public readonly DatabaseEvaluator Evaluator;

   public bool UseControlTool {
      get {
         return useControlTool;
      }
   }

   public DatabaseRunMode RunMode {
      get {
         return databaseRunMode;
      }
   }

   /// <summary>
   /// The integrated install wins when either folder has a bin directory. The bin used is always
   /// DatabaseBaseDir/bin, even when only devDir/bin exists. For example, base "/opt/db" with a bin
   /// folder gives Integrated, RunBaseDir "/opt/db" and BinDir "/opt/db/bin".
   /// </summary>
   public static DatabaseRunInfo GetRunInfo(PrepareStartupType startupType, string devDir, DatabaseBaseInfo info,
      string? systemDir) {
      var integratedBin = Path.Combine(info.DatabaseBaseDir, "bin");
      if (Directory.Exists(integratedBin) || Directory.Exists(Path.Combine(devDir, "bin"))) {
         return new DatabaseRunInfo(DatabaseRunMode.Integrated, info.DatabaseBaseDir, integratedBin);
      }

      // The system install is checked only when no integrated bin exists and systemDir is given.
      if (systemDir != null) {
         var systemBin = Path.Combine(systemDir, "bin");
         if (Directory.Exists(systemBin)) {
            return new DatabaseRunInfo(DatabaseRunMode.System, systemDir, systemBin);
         }
      }
      // Reached when systemDir is null or has no bin folder.
      throw new InvalidOperationException($"Could not get Database bin from '{integratedBin}' and '{systemDir}'");
   }

   public DatabaseInfo(DatabaseBaseInfo info, bool useControlTool, DatabaseRunInfo databaseRunInfo, ILogger logger) :
         base(info.DatabaseBaseDir, info.DataDirectory, info.Port, info.Type) {
      var databaseServerQual  = GetExecutablePath(databaseRunInfo.BinDir,
         GetServerName(info.Type, databaseRunInfo.RunMode));
      // Without the control tool, the control path is the server path, so callers can launch
      // DatabaseControlQual in either case.
      var databaseControlQual = useControlTool
         ? GetExecutablePath(databaseRunInfo.BinDir,
            GetExecutableName(info.Type, useControlTool, databaseRunInfo.RunMode))
         : databaseServerQual;

      this.useControlTool = useControlTool;
      databaseRunMode     = databaseRunInfo.RunMode;

      // Integrated runs must share the base directory, while system runs must use another one.
      // GetRunInfo builds its results this way.
      switch (databaseRunInfo.RunMode) {
         case DatabaseRunMode.Integrated:
            Assertion.Assert(info.DatabaseBaseDir == databaseRunInfo.RunBaseDir);
            break;
         case DatabaseRunMode.System:
            Assertion.Assert(info.DatabaseBaseDir != databaseRunInfo.RunBaseDir);
            break;
         default:
            throw new ArgumentOutOfRangeException(nameof(RunMode), databaseRunInfo.RunMode, null);
      }

      DatabaseControlQual = databaseControlQual;
      DatabaseServerQual  = databaseServerQual;
      DatabaseBinDir      = databaseRunInfo.BinDir;
      Logger              = logger;
      RunBaseDir          = databaseRunInfo.RunBaseDir;
      // Last step, since the evaluator receives this instance and may read the fields assigned
      // above.
      Evaluator           = new DatabaseEvaluator(this, logger);
   }

   static string GetExecutablePath(string binDir, string name) {
      return Path.Combine(binDir, ExecutableFile.GetName(name));
   }

   /// <summary>
   /// Resolves a name against this instance's DatabaseBinDir.
   /// </summary>
   public string GetExecutablePath(string name) {
      return GetExecutablePath(DatabaseBinDir, name);
   }

   public bool IsControlToolUsed() {
      return UseControlTool;
   }

   /// <summary>
   /// Only EntityDb and PostgresDb are mapped, and any other type throws. EntityDb gets the same
   /// name with or without the control tool. PostgresDb gives "pg_ctl" with it, or the server name
   /// without it.
   /// </summary>
   public static string GetExecutableName(DatabaseType databaseType, bool useControlTool, DatabaseRunMode runMode) {
      if (databaseType == DatabaseType.EntityDb) {
         return "DrasaTec.Database";
      }
      if (databaseType == DatabaseType.PostgresDb) {
         if (useControlTool) {
            return "pg_ctl";
         }
         return GetServerName(databaseType, runMode);
      }
      throw new ArgumentOutOfRangeException(nameof(databaseType), databaseType, null);
   }

   /// <summary>
   /// For PostgresDb the name depends on the run mode: Integrated gives "drasatec.database" and
   /// System gives "postgres".
   /// </summary>
   public static string GetServerName(DatabaseType databaseType, DatabaseRunMode runMode) {
      if (databaseType == DatabaseType.EntityDb) {
         return "DrasaTec.Database";
      }
      if (databaseType == DatabaseType.PostgresDb) {
         switch (runMode) {
            case DatabaseRunMode.Integrated:
               return "drasatec.database";
            case DatabaseRunMode.System:
               return "postgres";
            default:
               throw new ArgumentOutOfRangeException(nameof(runMode), runMode, null);
         }
      }
      throw new ArgumentOutOfRangeException(nameof(databaseType), databaseType, null);
   }
}
