/*
 * Fills the MVC controller list from two sources. First, types returned by an optional ITypeFinder
 * are handed over without the controller check. Then types from application parts that pass
 * ControllerTypeHelper's standard rules are added.
 */
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Controllers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Priravio.AspNetCore.Mvc.Conventions;

internal class ServiceControllerFeatureProvider : IApplicationFeatureProvider<ControllerFeature>, IApplicationFeatureProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ITypeFinder _typeSource;

	public ServiceControllerFeatureProvider(ITypeFinder typeSource = null)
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
		// A null finder, a null result or an empty result all skip the finder step.
		if (types != null && types.Count > 0)
		{
			// These types do not pass through ControllerTypeHelper.IsController.
			SequenceExtensions.eval_a<TypeInfo>(feature.Controllers, types.Select(IntrospectionExtensions.GetTypeInfo));
		}
		foreach (IApplicationPartTypeProvider part in parts.OfType<IApplicationPartTypeProvider>())
		{
			foreach (TypeInfo type in part.Types)
			{
				// The Contains check stops a type already added, from the finder or an earlier
				// part, from being added twice.
				if (ControllerTypeHelper.IsController(type) && !feature.Controllers.Contains(type))
				{
					feature.Controllers.Add(type);
				}
			}
		}
	}
}
