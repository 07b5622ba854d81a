/*
 * Serves folder operations for a file-system backend: moving a directory, listing a folder's child
 * nodes with optional paging, and connecting to a network share by name. A listing request first
 * waits for startup initialization, then loads the children. It either returns all children or
 * hands them to the startup manager for one page.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Threading.Channels;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.UseCase;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.FileSystem.Service;

partial class gh_eval_a0l: ApplicationServiceBase,IFolderAppService
{
   #region 成员

   readonly IStartupInitializeManager _indexService;
   readonly ISourceSetupQueue _nodeService;
   readonly IFileSystemSourceRegistry _checkService;
   readonly VolumeService _pathService;
   ILogger<gh_eval_a0l> _logger;
   StartupOption _options;
   DemoModeService _context;

   #endregion
   #region 构造函数
   public gh_eval_a0l(IServiceProvider serviceProvider,IStartupInitializeManager indexService,
           ISourceSetupQueue nodeService,IFileSystemSourceRegistry checkService,VolumeService pathService,
          ILogger<gh_eval_a0l> logger , IOptions<StartupOption> options,
          DemoModeService context)
       : base(serviceProvider)
   {
      _logger=logger;
      _options=options.Value;
      _indexService=indexService;
      _nodeService=nodeService;
      _checkService=checkService;
      _pathService=pathService;
      _context=context;
   }

   #endregion

   /// <summary>
   /// 切换目录指针到文件夹
   /// </summary>
   public async Task ChangeDirectoryAsync(FolderMoveInput dto)
   {
      // The processor is resolved from the service provider on each call, and the loop body is
      // empty, so enumerating the stream only drives the move to completion and discards each
      // yielded node.
      await foreach(var node in GetServiceProvider().GetRequiredService<FolderMoveProcessor>().Process(new DirectoryMoveState(dto.From,dto.To)))
      {

      }

   }

   /// <summary>
   /// Returns only the Source of eval_b's result and drops anything else the SourceTasks carries.
   /// </summary>
   public async Task<FileSystemSource> eval_nj(FolderChildrenRequest request)
       => (await eval_b(request)).Source;

   #region 获取指定虚拟继承路径下子项列表和原信息,分页
   public async Task<SourceTasks> eval_b(FolderChildrenRequest request)
   {
      // Listing does not begin until startup initialization has completed.
      await _indexService.WaitForStartupAsync();
      return await LoadNodesAsync(request);
   }

   async Task<SourceTasks> LoadNodesAsync(FolderChildrenRequest request)
   {
      IEnumerable<Unit> nodes = GetChildNodes(request.eval_l);
      // A null child set becomes an empty node list rather than a null, so callers can iterate
      // Source.Nodes directly.
      if(nodes==null)
         return new SourceTasks { Source=new FileSystemSource
         {
            Nodes=new List<Unit>()
         } };
      FileSystemSource source = new FileSystemSource { Nodes=nodes.ToList() };

      // Paging applies when either value is positive; for example, index 0 with size 20 returns a
      // page, while index 0 with size 0 returns every node unpaged.
      if(request.PageRequest.PageIndex>0||request.PageRequest.PageSize>0) {

         // Face recognition counts as enabled only when its options object exists and Enabled is
         // true; a null options object gives false.
         var faceRecognitionEnabled = source.ContentResolveOptions.FaceRecognition is { } faceRecognition
             && faceRecognition.Enabled;
         return await _indexService.GetNodePageAsync(source.Nodes,
             request.PageRequest,
             faceRecognitionEnabled);
      }
      return new SourceTasks { Source=source };
   }
   #endregion
   #region 名称查重
   Task<Priravio.Core.Private.ProcessResult> CheckNameAsync(string name,NetworkShareCredential options)
   {
      // Passes the name and credential to NetworkShareConnector.ConnectAsync and returns its
      // result unchanged.
      return NetworkShareConnector.ConnectAsync(name,options);
   }
   #endregion
}
