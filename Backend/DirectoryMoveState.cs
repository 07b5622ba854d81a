/// <summary>
/// A folder move (<c>FolderMoveProcessor</c>): the rows under <see cref="DirectoryJobState.Directory"/> (the folder's former path) go
/// to the target folder (<see cref="GetTarget"/>).
/// </summary>
internal class DirectoryMoveState : DirectoryJobState
{
    private readonly string _target;

    public DirectoryMoveState(string from, string to)
        : base(from)
    {
        _target = to;
    }

    /// <summary>The target folder.</summary>
    public string GetTarget() => _target;
}
