namespace Priravio.AspNetCore.Mvc.Conventions
{
    internal class ConventionAppServiceActionParameterDiagnosticDto
    {
        public string MethodParameterName { get; set; }
        public string? DescriptorName { get; set; }
        public string ParameterType { get; set; }
        public bool HasActionDescriptorParameter { get; set; }
        public string? BindingSourceId { get; set; }
        public string? BindingSourceDisplayName { get; set; }
        public bool? BindingSourceIsGreedy { get; set; }
        public bool? BindingSourceIsFromRequest { get; set; }
        public string? BinderModelName { get; set; }
        public bool IsOptional { get; set; }
        public string? DefaultValue { get; set; }
    }
}
