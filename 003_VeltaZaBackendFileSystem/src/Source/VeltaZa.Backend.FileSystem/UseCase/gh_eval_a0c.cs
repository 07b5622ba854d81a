using System;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Search.Argument;

namespace VeltaZa.Backend.FileSystem.UseCase
{
	internal class FileSearchUseCase : gh_eval_blg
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
				searchService.eval_e(new gh_eval_oi
				{
					Name = "O:\\"
				});
				gh_eval_jr timeRange = (request?.TimeRange).GetValueOrDefault(gh_eval_jr.Day);
				await queryService.eval_d(queryService.eval_a(query, new gh_eval_aca(0, 50, 1000), default(gh_eval_jv), timeRange, new gh_eval_axv(new gh_eval_axt[]
				{
					new gh_eval_axt
					{
						Directory = "C:\\Users",
						FilterType = gh_eval_ax9.Exclude
					}
				}), default(gh_eval_aq3)));
				return "";
			}
		}

		private readonly gh_eval_a2c searchService;

		private readonly gh_eval_aq8 queryService;
	}
}
