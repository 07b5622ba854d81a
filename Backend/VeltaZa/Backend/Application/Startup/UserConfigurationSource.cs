/*
 * Supplies configuration from a user file whose whole text becomes the default connection string.
 * The source holds the path and flags and builds a provider. The provider reads the file on Load
 * and, when reloading is on, watches the file's directory so that each change reloads the data and
 * notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using Priravio.IO;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.Application.Startup
{
    internal sealed class UserConfigurationSource(
    ) : IConfigurationSource
    {
        public string Path { get; init; }

        /// <summary>
        /// Alias that reads and writes the same value as Path.
        /// </summary>
        public string FilePath { get => Path; init => Path = value; }

        public bool Optional { get; init; }

        public bool ReloadOnChange { get; init; } = true;

        public IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            return new UserConfigurationProvider(this);
        }
    }

    internal sealed class UserConfigurationProvider : ConfigurationProvider
    {
        private readonly UserConfigurationSource _source;
        private PhysicalFileProvider _fileProvider;
        private IDisposable _changeTokenRegistration;

        public UserConfigurationProvider(UserConfigurationSource source)
        {
            _source = source;
        }

        public override void Load()
        {
            LoadAppSetting();
            LoadOnChange();
        }

        private void LoadOnChange()
        {
            if (_source.ReloadOnChange)
            {
                // Load may run more than once, and this check keeps a single watcher.
                if (_changeTokenRegistration != null)
                    return;

                var directory = Path.GetDirectoryName(_source.Path);
                // A bare file name such as "user.cfg" has no directory part, so no watch is set up
                // and later changes are not picked up.
                if (string.IsNullOrWhiteSpace(directory))
                    return;

                Directory.CreateDirectory(directory);

                _fileProvider = new PhysicalFileProvider(directory);
                var filePath = Path.GetFileName(_source.Path);

                // OnChange calls the producer again after each change because a change token fires
                // only once.
                _changeTokenRegistration = ChangeToken.OnChange(
                    () => _fileProvider.Watch(filePath),
                    () =>
                    {
                        LoadAppSetting();
                        OnReload();
                    });
            }
        }

        private void LoadAppSetting()
        {
            // A missing file throws only when the source is not optional.
            if (!_source.Optional && !File.Exists(_source.Path))
                throw new FileNotFoundException($"The configuration file '{_source.Path}' was not found and is not optional.", _source.Path);
            var fileContent = _source.Path.ReadFileAsString();
            // Keys compare case-insensitively. Blank content yields no keys, while content
            // "Server=db" is stored under ConnectionStrings:Default, where
            // GetConnectionString("Default") finds it.
            Data = string.IsNullOrWhiteSpace(fileContent)
                ? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "ConnectionStrings:Default", fileContent } };
        }
    }
}
