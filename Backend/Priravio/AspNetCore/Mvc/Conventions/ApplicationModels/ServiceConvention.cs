using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.Extensions.Options;
using Priravio.AspNetCore.Mvc.Conventions.Handling;

namespace Priravio.AspNetCore.Mvc.Conventions.ApplicationModels;

/// <summary>
/// Makes HTTP endpoints of the app services: each controller made of an app service gets the name it is described by,
/// the executor of the convention as its filter (results answered as <c>ApiActionResult&lt;T&gt;</c>), and each of
/// its actions a route <c>api/app/&lt;service&gt;/&lt;action&gt;</c>, a verb and parameter sources
/// (<see cref="RemoteServiceActionVisitor"/>). Methods the app-service base contributes are no actions.
/// </summary>
internal class ServiceConvention : IApplicationModelConvention
{
    private readonly IOptions<ServiceConventionOptions> options;
    private readonly RemoteServiceActionVisitor visitor;
    private readonly ServiceConventionFacade facade;

    public ServiceConvention(IOptions<ServiceConventionOptions> options, RemoteServiceActionVisitor visitor, ServiceConventionFacade facade)
    {
        this.options = options;
        this.visitor = visitor;
        this.facade = facade;
    }

    public void Apply(ApplicationModel application)
    {
        foreach (var controller in application.Controllers)
        {
            if (!ControllerTypeHelper.IsServiceType(controller.ControllerType))
            {
                continue;
            }

            var serviceType = controller.ControllerType.AsType();
            var setting = options.Value;
            var description = facade.FindDescription(serviceType);
            if (description != null)
            {
                controller.ControllerName = description.ServiceName;
            }

            var info = new ServiceControllerInfo(serviceType, controller, setting, setting.RootPath);
            controller.Filters.Add(new ServiceFilterAttribute(typeof(ServiceConventionExecutor)));

            foreach (var action in controller.Actions.ToArray())
            {
                var listed = description == null ? null : ServiceConventionFacade.FindAction(description, serviceType, action.ActionMethod);
                var descriptor = visitor.Visit(info, action, listed);
                if (!descriptor.IsEnabled)
                {
                    controller.Actions.Remove(action);
                }
            }
        }
    }
}
