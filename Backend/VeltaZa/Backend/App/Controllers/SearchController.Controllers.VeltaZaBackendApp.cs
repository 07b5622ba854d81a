/*
 * Serves search and title-generation endpoints; search checks settings for maintenance, validates
 * the request filter, builds a query and specification, runs them in a new service scope and wraps
 * the items in a paginated result.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.App.Controllers
{
    [ApiController]
    [Route("api/[controller]/[action]")]
    public partial class SearchController : VeltaZaController
    {
        public async Task<PaginatedResult<SearchResultDto>> SearchAsync(SearchRequest request)
        {
            var settings = ((ISettingsAccessor<SearchSettings>)settingsAccessor).GetCurrent();

            // A null settings object skips this check, because the lifted comparison is then
            // false; any level above zero returns null.
            if (settings?.GetMaintenanceLevel() > 0)
                return null;

            ((IValidatableFilter)request.GetFilter()).Validate();

            var query = searchQueryFactory.Create(request);
            var specification = new SearchSpecification(query);

            using var scope = provider.CreateScope();

            var result = await searchAppService.SearchAsync(SearchSession.From(scope), specification);

            // Null or empty results yield a page that carries only the page request.
            if (result is null || !result.Items.Any())
                return new(query.GetPageRequest());

            return new(query.GetPageRequest(),
                result.Pagination?.Total ?? 0,
                result.Items);
        }

        public async Task<TitleGenerationResult> GenerateTitleAsync(TitleGenerationRequest request)
        {
            return await GenerateTitleCoreAsync(request);
        }
    }
}
