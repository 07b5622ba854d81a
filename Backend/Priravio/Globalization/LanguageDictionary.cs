using System.Collections.Generic;

namespace Priravio.Globalization
{
    internal class LanguageDictionary
    {
        private Dictionary<string, string> _items;

        /// <summary>
        /// Get and set pass the same dictionary instance without copying, so callers share and can
        /// change it.
        /// </summary>
        public Dictionary<string, string> Items
        {
            get => this._items;
            set => this._items = value;
        }

        /// <summary>
        /// Items stays null until a caller assigns it.
        /// </summary>
        public LanguageDictionary()
        {
        }
    }
}
