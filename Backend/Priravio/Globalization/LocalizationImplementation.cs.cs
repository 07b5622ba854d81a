using Microsoft.Extensions.Logging;
using Priravio.Globalization;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio.Globalization
{
    internal class LocalizationManager
    {
        private readonly ILogger _log = null;
        private int _locked = 0;
        private Dictionary<Culture, Localization> _cultureDefault = new Dictionary<Culture, Localization>();
        private Dictionary<Assembly, Dictionary<Culture, Localization>> _cultures = new Dictionary<Assembly, Dictionary<Culture, Localization>>();

        /// <summary>
        /// Initializes a new instance of the the <see cref="LocalizationManager" /> class.
        /// </summary>
        /// <param name="log">The logger.</param>
        public LocalizationManager(ILogger<LocalizationManager> log)
        {
            _log = log;
        }

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="appsRoot">The Application root</param>
        /// <returns></returns>
        public async Task InitializeAsync(AppsRoot[] appsRoot)
        {
            try
            {
                var resources = LoadResources(appsRoot);

                _cultures = new Dictionary<Assembly, Dictionary<Culture, Localization>>(resources.Count);

                foreach (var resource in resources)
                {
                    var culture = new Dictionary<Culture, Localization>();

                    foreach (var item in resource.Item2)
                    {
                        culture.Add(item.Culture, new Localization(item.Culture, item.Localization, null, null));
                    }

                    _cultures.Add(resource.Item1, culture);
                }

                // unlock initialization
                Interlocked.Increment(ref _locked);
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Error LocalizationManager.InitializeAsync {Message}", ex.Message);

                // initialize with empty data
                _cultures = new Dictionary<Assembly, Dictionary<Culture, Localization>>();
                _locked = -1;

                throw;
            }
        }

        /// <summary>
        /// Gets the localization for the culture of the specified context and the type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="type">The type.</param>
        /// <returns>The localization.</returns>
        public Localization Get(IRequestContext context, System.Type type)
        {
            if (context == null)
            {
                throw new ArgumentNullException("wc");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return Get(context.Culture, type);
        }

        /// <summary>
        /// Waits until the initialization has finished.
        /// </summary>
        private void WaitForInitialization()
        {
            while (_locked == 0)
            {
                Thread.Yield();
            }
        }

        /// <summary>
        /// Gets the localized input for the specified culture and type.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="type">The type.</param>
        /// <returns>The localization.</returns>
        public Localization Get(Culture culture, System.Type type)
        {
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (TryGet(culture, type, out var localization))
            {
                return localization;
            }

            return null;
        }

        /// <summary>
        /// Determines whether a localization exists for the specified culture and type.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="type">The type.</param>
        /// <returns>True if a localization exists, otherwise false</returns>
        public bool Contains(Culture culture, System.Type type)
        {
            return TryGet(culture, type, out var _);
        }

        /// <summary>
        /// Tries to get the localization for the specified culture and type.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="type">The type.</param>
        /// <param name="localization">The localization</param>
        /// <returns>True if a localization was found, otherwise false</returns>
        public bool TryGet(Culture culture, Type type, [MaybeNullWhen(false)] out Localization localization)
        {
            if (culture == null)
            {
                throw new ArgumentNullException(nameof(culture));
            }

            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            WaitForInitialization();

            if (_cultures.TryGetValue(type.Assembly, out var dicCultures))
            {
                if (dicCultures.TryGetValue(culture, out localization))
                {
                    return true;
                }
            }

            if (_cultureDefault.TryGetValue(culture, out localization))
            {
                return true;
            }

            localization = null;

            return false;
        }

        /// <summary>
        /// Load all resources.
        /// </summary>
        /// <param name="applications">The Application root</param>
        /// <returns>The resources</returns>
        private List<(Assembly, (Culture Culture, Assembly Assembly, LocalizationData Localization)[])> LoadResources(AppsRoot[] applications)
        {
            var jsonOptions = new JsonSerializerOptions()
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
            };
            var resources = new List<(Assembly, (Culture Culture, Assembly Assembly, LocalizationData Localization)[])>(applications.Length);

            for (var j = 0; j < applications.Length; j++)
            {
                var application = applications[j];
                var owner = application.Assembly;
                var localizationRoot = new DirectoryInfo(Path.Combine(application.Directory.FullName, "App_Data", "Resource", "Localization"));

                if (!localizationRoot.Exists)
                {
                    continue;
                }

                var languageFiles = localizationRoot.GetFiles("*.json");

                if (languageFiles == null || languageFiles.Length == 0)
                {
                    continue;
                }

                var cultures = new List<(Culture Culture, Assembly Assembly, LocalizationData Localization)>(languageFiles.Length);

                for (var i = 0; i < languageFiles.Length; i++)
                {
                    var languageFile = languageFiles[i];
                    var name = languageFile.Name.Substring(0, languageFile.Name.Length - ".json".Length);

                    Culture culture;

                    try
                    {
                        culture = Culture.GetCulture(name);
                    }
                    catch (Exception ex)
                    {
                        _log.LogError(ex, "Error GetCulture '" + name + "' (referenced by language dir '" + languageFile.FullName + "'");

                        continue;
                    }

                    var localization = Load(jsonOptions, languageFile);

                    cultures.Add((culture, owner, localization));
                }

                resources.Add((owner, WhereNotNull(cultures)));
            }

            return resources;
        }

        /// <summary>
        /// Returns the items that are not null.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns>The items without null entries.</returns>
        private static T[] WhereNotNull<T>(T[] items)
        {
            return items.Where(x => x != null).ToArray();
        }

        /// <summary>
        /// Returns the items that are not null.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns>The items without null entries.</returns>
        private static T[] WhereNotNull<T>(List<T> items)
        {
            return items.Where(x => x != null).ToArray();
        }

        /// <summary>
        /// Loads a localization file.
        /// </summary>
        private static LocalizationData Load(JsonSerializerOptions options, FileInfo locationInfo)
        {
            LocalizationData localization = default;

            var content = locationInfo.Read();

            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            localization = JsonSerializer.Deserialize<LocalizationData>(content, options);

            return localization;
        }
    }
}
