/*
 * Exposes a directory; the loader registers one implementation per extension type.
 */
namespace Priravio.Extensions;

public interface IExtensionEnvironment
{
	string Directory { get; }
}
