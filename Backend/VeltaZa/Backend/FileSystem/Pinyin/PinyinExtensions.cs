/*
 * Declares an empty internal class in the Pinyin namespace.
 */
namespace VeltaZa.Backend.FileSystem.Pinyin;

internal class PinyinExtensions
{
}
