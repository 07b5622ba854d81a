/*
 * Represents a file-system entry known only by a path and a name: it always reports that it does
 * not exist and refuses deletion.
 */
using System;
using System.IO;

namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

internal class SimulatedFileSystemInfo : FileSystemInfo
{
	private readonly string fullPath;

	private readonly string entryName;

	public SimulatedFileSystemInfo(string path, string name)
	{
		fullPath = path;
		entryName = name;
	}

	public override void Delete()
	{
		throw new NotSupportedException();
	}

	public override bool Exists => false;

	public override string Name => entryName;

	public override string FullName => fullPath;
}
