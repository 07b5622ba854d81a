/*
 * Builds the MVC controller list from three sources in turn: the types passed in explicitly, the
 * types returned by the optional type finder, and the types exposed by the application parts. The
 * first two sources are handed to eval_a as TypeInfo sequences. Part types are added one at a
 * time, and only when either IsController check accepts them.
 */
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc;
using System.Reflection;
using static Priravio.Modularity.ModuleStaticman;

namespace Priravio.AspNetCore.Mvc.Conventions;

internal class EndpointsControllerFeatureProvider<TController>(ITypeFinder typeFinder = null, params Type[] types) : IApplicationFeatureProvider<ControllerFeature>
    where TController : ControllerBase
{
    public void PopulateFeature(IEnumerable<ApplicationPart> parts, ControllerFeature feature)
    {
        // A null or empty types array is skipped without touching the controller list.
        if (types?.Any() == true)
            feature.Controllers.eval_a(types.Select(e => e.GetTypeInfo()));

        if (typeFinder != null)
        {
            var foundTypes = typeFinder.FindTypes();
            // A null or empty result from FindTypes adds nothing.
            if (foundTypes?.Count > 0)
                feature.Controllers.eval_a(foundTypes.Select(e => e.GetTypeInfo()));
        }

        var assemblyTypes = parts.OfType<IApplicationPartTypeProvider>().GetEnumerator();
        try
        {
            while (assemblyTypes.MoveNext())
            {
                var current = assemblyTypes.Current;
                var partTypes = current.Types.GetEnumerator();
                try
                {
                    while (partTypes.MoveNext())
                    {
                        var type = partTypes.Current;
                        // The Contains check stops a part type already added by an earlier source
                        // from being listed twice.
                        if (!feature.Controllers.Contains(type) &&
                            (IsController<TController>(type) || IsController(type)))
                            feature.Controllers.Add(type);
                    }
                }
                finally
                {
                    // Both enumerators are disposed in finally blocks, so they are released even
                    // when a check throws.
                    if (partTypes != null)
                        partTypes.Dispose();
                }
            }
        }
        finally
        {
            if (assemblyTypes != null)
                assemblyTypes.Dispose();
        }
    }
}
