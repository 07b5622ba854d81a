/*
 * Decides, token by token during Lucene analysis, whether a token is kept. ml stores an extension
 * taken from the current file name, and eval_mm drops any token equal to that extension, ignoring
 * case. ml must run for each file before its tokens are checked, because the stored extension is
 * shared state.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa;

internal class gh_eval_aul : gh_eval_i5
{
    private readonly HashSet<string> _extensions;

    private string _extension;

    public gh_eval_aul(gh_eval_oi[] excludedExtensions)
    {
        // A null argument leaves the set null, which disables the colon check in eval_mm.
        this._extensions = excludedExtensions?.Select(ext => ext.Name.ToLowerInvariant()).ToHashSet();
    }

    public void ml(string fileName, Lucene.Net.Documents.Document document)
    {
        if (fileName == null)
        {
            this._extension = null;
            return;
        }

        this._extension = System.IO.Path.GetExtension(fileName);

        if (string.IsNullOrEmpty(this._extension))
        {
            this._extension = null;
            return;
        }

        this._extension = gh_eval_wh.eval_b(this._extension, 1);

        // Extensions over four characters, or ones gh_eval_agc.eval_b rejects, are cleared, so no
        // token is filtered for this file.
        if (this._extension.Length > 4 || !gh_eval_agc.eval_b(ref this._extension))
        {
            this._extension = null;
        }
    }

    public bool eval_mm(string token, Lucene.Net.Analysis.TokenAttributes.IOffsetAttribute offsetAttribute)
    {
        // Rejects a three-character token with ':' at index 1, such as "C:\", when it covers
        // offsets 0 to 3 or has no offset information.
        if (gh_eval_v2.eval_e()
            && this._extensions != null
            && token.Length == 3
            && (offsetAttribute == null || (offsetAttribute.StartOffset == 0 && offsetAttribute.EndOffset == 3))
            && token[1] == ':')
        {
            return false;
        }

        // With no stored extension, every token that reaches this line is kept.
        if (this._extension != null) return !this._extension.Equals(token, System.StringComparison.OrdinalIgnoreCase);
        return true;
    }
}
