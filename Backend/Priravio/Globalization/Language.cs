/*
 * Resolves display strings by key for one culture. A lookup checks this language's own dictionary
 * first, then walks the chain linked through the formattable reference, and if nothing matches it
 * either throws (when flagged as default) or returns the key itself. The indexers forward to the
 * two Get overloads, and a shared en-US instance is built once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace Priravio.Globalization
{
    [DebuggerDisplay("Culture = {" + nameof (Culture) + "}, Path = {" + nameof (Path) + "}")]
    internal class Language : ILanguage
    {
        private readonly Culture _culture;
        private readonly Dictionary<string, string> _items;
        private readonly Language _parent;
        private string _path;
        private bool _isDefault;
        internal bool _initalized;
        internal Language _formattable;
        public static readonly Language Default;

        public string Path
        {
            get => this._path;
            set => this._path = value;
        }

        /// <summary>
        /// Shares the source's dictionary instance and parent. The default flag, formattable link
        /// and initialized flag are not copied, so the copy starts with no chain.
        /// </summary>
        public Language(Language language)
        {
            this._culture = language._culture;
            this._items = language._items;
            this._parent = language._parent;
            this.Path = language.Path;
        }

        public Language(Culture culture, LanguageDictionary languageDictionary, Language parent, string path = null)
        {
            this._culture = culture ?? throw new ArgumentNullException(nameof (culture));
            this._parent = parent;
            // A null dictionary leaves _items null, and every lookup checks for that before
            // reading.
            this._items = languageDictionary?.Items;
            this.Path = path;
        }

        public Culture Culture => this._culture;

        public bool IsDefault
        {
            get => this._isDefault;
            set => this._isDefault = value;
        }

        public Language Formattable
        {
            get => this._formattable;
            set
            {
                // Setting marks the language as initialized even when the assigned value is null.
                this._formattable = value;
                this._initalized = true;
            }
        }

        public string Get(string name)
        {
            string str;
            // A key stored with a null value resolves to the key itself rather than to null.
            if (this._items != null && this._items.TryGetValue(name, out str))
                return str ?? name;
            for (Language formattable = this._formattable; formattable != null; formattable = formattable._formattable)
            {
                if (formattable._items != null && formattable._items.TryGetValue(name, out str))
                    return str ?? name;
            }
            // Only a default language treats a missing key as an error; other languages return the
            // key unchanged.
            if (this._isDefault)
                throw Language.CreateKeyNotFoundException(name);
            return name;
        }

        public string Get(string pattern, params object[] args)
        {
            string pattern1;
            if (this._items != null && this._items.TryGetValue(pattern, out pattern1))
                return string.Format(pattern1 ?? pattern, args);
            for (Language formattable = this._formattable; formattable != null; formattable = formattable._formattable)
            {
                if (formattable._items != null && formattable._items.TryGetValue(pattern, out pattern1))
                    return pattern1 == null ? pattern : string.Format(pattern1, args);
            }
            if (this._isDefault)
                throw Language.CreateKeyNotFoundException(pattern);
            // With no arguments an untranslated pattern is returned as-is. For example, Get("{0}
            // items") returns "{0} items" without calling string.Format.
            if (args == null || args.Length <= 0)
                return pattern;
            return string.Format(pattern, args);
        }

        public string this[string name] => this.Get(name);

        public string this[string pattern, params object[] args] => this.Get(pattern, args);

        private static KeyNotFoundException CreateKeyNotFoundException(string name)
        {
            return new KeyNotFoundException("key '" + name + "' not exists in language dic");
        }

        public override string ToString()
        {
            return "Culture = " + this._culture;
        }

        public static Language Create(Culture culture)
        {
            return new Language(culture, null, null, null);
        }

        static Language()
        {
            // This instance has no dictionary and IsDefault stays false, so a lookup on it returns
            // the key.
            Language.Default = new Language(Culture.GetCulture("en-US"), null, null, null);
        }
    }
}
