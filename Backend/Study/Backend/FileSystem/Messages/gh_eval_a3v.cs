/*
 * Defines a service message whose table is tz_FileSystemChangeEffect, the same table the
 * change-effect map writes to. It passes the SvcContext to the SvcMsg base unchanged and overrides
 * only GetTableName.
 */
using Priravio;
using Priravio.Dependency;
using Priravio.Ddd;
using Priravio.Diagnostics;
using Priravio.Threading.Tasks;
using Study.Backend.FileSystem.Abstractions;
using QCommon.Lyra.FileSystem.Changed;
using ServiceData.Com.FileSystem.FileChange;
using Study.Backend.FileSystem.Entities;
using Study.Backend.FileSystem.Models.Messaging;
using Study.Backend.FileSystem.Models.ObsoleteModels;
using Study.Backend.FileSystem.Storages;
using Priravio.Data.NHibernate;
using NHibernate;
using Priravio.Data;
using System.Collections.Concurrent;
using Collections.Pooled;
using VeltaZa.Backend.FileSystem.Contracts;
using Priravio.Serialization;
using FluentNHibernate.Mapping;
using NHibernate.Dialect;
using NHibernate.Driver;
using NHibernate.Cfg;
using System.Collections.Immutable;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.FileProviders;
using System.Security.Cryptography;
using Study.Backend.FileSystem.Models.Configurations;
using Microsoft.Extensions.Logging;
using Priravio.Startup.Init.DependencyInjection;
using Microsoft.Extensions.Options;
using Study.Backend.FileSystem.Models.Models;
using QCommon.Lyra.FileSystem;
using Priravio.Threading;

namespace Study.Backend.FileSystem.Messages
{
    internal class ProcessChangeEffectSvcMsg : SvcMsg
    {
        public ProcessChangeEffectSvcMsg(SvcContext context) : base(context)
        {
        }

        #region Overrides of SvcMsg

        /// <summary>
        /// The literal repeats the table name held in FileSystemChangeEffectMap's private field.
        /// Changing one without the other would point this message and the entity mapping at
        /// different tables.
        /// </summary>
        protected override string GetTableName()
        {
            return "tz_FileSystemChangeEffect";
        }

        #endregion
    }
}
