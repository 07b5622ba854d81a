using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace Priravio.Globalization
{
    /// <summary>
    /// Represents a localized strings.
    /// </summary>
    internal interface ILocalization
    {
        /// <summary>
        /// Returns a string identified by a name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The string referred to by the name</returns>
        string this[string name] { get; }

        /// <summary>
        /// Returns a string identified by a name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="args">The arguments</param>
        /// <returns>The string referred to by the name</returns>
        string this[string name, params object[] args] { get; }

        /// <summary>
        /// Returns a string identified by a name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The string referred to by the name</returns>
        string Get(string name);

        /// <summary>
        /// Returns a string identified by a name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="args">The arguments</param>
        /// <returns>The string referred to by the name</returns>
        string Get(string name, params object[] args);
    }
}
