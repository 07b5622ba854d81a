namespace VeltaZa.Kernel
{
    /// <summary>
    /// The base of the data models the user portal hands out.
    /// </summary>
    public abstract class ServerConnection
    {
    }
}
