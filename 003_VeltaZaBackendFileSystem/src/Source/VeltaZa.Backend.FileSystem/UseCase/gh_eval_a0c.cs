using System;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.UseCase
{
	internal class FileSearchUseCase : ApplicationServiceBase
	{
		public FileSearchUseCase(IServiceProvider serviceProvider, gh_eval_a2c searchService, gh_eval_aq8 queryService) : base(serviceProvider)
		{
			this.searchService = searchService;
			this.queryService = queryService;
		}

		public async Task<string> Execute(FileSearchRequest request)
		{
			_ = request?.Count;
			string query = request?.Query ?? "veltaza cmd.exe";
			using (new gh_eval_azt())
			{
				searchService.eval_e(new VolumeInfo
				{
					Name = "O:\\"
				});
				SearchTimeRange timeRange = (request?.TimeRange).GetValueOrDefault(SearchTimeRange.Day);
				await queryService.eval_d(queryService.eval_a(query, new gh_eval_aca(0, 50, 1000), default(KeywordMatchOptions), timeRange, new gh_eval_axv(new gh_eval_axt[]
				{
					new gh_eval_axt
					{
						Directory = "C:\\Users",
						FilterType = FilterFlags.Exclude
					}
				}), default(gh_eval_aq3)));
				return "";
			}
		}

		private readonly gh_eval_a2c searchService;

		private readonly gh_eval_aq8 queryService;
	}
}
