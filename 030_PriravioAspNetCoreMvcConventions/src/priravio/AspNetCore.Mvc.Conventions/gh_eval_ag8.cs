using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

internal class ServiceControllerFeatureProvider : IApplicationFeatureProvider<ControllerFeature>, IApplicationFeatureProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private gh_eval_bm7 _typeSource;

	public ServiceControllerFeatureProvider(gh_eval_bm7 typeSource = null)
	{
		_typeSource = typeSource;
	}

	public void PopulateFeature(IEnumerable<ApplicationPart> parts, ControllerFeature feature)
	{
		ICollection<Type> types = null;
		if (_typeSource != null)
		{
			types = _typeSource.FindTypes();
		}
		if (types != null && types.Count > 0)
		{
			gh_eval_abm.eval_a<TypeInfo>(feature.Controllers, types.Select((Func<Type, TypeInfo>)IntrospectionExtensions.GetTypeInfo));
		}
		foreach (IApplicationPartTypeProvider part in parts.OfType<IApplicationPartTypeProvider>())
		{
			foreach (TypeInfo type in part.Types)
			{
				if (ControllerTypeHelper.IsController(type) && !feature.Controllers.Contains(type))
				{
					feature.Controllers.Add(type);
				}
			}
		}
	}
}
