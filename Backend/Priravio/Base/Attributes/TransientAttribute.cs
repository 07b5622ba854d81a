/*
 * Empty attribute with no data, so only its presence on a target can be observed.
 */
namespace Priravio.Base.Attributes;

internal class TransientAttribute : Attribute
{
}
