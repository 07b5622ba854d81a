/*
 * Exception for failures while applying a database migration. It derives from
 * DatabaseMigrationException, so handlers of the base type also catch it, and it keeps the
 * standard four constructors.
 */
namespace VeltaZa.DatabaseMigration;

[System.Serializable]
class ApplyDatabaseMigrationException : DatabaseMigrationException
{
	public ApplyDatabaseMigrationException(){}
	public ApplyDatabaseMigrationException(string message): base(message){}
	public ApplyDatabaseMigrationException(string message, System.Exception inner): base(message, inner){}
	protected ApplyDatabaseMigrationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context){}
}
