namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// 状态服务: holds a state that its reader (<c>IStateLoader</c>) reads (<see cref="StateService{TState}"/>).
    /// </summary>
    internal interface IStateService<TState>
    {
    }
}
