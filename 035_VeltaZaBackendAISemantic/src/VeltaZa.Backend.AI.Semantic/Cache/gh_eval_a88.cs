using NHibernate;

internal class SemanticMappingContributor : gh_eval_bbr, gh_eval_bk7 {
	public void eval_b0(NHibernate.Cfg.Configuration configuration, FluentNHibernate.Cfg.MappingConfiguration mappings) {
		SemanticMappingContributor.AddMappings(mappings);
	}

	public static void AddMappings(FluentNHibernate.Cfg.MappingConfiguration mappings) {
		mappings.FluentMappings.Add<gh_eval_a8y>();
	}
}
