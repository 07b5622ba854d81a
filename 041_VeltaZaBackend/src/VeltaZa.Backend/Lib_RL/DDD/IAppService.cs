using System.Threading.Tasks;

namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// 状态的读取服务: reads a state from where it is kept (the database, another store) for a <see cref="StateService{TState}"/>.
    /// </summary>
    internal interface IAppService<TState>
    {
        Task<TState> QueryAsync();
    }
}
