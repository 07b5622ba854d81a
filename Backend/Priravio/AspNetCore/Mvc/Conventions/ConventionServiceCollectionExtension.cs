/*
 * Reports the MVC controller actions whose controller types are in the set returned by
 * ConventionDescriptorDiagnosticBuilder.BuildControllerTypes as diagnostic DTOs. The service reads
 * the current action descriptors from IActionDescriptorCollectionProvider and keeps only
 * ControllerActionDescriptor entries for those controllers. It sorts them and turns each one into
 * a DTO that lists its HTTP methods and its parameters. Each reflected method parameter is paired
 * with the descriptor parameter that MVC built for it, so binding details sit next to the
 * reflection data.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Priravio.Extension.Service;
using Priravio.ServiceConvention;

namespace Priravio.AspNetCore.Mvc.Conventions
{
    internal class ConventionDescriptorDiagnosticService : IConventionActionDiagnosticProvider
    {
        private readonly IActionDescriptorCollectionProvider _actionDescriptorCollectionProvider;
        private readonly ConventionDescriptorDiagnosticBuilder _conventionDescriptorDiagnosticBuilder;

        public ConventionDescriptorDiagnosticService(
            IActionDescriptorCollectionProvider actionDescriptorCollectionProvider,
            ConventionDescriptorDiagnosticBuilder conventionDescriptorDiagnosticBuilder)
        {
            _actionDescriptorCollectionProvider = actionDescriptorCollectionProvider;
            _conventionDescriptorDiagnosticBuilder = conventionDescriptorDiagnosticBuilder;
        }

        /// <summary>
        /// The interface member delegates to the public method, so both return the same freshly
        /// built array on every call.
        /// </summary>
        ConventionAppServiceActionDescriptorDiagnosticDto[] IConventionActionDiagnosticProvider.GetActionDiagnostics() => BuildActionDescriptors();

        public ConventionAppServiceActionDescriptorDiagnosticDto[] BuildActionDescriptors()
        {
            // Building the controller set once per call lets the filter below check each
            // descriptor with a hash lookup instead of scanning the builder's sequence.
            var conventionControllerTypes = _conventionDescriptorDiagnosticBuilder.BuildControllerTypes().ToHashSet();
            return _actionDescriptorCollectionProvider.ActionDescriptors.Items
                .OfType<ControllerActionDescriptor>()
                .Where(descriptor => conventionControllerTypes.Contains(descriptor.ControllerTypeInfo.AsType()))
                .OrderBy(descriptor => descriptor.ControllerName, StringComparer.OrdinalIgnoreCase)
                .ThenBy(descriptor => descriptor.ActionName, StringComparer.OrdinalIgnoreCase)
                .ThenBy(descriptor => descriptor.MethodInfo.ToString(), StringComparer.OrdinalIgnoreCase)
                .Select(Serialize)
                .ToArray();
        }

        private ConventionAppServiceActionDescriptorDiagnosticDto Serialize(ControllerActionDescriptor controllerActionDescriptor)
        {
            ParameterInfo[] methodParameters = controllerActionDescriptor.MethodInfo.GetParameters();
            return new ConventionAppServiceActionDescriptorDiagnosticDto
            {
                ControllerName = controllerActionDescriptor.ControllerName,
                ControllerType = controllerActionDescriptor.ControllerTypeInfo.AsType().FullName ?? controllerActionDescriptor.ControllerTypeInfo.AsType().Name,
                ActionName = controllerActionDescriptor.ActionName,
                MethodName = controllerActionDescriptor.MethodInfo.Name,
                MethodDisplayName = controllerActionDescriptor.MethodInfo.ToString(),
                RouteTemplate = controllerActionDescriptor.AttributeRouteInfo?.Template,
                HttpMethods = GetHttpMethods(controllerActionDescriptor),
                MethodParameterCount = methodParameters.Length,
                DescriptorParameterCount = controllerActionDescriptor.Parameters.Count,
                Parameters = methodParameters.Select(methodParameter => Serialize(methodParameter,
                    FindActionParameterDescriptor(controllerActionDescriptor, methodParameter))).ToArray()
            };
        }

        private static ConventionAppServiceActionParameterDiagnosticDto Serialize(ParameterInfo methodParameter, ControllerParameterDescriptor? actionParameterDescriptor)
        {
            // When no descriptor matched, every binding field below stays null rather than
            // failing.
            var bindingInfo = actionParameterDescriptor?.BindingInfo;
            var bindingSource = bindingInfo?.BindingSource;
            return new ConventionAppServiceActionParameterDiagnosticDto
            {
                MethodParameterName = methodParameter.Name,
                DescriptorName = actionParameterDescriptor?.Name,
                ParameterType = methodParameter.ParameterType.FullName ?? methodParameter.ParameterType.Name,
                HasActionDescriptorParameter = actionParameterDescriptor != null,
                BindingSourceId = bindingSource?.Id,
                BindingSourceDisplayName = bindingSource?.DisplayName,
                BindingSourceIsGreedy = bindingSource?.IsGreedy,
                BindingSourceIsFromRequest = bindingSource?.IsFromRequest,
                BinderModelName = bindingInfo?.BinderModelName,
                IsOptional = methodParameter.IsOptional,
                DefaultValue = GetDefaultValueForJson(methodParameter)
            };
        }

        private static ControllerParameterDescriptor? FindActionParameterDescriptor(ControllerActionDescriptor controllerActionDescriptor, ParameterInfo methodParameter)
        {
            // Matching uses reference equality on ParameterInfo, so a descriptor that wraps a
            // different ParameterInfo instance for the same parameter will not match.
            return controllerActionDescriptor.Parameters
                .OfType<ControllerParameterDescriptor>()
                .FirstOrDefault(parameter => ReferenceEquals(parameter.ParameterInfo, methodParameter));
        }

        private static string[] GetHttpMethods(ControllerActionDescriptor controllerActionDescriptor)
        {
            var actionConstraints = controllerActionDescriptor.ActionConstraints;
            // Actions with no constraints report an empty list, not null.
            if (actionConstraints == null)
            {
                return Array.Empty<string>();
            }

            // Only HttpMethodActionConstraint contributes, and duplicates are removed without
            // regard to case. For example, constraints listing "GET" and then "get", "POST" give
            // ["GET", "POST"], because Distinct keeps the first spelling it sees.
            return actionConstraints.OfType<Microsoft.AspNetCore.Mvc.ActionConstraints.HttpMethodActionConstraint>()
                .SelectMany(constraint => constraint.HttpMethods)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(method => method, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        private static string? GetDefaultValueForJson(ParameterInfo parameter)
        {
            var defaultValue = parameter.DefaultValue;
            bool hasDefaultValue = parameter.HasDefaultValue;
            bool hasValue = defaultValue != null;
            // The DBNull.Value case is tested before the general non-null case because
            // DBNull.Value is itself non-null and would otherwise be passed to Convert.ToString. A
            // declared default of null, or no default at all, gives null.
            return hasDefaultValue switch { true when defaultValue == DBNull.Value => "Value", true when hasValue => Convert.ToString(defaultValue), false => null, _ => null};
        }
    }
}
