using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Priravio.Globalization;

/// <summary>
/// Reads the localization files (<c>App_Data/Resource/Localization/&lt;culture&gt;.json</c>, <c>{"items":{"key":"text"}}</c>)
/// under each assembly's folder and
/// hands out the texts of a culture; a culture without its own text for a key falls back to <see cref="Culture.Default" />.
/// </summary>
internal class CultureManager
{
    private static readonly JsonSerializerOptions s_jsonOptions = new() { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };

    private readonly ILogger<CultureManager> _logger;
    private readonly Dictionary<Assembly, CultureDefinition> _definitions = new();

    public CultureManager(ILogger<CultureManager> logger)
    {
        _logger = logger;
    }

    public async Task LoadCoreCulturesAsync(LocalizerFactoryExtension[] extensions)
    {
        foreach (var extension in extensions)
        {
            var cultures = new List<CultureLocalization>();
            var directory = new DirectoryInfo(Path.Combine(extension.Directory.FullName, "App_Data", "Resource", "Localization"));
            if (directory.Exists)
            {
                foreach (var file in directory.GetFiles("*.json"))
                {
                    var culture = Culture.Get(Path.GetFileNameWithoutExtension(file.Name));
                    await using var stream = file.OpenRead();
                    var keys = await JsonSerializer.DeserializeAsync<CultureKeys>(stream, s_jsonOptions);
                    cultures.Add(new CultureLocalization
                    {
                        Culture = culture,
                        Assembly = extension.Assembly,
                        Localization = new CultureText(culture, keys, null, file.FullName)
                    });
                }
            }
            else
            {
                _logger.LogDebug("Localization folder {Directory} not found", directory.FullName);
            }

            var defaultText = cultures.Find(x => x.Culture.Equals(Culture.Default)).Localization;
            foreach (var item in cultures)
            {
                if (defaultText != null && !ReferenceEquals(item.Localization, defaultText))
                {
                    item.Localization.Fallback = defaultText;
                }
            }

            _definitions[extension.Assembly] = new CultureDefinition(extension.Assembly, cultures.ToArray());
            _logger.LogInformation("Localization of {Assembly}: {Count} cultures from {Directory}", extension.Assembly.GetName().Name,
                cultures.Count, directory.FullName);
        }
    }

    public CultureLocalizer GetLocalizer(Culture culture, Type type)
    {
        if (!_definitions.TryGetValue(type.Assembly, out var definition))
        {
            return null;
        }

        foreach (var item in definition.Cultures)
        {
            if (item.Culture.Equals(culture))
            {
                return new CultureLocalizer(item.Localization);
            }
        }

        foreach (var item in definition.Cultures)
        {
            if (item.Culture.Equals(Culture.Default))
            {
                return new CultureLocalizer(item.Localization);
            }
        }

        return null;
    }
}
