using System;

/// <summary>
/// Gives access to the service provider the object was built with.
/// </summary>
internal interface gh_eval_aar {
   IServiceProvider eval_c();
}
