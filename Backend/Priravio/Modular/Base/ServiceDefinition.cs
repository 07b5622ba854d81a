namespace Priravio.Modular.Base
{
	/// <summary>
	/// A service of a module and the class that implements it (made by <see cref="ServiceRegistration.For{TService}"/>,
	/// registered by <see cref="ServiceRegistration.Register"/>).
	/// </summary>
	internal class ServiceDefinition
	{
		public ServiceDefinition(Type serviceType)
		{
			ServiceType = serviceType;
		}

		public Type ServiceType { get; }

		public Type ImplementationType { get; private set; }

		public ServiceDefinition ImplementedBy<TImplementation>()
		{
			if (!ServiceType.IsAssignableFrom(typeof(TImplementation)))
			{
				throw new ArgumentException($"{typeof(TImplementation)} does not implement {ServiceType}.");
			}

			ImplementationType = typeof(TImplementation);
			return this;
		}

		public ServiceDefinition Build()
		{
			if (ImplementationType == null)
			{
				throw new InvalidOperationException($"No implementation of {ServiceType} given.");
			}

			return this;
		}
	}
}
