/*
 * Persistent entity contract carrying an installation's id, two version counters and UTC setup
 * time.
 */
using System;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Data;

[PersistentEntity]
interface IInstallationInfo : IEntity, IHasCreationTime
{
	string Id { get; set; }

	int Version { get; set; }

	int RowVersion { get; set; }

	DateTime SetupAtUtc { get; set; }
}
