/*
 * Holds a query document tied to one item and adds up the character lengths of that item's
 * strings, the query, the text content and a value from the properties. The base constructors keep
 * the content, state, info, query and properties, and this class adds only the item.
 */
using System.Diagnostics;

#nullable enable

/// <summary>
/// A document that refers to an item of type <typeparamref name="TItem" />.
/// </summary>
[DebuggerDisplay("FileSystem={FileSystem}, State={State}")]
internal class ItemDocument<TItem> : QueryDocument where TItem : gh_eval_oq
{
    public readonly TItem Item;

    public ItemDocument(TextContent content, gh_eval_h0 state, TItem item, gh_eval_jb contentInfo, string query, gh_eval_hh? properties = null) : base(content, state, contentInfo, query, properties) {
        Item = item;
    }

    /// <summary>
    /// The text of the document.
    /// </summary>
    public string? Text => ContentText.Value;

    public int TotalLength
    {
        get
        {
            int length = 0;

            // Name, Directory, Extension and Path each count only when non-null and non-empty; an
            // item of another type adds nothing here.
            gh_eval_ol? fileItem = Item as gh_eval_ol;
            if (fileItem != null)
            {
                string name = fileItem.Name;
                if (name != null && name.Length > 0)
                    length += name.Length;

                string directory = fileItem.Directory;
                if (directory != null && directory.Length > 0)
                    length += directory.Length;

                string extension = fileItem.Extension;
                if (extension != null && extension.Length > 0)
                    length += extension.Length;

                string path = fileItem.Path;
                if (path != null && path.Length > 0)
                    length += path.Length;
            }

            // This check runs apart from the file cast, so an item of both types adds its file
            // strings and its Id.
            gh_eval_gk? identifiedItem = Item as gh_eval_gk;
            if (identifiedItem != null)
            {
                string id = identifiedItem.Id;
                if (id != null && id.Length > 0)
                    length += id.Length;
            }

            string query = Query;
            if (query != null && query.Length > 0)
                length += query.Length;

            // ContentText and Properties are never null, because the base constructor puts in
            // defaults. For example, a query "abc" with 10 content characters and no matching item
            // gives 13 plus eval_c().
            return length + ContentText.ContentLength + Properties.eval_c();
        }
    }
}
