/*
 * Nested helper inside the adapter that copies the identity fields of a captured Source onto an
 * AddSourceResult.
 */
using System.Collections.Immutable;
using VeltaZa.Backend.FileSystem.Application.Channels.Watch.AffectedArea;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts.Model;
using VeltaZa.Backend.FileSystem.Data.NHibernate;
using VeltaZa.Backend.FileSystem.Domain.Model;

namespace VeltaZa.Backend.FileSystem.Adapters;

public partial class LightSourceWithFilesSourceAdapter : ILightSourceWithFilesSourceAdapter
{
    private sealed class MoreInformationOfSource(Source source)
    {
        /// <summary>
        /// Overwrites only Id, Type and Name on the given result and leaves its other properties as
        /// they were.
        /// </summary>
        public void FillMoreInformationTo(AddSourceResult result)
        {
            result.Id = source.Id;
            result.Type = source.Type;
            result.Name = source.Name;
        }
    }
}
