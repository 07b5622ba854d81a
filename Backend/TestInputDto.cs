/// <summary>
/// Input of the test controller's echo action.
/// </summary>
internal class TestInputDto
{
    public string Name { get; set; }

    public string Value { get; set; }
}
