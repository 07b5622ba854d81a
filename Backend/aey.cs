/*
 * Receives a service provider, which goes to the base class, and three collaborators, kept in
 * fields; it adds no logic of its own.
 */
using System;

#nullable disable

class DirectorySetupService : gh_eval_blg
{
	private readonly gh_eval_avz _setupRepository;

	private readonly gh_eval_aww _indexingService;

	private readonly gh_eval_awt _contentResolveService;

	public DirectorySetupService(IServiceProvider serviceProvider, gh_eval_avz setupRepository, gh_eval_aww indexingService, gh_eval_awt contentResolveService)
		: base(serviceProvider)
	{
		// The readonly fields can be set only here, in the constructor, so these references stay
		// fixed for the instance's lifetime.
		_setupRepository = setupRepository;
		_indexingService = indexingService;
		_contentResolveService = contentResolveService;
	}
}
