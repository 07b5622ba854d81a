/// <summary>
/// An application service: a class whose public methods are the program's use cases.
/// </summary>
internal interface IApplicationService {
}
