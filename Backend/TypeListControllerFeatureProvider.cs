/*
 * Passes a fixed list of controller types, as TypeInfo objects, to MVC's controller feature when
 * it is populated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;

internal class TypeListControllerFeatureProvider(params Type[] controllers) : IApplicationFeatureProvider<ControllerFeature>
{
    /// <summary>
    /// The parts argument is not read; only the constructor's type list is used.
    /// </summary>
    public void PopulateFeature(IEnumerable<ApplicationPart> parts, ControllerFeature feature)
    {
        feature.Controllers.eval_a(controllers.Select(type => type.GetTypeInfo()));
    }
}
