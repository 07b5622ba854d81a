/*
 * Holds a PostgreSQL maintenance statement that fully vacuums, freezes and analyzes the tables.
 */
namespace VeltaZa.Data;

static class DatabaseCommands
{
	public const string VacuumFull = "VACUUM FULL FREEZE VERBOSE ANALYZE;";
}
