/// <summary>
/// Holds the application state.
/// </summary>
internal record AppState
{
    /// <summary>
    /// Gets or sets the database state.
    /// </summary>
    public DatabaseState Database { get; set; } = new DatabaseState();
}
