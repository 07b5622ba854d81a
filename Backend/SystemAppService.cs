/*
 * Controller exposing system endpoints. One throws an exception carrying a caller's message, one
 * lists the volumes reported ready, and a helper awaits the startup initialization result. The
 * public constructor resolves each dependency from the service provider and forwards it to the
 * internal constructor, which only stores it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Common;
using VeltaZa.Core;
using DrasaTec.Backend.Application.Host;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;

#nullable disable
internal class SystemAppService : ResultControllerBase
{
  internal readonly IFileSystemSourceRegistry indexSettingProvider;
  internal readonly SearchIndexService indexService;
  internal readonly IStore<gh_eval_a4g> eventBus;
  internal readonly gh_eval_cz cacheProvider;
  internal readonly IStartupInitializeManager systemInfoProvider;
  internal readonly VolumeService volumeProvider;
  internal SystemStateProvider stateProvider;

  /// <summary>
  /// GetRequiredService throws InvalidOperationException for an unregistered service, so a missing
  /// dependency fails construction here instead of leaving a null field.
  /// </summary>
  public SystemAppService(IServiceProvider serviceProvider)
    : this(serviceProvider, serviceProvider.GetRequiredService<IStartupInitializeManager>(), serviceProvider.GetRequiredService<VolumeService>(), serviceProvider.GetRequiredService<SearchIndexService>(), serviceProvider.GetRequiredService<IFileSystemSourceRegistry>(), serviceProvider.GetRequiredService<IStore<gh_eval_a4g>>(), serviceProvider.GetRequiredService<gh_eval_cz>(), serviceProvider.GetRequiredService<SystemStateProvider>())
  {
  }

  /// <summary>
  /// Accepts each dependency explicitly and only assigns it. No argument is checked for null.
  /// </summary>
  internal SystemAppService(
    IServiceProvider serviceProvider,
    IStartupInitializeManager systemInfoProvider,
    VolumeService volumeProvider,
    SearchIndexService indexService,
    IFileSystemSourceRegistry indexSettingProvider,
    IStore<gh_eval_a4g> eventBus,
    gh_eval_cz cacheProvider,
    SystemStateProvider stateProvider)
    : base(serviceProvider)
  {
    this.systemInfoProvider = systemInfoProvider;
    this.volumeProvider = volumeProvider;
    this.indexService = indexService;
    this.indexSettingProvider = indexSettingProvider;
    this.eventBus = eventBus;
    this.cacheProvider = cacheProvider;
    this.stateProvider = stateProvider;
  }

  [HttpGet]
  [HttpPost]
  public IActionResult Ex(string message)
  {
    // A null or empty message falls back to the fixed text "An Exception". Any other message is
    // used as given, and the method never returns normally.
    throw new Exception(string.IsNullOrEmpty(message) ? "An Exception" : message);
  }

  [HttpGet]
  [HttpPost]
  public IEnumerable<VolumeInfo> GetVolumes()
  {
    // Keeps only volumes whose IsReady is true. Where is lazy, so readiness is checked when the
    // result is enumerated, not when it is returned.
    return System.Linq.Enumerable.Where(this.volumeProvider.GetState().Volumes, v => v.IsReady()); // as ListMountedVolumes (gh_eval_a1k, which does not compile)
  }

  /// <summary>
  /// Being static, one value is shared by all instances. Volatile makes each read see the latest
  /// write from any thread.
  /// </summary>
  protected static volatile bool sharedFlag;

  /// <summary>
  /// Passes the TaskErrorAuditLog from WaitForStartupAsync through unchanged, completing only once
  /// startup has finished.
  /// </summary>
  protected async Task<TaskErrorAuditLog> GetSystemInfoAsync() => await this.systemInfoProvider.WaitForStartupAsync();
}
