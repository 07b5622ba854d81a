namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// 状态服务: holds a state that its <see cref="IAppService{TState}"/> reads (<see cref="StateService{TState}"/>).
    /// </summary>
    internal interface IStateService<TState>
    {
    }
}
