namespace VeltaZa.QueryLanguage
{
    /// <summary>
    /// The profile's data directory (DataDirectory): where each store keeps its versioned folder.
    /// </summary>
    internal interface IDataDirectory
    {
        /// <summary>The folder of the store <paramref name="name"/> at version <paramref name="value"/>.</summary>
        string GetStoreDirectory(string name, double value);
    }
}
