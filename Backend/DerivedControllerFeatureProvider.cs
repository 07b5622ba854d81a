/*
 * Makes MVC treat every non-abstract type assignable to TController as a controller, and falls
 * back to the default discovery rules for all other types.
 */
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;

internal class DerivedControllerFeatureProvider<TController> : ControllerFeatureProvider where TController : ControllerBase
{
    protected override bool IsController(TypeInfo typeInfo)
    {
        if (!typeInfo.IsAbstract && typeof(TController).IsAssignableFrom(typeInfo))
            return true;

        return base.IsController(typeInfo);
    }
}
