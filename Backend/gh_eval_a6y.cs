using Priravio.Modularity;

/// <summary>
/// The module BackendServicesModule and BackendStartupModule depend on. Nothing of the first commit registers or configures
/// anything in it; the modules it stands for are the root module's own dependencies.
/// </summary>
internal class gh_eval_a6y : PriravioModule
{
}
