// Build-wide aliases of part 008 (Priravio.Data.NHibernate): obfuscated names used by callers for the readable classes of this part.
global using gh_eval_bkg = Priravio.Data.ISession;
global using gh_eval_bkk = Priravio.Data.NHibernate.ISessionFactoryShared<NHibernate.IStatelessSession>;
global using MappingRegistration = Priravio.Modular.Base.IDataAccessConfigurationContributor;
global using gh_eval_bkd = Priravio.Data.NHibernate.Exceptions;
global using DefaultJsonSerializationStrategy = Priravio.Data.NHibernate.JsonNetJsonIgnorePropertiesResolver;
global using SessionWrapper = NHibernate.ISession;
global using DisposableScope = Priravio.ActionDisposable;
