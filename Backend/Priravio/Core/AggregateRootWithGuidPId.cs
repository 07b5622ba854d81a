using System;

namespace Priravio.Core
{
    /// <summary>
    /// Aggregate root whose primary id is a Guid.
    /// </summary>
    public abstract class AggregateRootWithGuidPId
    {
        public virtual Guid Id { get; set; }
    }
}
