/*
 * Holds a connection string and mapping registrations and providers as settable properties, with
 * no logic of its own.
 */
using System;
using System.Collections.Generic;
using FluentNHibernate;

internal class SessionFactory {
  [NonSerialized]
  private string description;

  public string ConnectionString { get; set; }

  public IEnumerable<MappingRegistration> Registrations { get; set; }

  public IEnumerable<IMappingProvider> MappingProviders { get; set; }
}
