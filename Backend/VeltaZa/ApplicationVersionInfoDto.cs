namespace VeltaZa;

internal class ApplicationVersionInfoDto
{
    public string ProductVersion { get; set; }

    public string FileVersion { get; set; }

    public string ProductName { get; set; }
}
