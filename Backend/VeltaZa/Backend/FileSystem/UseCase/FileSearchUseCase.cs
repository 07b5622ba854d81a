/*
 * Runs one file search through the volume query service and returns an empty string. Execute opens
 * a VolumeSearchScope, looks up the accessor for volume O:\, and builds a query from the request
 * text and time range. The query has fixed pagination and a filter that excludes C:\Users, and
 * Execute awaits the search before returning. If the request is null or a field is missing,
 * defaults fill in.
 */
using System;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;
using DordeTo;

namespace VeltaZa.Backend.FileSystem.UseCase
{
	internal class FileSearchUseCase : ApplicationServiceBase
	{
		public FileSearchUseCase(IServiceProvider serviceProvider, VolumeProvider searchService, VolumeQueryService queryService) : base(serviceProvider)
		{
			this.searchService = searchService;
			this.queryService = queryService;
		}

		public async Task<string> Execute(FileSearchRequest request)
		{
			_ = request?.Count;
			// A null request or a null Query falls back to the fixed default text.
			string query = request?.Query ?? "veltaza cmd.exe";
			// The scope is disposed after the awaited search ends, including when the search
			// throws.
			using (new VolumeSearchScope())
			{
				searchService.FindAccessor(new VolumeInfo
				{
					Name = "O:\\"
				});
				// A null request or TimeRange searches the last SearchTimeRange.Day.
				SearchTimeRange timeRange = (request?.TimeRange).GetValueOrDefault(SearchTimeRange.Day);
				await queryService.SearchAsync(queryService.BuildQuery(query, new Priravio.Collections.Pagination.Pagination(0, 50, 1000), default(KeywordMatchOptions), timeRange, new SearchDirectoryFilters(new SearchDirectoryFilter[]
				{
					new SearchDirectoryFilter
					{
						Directory = "C:\\Users",
						FilterType = FilterFlags.Exclude
					}
				}), default(FileQueryOptions)));
				return "";
			}
		}

		private readonly VolumeProvider searchService;

		private readonly VolumeQueryService queryService;
	}
}
