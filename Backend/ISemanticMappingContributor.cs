/// <summary>
/// Adds the semantic store's NHibernate mappings (the text span embeddings, tz_AI_TextSpanEmbedding) to a configuration.
/// </summary>
internal interface ISemanticMappingContributor
{
	void Configure(NHibernate.Cfg.Configuration configuration, FluentNHibernate.Cfg.MappingConfiguration mappings);
}
