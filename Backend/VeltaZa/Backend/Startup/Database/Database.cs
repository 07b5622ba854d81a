/*
 * Declares the exception for a failed database startup and two holders for an evaluation's
 * outcome: database info, NHibernate session factory, configurator, an optional interface and
 * named evaluator processes.
 */
namespace VeltaZa.Backend.Startup.Database;
#nullable enable

using System.Diagnostics;

using NHibernate;

[Serializable]
internal class DatabaseStartupFailedException : Exception {
   public DatabaseStartupFailedException(string message) : base(message) {
   }
   public DatabaseStartupFailedException(string message, Exception innerException) : base(message, innerException) {
   }
   /// <summary>
   /// This serialization constructor goes with [Serializable] so the exception can be rebuilt from
   /// SerializationInfo.
   /// </summary>
   protected DatabaseStartupFailedException(System.Runtime.Serialization.SerializationInfo info, 
      System.Runtime.Serialization.StreamingContext context) : base(info, context) {
   }
}

internal class DBEvaluatorInfo(Process process, string name) {
   public readonly   Process       Process = process;
   public readonly   string        Name = name;
}

/// <summary>
/// Factory and Configurator are fixed once built, while Info, Interface and Processes can be set
/// later. Interface and Processes are null when omitted.
/// </summary>
internal class DatabaseEvalResult(DatabaseInfo info, ISessionFactory factory, DatabaseConfigurator configurator,
   DatabaseInterface? databaseInterface = null, DBEvaluatorInfo[]? processes = null) {
   public DatabaseInfo                      Info { get; set; } = info;
   public ISessionFactory                   Factory { get; } = factory;
   public DatabaseConfigurator              Configurator { get; } = configurator;
   public DatabaseInterface?                Interface { get; set; } = databaseInterface;
   public DBEvaluatorInfo[]?                Processes { get; set; } = processes;
}
