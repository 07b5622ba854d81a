/*
 * Serializable settings record of three boolean switches: Enabled, Name and Content.
 */
namespace VeltaZa.Backend.Startup.Options;

[Serializable]
internal record FileSemanticOptions
{
    public Boolean Enabled { get; set; }
    public Boolean Name { get; set; }
    public Boolean Content { get; set; }
}
