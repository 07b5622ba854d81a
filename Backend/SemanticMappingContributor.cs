/*
 * Adds the TextSpanEmbeddingMap fluent mapping to the data-access setup; Configure ignores the
 * NHibernate configuration and only passes the mappings to AddMappings.
 */
using NHibernate;
using Priravio.Modular.Base;
using VeltaZa.Backend.AI.Semantic;

internal class SemanticMappingContributor : ISemanticMappingContributor, IDataAccessConfigurationContributor {
	public void Configure(NHibernate.Cfg.Configuration configuration, FluentNHibernate.Cfg.MappingConfiguration mappings) {
		SemanticMappingContributor.AddMappings(mappings);
	}

	public static void AddMappings(FluentNHibernate.Cfg.MappingConfiguration mappings) {
		mappings.FluentMappings.Add<TextSpanEmbeddingMap>();
	}
}
