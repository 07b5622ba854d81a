// Build-wide aliases of part 008 (Priravio.Data.NHibernate): obfuscated names used by callers for the readable classes of this part.
global using MappingRegistration = Priravio.Modular.Base.IDataAccessConfigurationContributor;
global using DefaultJsonSerializationStrategy = Priravio.Data.NHibernate.JsonNetJsonIgnorePropertiesResolver;
global using SessionWrapper = NHibernate.ISession;
global using DisposableScope = Priravio.ActionDisposable;
