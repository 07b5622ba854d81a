/// <summary>
/// Holds a server state.
/// </summary>
internal class ServerStateHolder
{
    /// <summary>
    /// The reference is set only here, since State has no setter.
    /// </summary>
    public ServerStateHolder(ServerState state)
    {
        State = state;
    }

    /// <summary>
    /// Gets the held state.
    /// </summary>
    public ServerState State { get; }
}
