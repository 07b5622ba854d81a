using System.ComponentModel;

internal interface IEnumDescriptor
{
    public string FunctionName { get; }
    public string PatternTemplate { get; }
    public string StatementTemplate { get; }
    public string GetAlgorithm();
}
