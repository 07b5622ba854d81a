/// <summary>
/// The family of SQL a database initializer writes; the initializers of this program write the first.
/// </summary>
internal enum DatabaseSqlFamily
{
    Family1 = 1
}
