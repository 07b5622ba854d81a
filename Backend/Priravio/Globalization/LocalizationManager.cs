using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Globalization.Json;
using Priravio.IO;
using Priravio.Models;

namespace Priravio.Globalization
{
    /// <summary>
    /// Manages the list of resources that are strings, and turns them into a 
    /// localized format, loads them into memory (from JSON).
    /// </summary>
    internal class LocalizationManager
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Readiness flag. It starts at 0, is incremented once InitializeAsync has filled
        /// _cultures, and is set to -1 if it fails; WaitForReady blocks only while it is 0.
        /// </summary>
        private int _status;
        /// <summary>
        /// Fallback table, searched by culture alone after the assembly-specific lookup in
        /// GetCulture misses.
        /// </summary>
        private Dictionary<Culture, CultureInformation> _initializedCultures = new Dictionary<Culture, CultureInformation>();
        /// <summary>
        /// Maps the requested type's assembly, then the culture, to its loaded strings;
        /// InitializeAsync replaces it with a new instance on both success and failure.
        /// </summary>
        private Dictionary<Assembly, Dictionary<Culture, CultureInformation>> _cultures = new Dictionary<Assembly, Dictionary<Culture, CultureInformation>>();

        public LocalizationManager(ILogger<LocalizationManager> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A dependency with no localization directory or no JSON files adds no entry, so lookups
        /// for its types can only hit _initializedCultures.
        /// </summary>
        public async Task InitializeAsync(ILocalizationDependency[] dependencies)
        {
            try
            {
                #region Initialize Dictionaries

                // Resolve the assemblies
                List<AssemblyResource> assemblies = GetAssemblyResources(dependencies);

                // Sized to the number of dependencies that actually yielded resources, not to the
                // total dependency count.
                _cultures = new Dictionary<Assembly, Dictionary<Culture, CultureInformation>>(
                    assemblies.Count);

                foreach (AssemblyResource assembly in assemblies)
                {
                    // Default
                    var culturalAssembly = new Dictionary<Culture, CultureInformation>();

                    foreach (CultureResourceFile item in assembly.CultureResources)
                    {
                        // Dictionary.Add throws if the same culture appears twice for one
                        // assembly, which ends initialization through the catch below.
                        culturalAssembly.Add(item.Culture, new CultureInformation(
                            item.Culture,
                            item.Collection,
                            null,
                            null));
                    }

                    // If two dependencies report the same assembly, Add throws and the whole
                    // initialization fails rather than merging them.
                    _cultures.Add(assembly.AssemblyType, culturalAssembly);
                }

                // Loaded
                Interlocked.Increment(ref _status);

                #endregion
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error LocalizationManager.InitializeAsync {Message}", ex.Message);
                // After a failure, readers get an empty table and _status -1, so WaitForReady
                // stops blocking and lookups find nothing in _cultures instead of hanging.
                _cultures = new Dictionary<Assembly, Dictionary<Culture, CultureInformation>>();
                _status = -1;
                throw;
            }
        }

        #region Private Methods

        private List<AssemblyResource> GetAssemblyResources(
            ILocalizationDependency[] dependencies)
        {
            // Shared by every file read, so JSON names are matched in camelCase; for example, the
            // Items property is read from "items".
            var jsonSerializerCamelCaseOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
            };
            var result = new List<AssemblyResource>(dependencies.Length);

            foreach (var dependence in dependencies)
            {
                var assemblyFile = dependence.GetAssembly();
                var assemblyDir = new DirectoryInfo(
                    Path.Combine(dependence.GetRootDirectory().FullName, "App_Data", "Resource", "Localization"));

                if (assemblyDir.Exists)
                {
                    // get the files found in the dir, and add them to the list

                    var items = assemblyDir.GetFiles("*.json");
                    // An existing but empty directory adds no AssemblyResource for this
                    // dependency.
                    if (items == null || items.Length == 0)
                        continue;

                    var local_items = new List<CultureResourceFile>(items.Length);

                    for (int n = 0; n < items.Length; n++)
                    {
                        var item = items[n];
                        // The file name minus its five-character extension is the culture name;
                        // for example, "en-US.json" gives "en-US".
                        var cultureName = item.Name.Substring(0, item.Name.Length - ".json".Length);
                        Culture culture;

                        try
                        {
                            culture = Culture.Get(cultureName);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, "Error GetCulture '{CultureName}' (referenced by language dir '{Path}'", cultureName, item.FullName);
                            // An unrecognized culture name skips only this file, and the other
                            // files in the directory still load.
                            continue;
                        }

                        // A JsonException from malformed JSON is not caught here, so one bad file
                        // aborts InitializeAsync.
                        var items_collection = ReadCollection(jsonSerializerCamelCaseOptions, item);

                        // An empty file, or one holding only null, still registers its culture
                        // with no strings, so ContainsCulture reports true for it.
                        if (items_collection == null)
                        {
                            items_collection = new CultureResourceFileItemCollection
                            {
                                Items = new Dictionary<string, string>()
                            };
                        }

                        local_items.Add(new CultureResourceFile
                        {
                            Culture = culture,
                            Assembly = assemblyFile,
                            Collection = items_collection
                        });
                    }

                    // Get a list of the cultures within the assembly
                    var array = GetArray(local_items);
                    // GetArray drops null entries before the assembly's cultures are stored.
                    result.Add(new AssemblyResource(assemblyFile, array));
                }
            }

