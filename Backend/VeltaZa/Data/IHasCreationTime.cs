/*
 * Marks entities that carry a settable UTC creation timestamp.
 */
using System;

namespace VeltaZa.Data;

interface IHasCreationTime
{
	DateTime CreatedAtUtc { get; set; }
}
