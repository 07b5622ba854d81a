/*
 * A list of callbacks that each take one gh_eval_aa5 argument.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Adds no members, so it behaves exactly like its base list.
/// </summary>
internal class gh_eval_aa6
	: List<Action<gh_eval_aa5>>
{
}
