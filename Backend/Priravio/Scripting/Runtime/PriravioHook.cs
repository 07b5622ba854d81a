/*
 * Empty options type that Indent passes on to each log writer.
 */
namespace Priravio.Scripting.Runtime;

class PriravioHook {
}
