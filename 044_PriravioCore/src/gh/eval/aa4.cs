using System;

/// <summary>
/// Tells the service types a component is registered as.
/// </summary>
internal interface gh_eval_aa4
{
	Type[] eval_gb(Type implementationType);
}
