using System;
using System.Threading.Tasks;

namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// 状态服务: a state and the service that reads it (<c>IStateLoader</c>); <see cref="State"/> is the state as the service reads it now (the state
    /// given, when there is no service to read it), <see cref="Reload"/> reads it again for the state service's own lookups,
    /// and <see cref="OnReloadAsync"/> hears of each state read.
    /// </summary>
    internal class StateService<TState> : IStateService<TState>
    {
        private readonly IStateLoader<TState> _loader;

        protected TState state;

        protected LoadMethod _loadMethod = LoadMethod.LazyReload;

        public StateService(TState state, IStateLoader<TState> loader)
        {
            this.state = state;
            _loader = loader;
        }

        public event Func<object, TState, Task> OnReloadAsync;

        public TState State
        {
            get
            {
                Reload();
                return state;
            }
        }

        /// <summary>Reads the state through the service again (when there is one).</summary>
        public void Reload()
        {
            if (_loader == null)
            {
                return;
            }

            state = _loader.LoadStateAsync().GetAwaiter().GetResult();
            OnReloadAsync?.Invoke(this, state).GetAwaiter().GetResult();
        }
    }
}
