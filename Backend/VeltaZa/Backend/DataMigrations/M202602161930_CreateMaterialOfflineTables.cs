/*
 * Adds URL, title and HTML text to the inherited setup record's fields.
 */
using Priravio.Data;

namespace VeltaZa.Backend.DataMigrations
{
    internal class OfflineMaterialRecord : ToolPackageSetupRecord
    {
        public string Url { get; set; }

        public string Title { get; set; }

        public string Html { get; set; }
    }
}
