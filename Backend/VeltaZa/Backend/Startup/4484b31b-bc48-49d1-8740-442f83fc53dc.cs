/*
 * Declares an empty class with no state or behaviour.
 */
namespace VeltaZa.Backend.Startup
{
    internal class PluginStartupMarker
    {
        public PluginStartupMarker()
        {
        }
    }
}
