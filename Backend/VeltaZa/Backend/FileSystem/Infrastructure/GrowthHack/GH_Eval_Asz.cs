/*
 * Turns a request into a descriptor with gh_eval_awe.eval_a, asks every provider for a resource
 * profile from that one descriptor, and keeps only the profiles that carry an AI model memory
 * size.
 */
using System.Linq;
using VeltaZa.Indexing.Contracts;

namespace VeltaZa.Backend.FileSystem.Infrastructure.GrowthHack
{
    internal class ResourceProfileAggregator
    {
        private readonly gh_eval_ar9<gh_eval_awk>[] _providers;

        public ResourceProfileAggregator(gh_eval_ar9<gh_eval_awk>[] providers)
        {
            _providers = providers;
        }

        public IndexingResourceProfile[] GetProfiles(gh_eval_axl request)
        {
            var descriptor = gh_eval_awe.eval_a(request);

            return _providers
                .Select(provider => provider.eval_ey(descriptor))
                .Where(profile => profile.AiModelMemorySize.HasValue)
                .ToArray();
        }
    }
}
