/*
 * Provides the entry points for the file system feature's startup module. The IServiceProvider
 * overload resolves an IFileSystemFeatureStartupModuleContext from the container and hands it to
 * the context overload. The context overload has an empty body, so a call through either overload
 * does nothing beyond resolving the context.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.FileSystem.Cache.FileCache;
using VeltaZa.Backend.FileSystem.Cache.Thumbnails.FileCache;
using VeltaZa.Backend.FileSystem.Features.FileSystem.Repositories.VolumeMetadata;
using VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup.InitState;
using VeltaZa.Backend.FileSystem.Features.FileSystemState.Repositories.ChangeStatistics;
using VeltaZa.Backend.FileSystem.Features.FileSystemState.Repositories.CheckPoint;
using VeltaZa.Backend.FileSystem.Features.FileSystemState.Repositories.Volume;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Features.FileSystem.Repositories.Source;
using VeltaZa.Backend.FileSystem.Features.FileSystemState.Repositories.FetchAggregates;
using VeltaZa.Backend.FileSystem.Features.FileSystemState.Repositories.FileControllerRequests;
using VeltaZa.Backend.FileSystem.Features.FileSystemState.Repositories.FileSystemSortRules;
using VeltaZa.Backend.FileSystem.Features.FileSystem.Repositories.Setting;
using VeltaZa.Backend.FileSystem.Features.Indexing.Repositories.IndexMetaData;
using VeltaZa.Backend.FileSystem.Features.Indexing.Repositories.IndexRoot;
using Priravio.Utils.Extensions.Extensions.Services.DependencyInjection;
using VeltaZa.Backend.FileSystem.Features.Native.NtfsFilesystem.Repositories.UsnJournalState;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Indexing.Contracts.Queues;
using VeltaZa.Backend.Search.Contracts.Eventing;
using VeltaZa.Backend.FileSystem.Features.Update.PreservationEngine;

namespace VeltaZa.Backend.FileSystem.Features.FileSystemFeature.Startup
{
    internal class StartupModule
    {
        #region Constructor
        #endregion

        #region Methods

        /// <summary>
        /// Use this overload when only the service provider is available and the context must come
        /// from the container.
        /// </summary>
        public static void AddFileSystemFeatureStartupModule(IServiceProvider provider)
        {
            // GetRequiredService throws InvalidOperationException when no
            // IFileSystemFeatureStartupModuleContext is registered, so this call fails if the
            // context was never added to the container.
            AddFileSystemFeatureStartupModule(provider.GetRequiredService<IFileSystemFeatureStartupModuleContext>());
        }

        /// <summary>
        /// Accepts an already resolved context, so a caller can pass one directly without using the
        /// container.
        /// </summary>
        public static void AddFileSystemFeatureStartupModule(IFileSystemFeatureStartupModuleContext context)
        {
        }

        #endregion
    }
}
