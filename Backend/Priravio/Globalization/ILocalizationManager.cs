using System.Diagnostics.CodeAnalysis;

namespace Priravio.Globalization
{
    /// <summary>
    /// A context wrapper for a localization managers.
    /// </summary>
    internal interface ILocalizationManager
    {
        /// <summary>
        /// Gets the localized input for the specified culture and type.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="type">The type.</param>
        /// <returns>The localization.</returns>
        public ILocalization Get(Culture culture, System.Type type);

        /// <summary>
        /// Gets the localized input for the specified type and the current culture.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The localization.</returns>
        public ILocalization Get(System.Type type);

        /// <summary>
        /// Gets the localized input for the specified type and the current culture.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <returns>The localization.</returns>
        public ILocalization Get<T>();
    }
}
