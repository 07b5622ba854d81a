/*
 * Packed layout of the NTFS object-id attribute as four consecutive 16-byte GUIDs.
 */
using System;
using System.Runtime.InteropServices;

namespace VeltaZa.FileSystem.Ntfs;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct ObjectIdAttribute
{
	public Guid ObjectId;
	public Guid BirthVolumeId;
	public Guid BirthObjectId;
	public Guid DomainId;
}
