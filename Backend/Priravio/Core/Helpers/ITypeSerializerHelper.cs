/*
 * Declares one operation that reports the current operating system as an OSPlatform value.
 */
using System.Runtime.InteropServices;

namespace Priravio.Core.Helpers;

public interface ITypeSerializerHelper
{
    OSPlatform CurrentOsPlatformFlag();
}
