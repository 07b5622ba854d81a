/*
 * Serves HTTP actions under api/FileSystemSource/{action} for data-directory size and cleanup,
 * forced memory reclaim, change scans, and removing or re-running the setup of an indexed source.
 * Each action hands its work to an injected service. Removal and retry look the source up in the
 * registry, then hand it with the service context to the setup queue, so the response only reports
 * that it was queued. Demo mode blocks removal and retry outright, but blocks change scans only
 * when its options forbid them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Lucene.Net.Index;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.AspNetCore;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination;
using VeltaZa.Backend.FileSystem.Domain.Model.Destination.LocalDisk;
using VeltaZa.Backend.FileSystem.Internals;
using VeltaZa.Backend.FileSystem.Internals.Models.Destination;
using VeltaZa.Common;
using VeltaZa.Backend.FileSystem.ChangeScan;
using VeltaZa.Backend.FileSystem.Models;

namespace VeltaZa.Backend.FileSystem.Controllers
{
	[Route("api/FileSystemSource/[action]")]
	[ApiController]
	internal class FileSystemSourceController : FileSystemApiControllerBase, IFileSystemSourceAppService
	{
		private readonly ISession _session;
		private readonly VolumeService _scanService;
		private readonly IFileSystemSourceRegistry _sourceRegistry;
		private readonly ISourceSetupQueue _setupQueue;
		private readonly IFileSystemChangeScanManager _scanScheduler;
		private readonly DataDirectoryCleanAppService _dataDirectory;
		private readonly DemoModeService _featureGuard;


		/// <summary>
		/// Resolves every collaborator from the container and chains to the internal constructor,
		/// which also lets callers pass them in directly.
		/// </summary>
		public FileSystemSourceController(IServiceProvider serviceProvider, ISession session)
			: this(serviceProvider, session, serviceProvider.GetRequiredService<ISourceSetupQueue>(),
				   serviceProvider.GetRequiredService<VolumeService>(),
				   serviceProvider.GetRequiredService<IFileSystemSourceRegistry>(),
				   serviceProvider.GetRequiredService<IFileSystemChangeScanManager>(),
				   serviceProvider.GetRequiredService<DataDirectoryCleanAppService>(), serviceProvider.GetRequiredService<DemoModeService>())
		{ }
		internal FileSystemSourceController(
			IServiceProvider serviceProvider,
			ISession session,
			ISourceSetupQueue setupQueue,
			VolumeService scanService,
			IFileSystemSourceRegistry sourceRegistry,
			IFileSystemChangeScanManager scanScheduler,
			DataDirectoryCleanAppService dataDirectory,
			DemoModeService featureGuard) : base(serviceProvider)
		{
			this._session = session;

			this._setupQueue = setupQueue;
			this._scanService = scanService;
			this._sourceRegistry = sourceRegistry;
			_scanScheduler = scanScheduler;
			_dataDirectory = dataDirectory;
			_featureGuard = featureGuard;
		}


		/// <summary>
		/// Accepts both POST and GET and returns the statistics from the clean service unchanged.
		/// </summary>
		[HttpPost, HttpGet]
		public async Task<StatsResult> GetDataDirectorySize()
		{
			return await _dataDirectory.GetDataDirectorySize();
		}


		[HttpPost]
		public async Task<OptimizeCleanResult> CleanDataDirectory([FromBody] OptimizeCleanInput model)
		{
			return await _dataDirectory.CleanDataDirectory(model);
		}


		[HttpPost]
		public string FreeMemory()
		{
			// Calls a static helper that forces garbage collection, then returns the fixed text
			// "OK" whatever the outcome.
			DataDirectoryCleanAppService.ForceGC();
			return "OK";
		}


		public async Task<ChangeScanResultDto> ChangeScan(ChangeScanDto model)
		{
			// In demo mode a scan is refused only when options exist and AllowChangeScan is false;
			// null options let the scan run.
			if (_featureGuard.IsDemoMode())
			{
				var architecture = _featureGuard.GetOptions();

				if (architecture != null && !architecture.AllowChangeScan)
				{
					// Reached only after IsDemoMode has returned true in this request.
					_featureGuard.ThrowIfDemoMode();
				}
			}

			return await ChangeScanCore(model);
		}


		private async Task<ChangeScanResultDto> ChangeScanCore(ChangeScanDto model)
		{
			// The refresh is awaited, so the registry check and the scan both run after it
			// finishes.
			await _scanService.RefreshAsync();
			this.Logger.LogInformation("ChangeScan {ModelDirectory}", model.Directory);

			// An unregistered directory ends the request with an exception marked as a warning,
			// not with a fail result.
			if (_sourceRegistry.FindSourceByDirectory(model.Directory, false) == null)
			{
				throw ExceptionExtensions.MarkWarning<InvalidOperationException>(new InvalidOperationException(this.Localize("此文件夹未加入索引")));
			}

			// Only the task id from the started scan's descriptor goes back to the caller, who has
			// no other handle on the scan.
			var source = (await _scanScheduler.StartChangeScanAsync(model.Directory)).GetTaskDescriptor();

			return new ChangeScanResultDto
			{
				TaskId = source.TaskId
			};
		}


		[HttpPost]
		public async Task<ApiActionResult<object>> RemoveSource([Required][FromBody] RemoveSourceDto model)
		{
			// The demo check runs before the null-id check, so in demo mode even an empty request
			// is rejected by the guard.
			_featureGuard.ThrowIfDemoMode();

			var sourceId = model?.Id;

			// A missing id or an unknown source returns a fail result instead of throwing.
			if (sourceId == null)
			{
				return this.FailResult(this.Localize("找不到 DataSource " + sourceId)).Build();
			}

			var source = _sourceRegistry.FindSourceById(sourceId);

			if (source == null)
			{
				return this.FailResult(this.Localize("找不到源 " + sourceId)).Build();
			}

			// The source is queued for removal, so success means it was accepted, not that it is
			// gone.
			await _setupQueue.RemoveSourceAsync(source, this.GetServiceContext());

			return this.SuccessResult(this.Localize("已添加到删除队列")).Build();
		}


		[HttpPost]
		public async Task<ApiActionResult<object>> RetrySetup([FromBody][Required] RetrySetupDto model)
		{
			_featureGuard.ThrowIfDemoMode();

			var sourceId = model?.Id;

			if (sourceId == null)
			{
				return this.FailResult(this.Localize("找不到 DataSource " + sourceId)).Build();
			}

			var source = _sourceRegistry.FindSourceById(sourceId);

			if (source == null)
			{
				return this.FailResult(this.Localize("找不到源 " + sourceId)).Build();
			}

			// As with removal, success means the source was queued for another setup attempt.
			await _setupQueue.RetrySetupAsync(source, GetServiceContext());

			return this.SuccessResult(this.Localize("已添加到重试队列")).Build();
		}
	}
}
