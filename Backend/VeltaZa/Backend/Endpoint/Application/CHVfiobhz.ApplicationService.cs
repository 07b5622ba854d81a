/*
 * Exposes an operation endpoint that forwards status, context, login, action, query and save calls
 * to an injected OperationService. Each method passes its arguments through unchanged and returns
 * the service's task without awaiting it, so callers await the service's own work.
 */
using System;
using Priravio.Ddd.AppService.Services;
using VeltaZa.Backend.Endpoint.Application.Model;
using System.Linq.Expressions;
using Priravio.Data.Query;
using Priravio.Data;
using System.Threading.Tasks;
namespace VeltaZa.Backend.Endpoint.Application
{
    internal class Operation : OperationBase
    {
        private OperationService _service;
        [NonSerialized]
        private string _state;
        /// <summary>
        /// The service provider goes to OperationBase, while the service is kept for every
        /// forwarded call.
        /// </summary>
        public Operation(OperationService service, IServiceProvider serviceProvider) : base(serviceProvider)
        {
            _service = service;
        }
        public Task<OperateStatus> GetStatus()
        {
            return _service.GetStatus();
        }
        public Task<OperateContext> GetContext()
        {
            return _service.GetContext();
        }
        public Task Login(string username,string password)
        {
            return _service.Login(username, password);
        }
        public Task<string> Do(OperateResultInput input)
        {
            return _service.Do(input);
        }
        public Task<OperateResultOutput> Get(OperateInput input)
        {
            return _service.Get(input);
        }
        /// <summary>
        /// Save takes the same OperateContext type that GetContext returns.
        /// </summary>
        public Task<SaveResultOutput> Save(OperateContext input)
        {
            return _service.Save(input);
        }
    }
}
