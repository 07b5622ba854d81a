namespace VeltaZa.QueryLanguage
{
    /// <summary>
    /// The profile's data directory (gh_eval_cb): where each store keeps its versioned folder.
    /// </summary>
    internal interface gh_eval_cc
    {
        /// <summary>The folder of the store <paramref name="name"/> at version <paramref name="value"/>.</summary>
        string eval_bm(string name, double value);
    }
}
