using System.ComponentModel;

internal interface IEnumDescriptor
{
    public string Name { get; }
    public string DisplayName { get; }
    public string Description { get; }
    public string ToXmlString();
}
