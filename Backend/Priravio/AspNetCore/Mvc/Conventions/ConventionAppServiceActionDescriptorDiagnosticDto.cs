namespace Priravio.AspNetCore.Mvc.Conventions
{
    internal class ConventionAppServiceActionDescriptorDiagnosticDto
    {
        public string ControllerName { get; set; }
        public string ControllerType { get; set; }
        public string ActionName { get; set; }
        public string MethodName { get; set; }
        public string MethodDisplayName { get; set; }
        public string? RouteTemplate { get; set; }
        public string[] HttpMethods { get; set; }
        public int MethodParameterCount { get; set; }
        public int DescriptorParameterCount { get; set; }
        public ConventionAppServiceActionParameterDiagnosticDto[] Parameters { get; set; }
    }
}
