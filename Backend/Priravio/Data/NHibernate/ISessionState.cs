namespace Priravio.Data.NHibernate;

/// <summary>Whether a scope's session has been opened, and the error if opening it failed.</summary>
internal interface ISessionState
{
    bool IsCreated { get; }

    Exception? CreationException { get; }
}
