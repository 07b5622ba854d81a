/// <summary>
/// The base of response payloads (ValueResponse).
/// </summary>
internal abstract class ResponseBase
{
}
