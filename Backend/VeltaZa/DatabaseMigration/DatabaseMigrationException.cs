/*
 * Base exception for database migration errors. It has the usual four constructors, including the
 * protected one that serialization uses to rebuild an instance.
 */
namespace VeltaZa.DatabaseMigration;

[System.Serializable]
class DatabaseMigrationException : System.Exception
{
	public DatabaseMigrationException(){}
	public DatabaseMigrationException(string message): base(message){}
	public DatabaseMigrationException(string message, System.Exception inner): base(message, inner){}
	protected DatabaseMigrationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context){}
}
