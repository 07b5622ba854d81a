/*
 * Data holder pairing a name with eval_amu registrations and FluentNHibernate mapping providers.
 */
using System.Collections.Generic;
using FluentNHibernate;

internal class MappingDefinition
{
    public string Name { get; set; }

    public IEnumerable<eval_amu> Registrations { get; set; }

    public IEnumerable<IMappingProvider> MappingProviders { get; set; }
}
