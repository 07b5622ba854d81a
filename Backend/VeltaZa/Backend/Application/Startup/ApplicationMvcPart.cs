namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// Names the program's own assembly as an MVC application part.
    /// </summary>
    internal sealed class ApplicationMvcPart
    {
    }
}