            return result;
        }

        private void WaitForReady()
        {
            // Spins with Thread.Yield instead of blocking; if InitializeAsync is never called,
            // every lookup spins here indefinitely.
            while (_status == 0)
            {
                Thread.Yield();
            }
        }

        #endregion

        #region Public Methods

        public CultureInformation GetCulture(Culture culture, Type type)
        {
            // Casting to object makes the null test bypass any == operator that Culture may
            // overload.
            if ((object)culture == null)
                throw new ArgumentNullException(nameof(culture));
            if ((object)type == (object)null)
                throw new ArgumentNullException(nameof(type));

            CultureInformation info;
            if (this.GetCulture(culture, type, out info))
                return info;
            // Not-found is reported as null rather than as an exception.
            return null;
        }

        public bool ContainsCulture(Culture culture, Type type)
        {
            return this.GetCulture(culture, type, out _);
        }

        /// <summary>
        /// Looks up the resource for the given culture and type.
        /// </summary>
        /// <param name="culture">the culture for the resource to be pulled</param>
        /// <param name="type">the type of resource to be pulled; ex. typeof(Resource)</param>
        /// <param name="information">out the resource associated with the given culture and type</param>
        /// <returns>wasFound</returns>
        public bool GetCulture(Culture culture, Type type, 
            [MaybeNullWhen(false)] out CultureInformation information)
        {
            if ((object)culture == null)
                throw new ArgumentNullException(nameof(culture));
            if ((object)type == (object)null)
                throw new ArgumentNullException(nameof(type));

            Dictionary<Culture, CultureInformation> cachedCulture;

            // Lookups issued while InitializeAsync is still running wait here until _status leaves
            // 0.
            WaitForReady();

            // The type only selects its assembly, so any two types from the same assembly give the
            // same result for a culture.
            if (_cultures.TryGetValue(type.Assembly, out cachedCulture) &&
                cachedCulture.TryGetValue(culture, out information))
            {
                return true;
            }

            // Assembly-independent fallback, consulted when the assembly is unknown or has no
            // entry for this culture.
            if (_initializedCultures.TryGetValue(culture, out information))
            {
                return true;
            }

            information = null;
            return false;
        }

        #endregion

        #region Private Methods

        private static T[] GetArray<T>(List<T> inputCollection)
        {
            // Removes null elements; a null list makes Where throw ArgumentNullException.
            return inputCollection.Where(static x => x != null).ToArray();
        }

        private static T[] GetArray<T>(T[] inputCollection)
        {
            return inputCollection.Where(static x => x != null).ToArray();
        }

        private static CultureResourceFileItemCollection ReadCollection(
            JsonSerializerOptions camelCaseJsonSerializer, FileInfo itemFileInfo)
        {
            // use the file name as the culture of the language file to be 
            // deserialized

            // deserialize, it's a list of resources.
            string json = itemFileInfo.ReadAllText();

            // An empty file yields null, which the caller turns into an empty collection.
            if (string.IsNullOrEmpty(json))
                return null;

            CultureResourceFileItemCollection items = JsonSerializer
                .Deserialize<CultureResourceFileItemCollection>(json, camelCaseJsonSerializer);

            // Deserialize returns null when the JSON text is the literal null.
            if (items == null)
                return null;

            return items;
        }

        #endregion
    }
}
