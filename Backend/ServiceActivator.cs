/*
 * Creates objects through ActivatorUtilities, which fills constructor parameters from the given
 * arguments and the service provider. CanResolveParameters checks a parameter list against the
 * service collection, accepting each type assignable to a given type or registered as a service or
 * implementation type.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

internal class ServiceActivator
{
	private IServiceCollection services;

	private IServiceProvider provider;

	public ServiceActivator(IServiceCollection services, IServiceProvider provider)
	{
		this.services = services;
		this.provider = provider;
	}

	public T Create<T>(params object[] arguments)
	{
		return (T)ActivatorUtilities.CreateInstance(this.provider, typeof(T), arguments);
	}

	public T Create<T, TArgument>(TArgument argument)
	{
		return (T)ActivatorUtilities.CreateInstance(this.provider, typeof(T), new object[]
        {
            argument
        });
	}

	private bool CanResolveParameters(ParameterInfo[] parameters, Type assignableType)
	{
		ServiceActivator.ParameterMatcher matcher = new ServiceActivator.ParameterMatcher();
		int i = 0;
		while (i < parameters.Length)
		{
			matcher.ParameterType = parameters[i].ParameterType;
			// Any one unmatched parameter fails the check at once; an empty array returns true.
			if (!matcher.ParameterType.IsAssignableTo(assignableType) && this.services.FirstOrDefault(new Func<ServiceDescriptor, bool>(matcher.Matches)) == null)
			{
				return false;
			}
			i++;
		}
		return true;
	}

	private sealed class ParameterMatcher
	{
		/// <summary>
		/// Checks the service type first, then the implementation type.
		/// </summary>
		internal bool Matches(ServiceDescriptor descriptor)
		{
			if (descriptor.ServiceType == this.ParameterType)
			{
				return true;
			}
			return descriptor.ImplementationType == this.ParameterType;
		}

		public Type ParameterType;
	}
}
