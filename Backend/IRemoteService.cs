/// <summary>
/// A service offered over HTTP: the MVC conventions make a controller of each class that implements it.
/// </summary>
internal interface IRemoteService {
}
