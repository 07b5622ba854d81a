using Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// Lists the actions that the service convention made of the app services.
/// </summary>
internal interface IConventionActionDiagnosticProvider
{
    ConventionAppServiceActionDescriptorDiagnosticDto[] GetActionDiagnostics();
}
