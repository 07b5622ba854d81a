/*
 * Builds one text listing of a parent's child entries, prefixing each child's line with its
 * ancestor chain, and appends extracted content for children whose extension passes eval_m6. Each
 * matching child is copied into a temp file under a directory that is created on first need. The
 * file is passed through parent.eval_k to eval_m8 and then deleted, and the directory is removed
 * recursively at the end. ExtractTextAsync adapts a synchronous extractor to the asynchronous
 * eval_b.
 */
using gh_eval_o.ai;
using gh_eval_o.ds;
using gh_eval_o.eh;
using gh_eval_o.g;
using gh_eval_o.ga;
using gh_eval_o.gbw;
using gh_eval_o.lo;
using Microsoft.Extensions.Logging;
using System.Text;

namespace gh_eval_o;

internal partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    public async Task<string> eval_ar(IEnumerable<gh_eval_awd> children, gh_eval_av9 parent, gh_eval_axi f)
    {
        string? location = null;
        var sb = new StringBuilder();

        foreach (var child in children)
        {
            var childName = child.eval_b;
            var start = sb.Length;

            // Each ancestor is inserted at the same start offset, so higher ancestors land in
            // front. If parent.eval_b is A and its eval_a is B, the line reads B, separator, A,
            // separator, then the child's eval_c.
            for (var ancestor = parent.eval_b; ancestor != null; ancestor = ancestor.eval_a)
            {
                sb.Insert(start, ancestor.c.a.eval_c + System.IO.Path.DirectorySeparatorChar);
            }

            sb.AppendLine(child.eval_c);

            if (!eval_m6(System.IO.Path.GetExtension(childName)))
            {
                continue;
            }

            // The directory is created lazily, so none is made when no child matches, and it is
            // reused for every later child.
            if (location == null)
            {
                location = eval_c(f.eval_f());
            }

            var openStream = child.ana;

            if (openStream == null)
            {
                continue;
            }

            try
            {
                //Prepare zips, etc
                using var fileStream = openStream();

                var fileLocation = eval_b(location, childName);

                using (var fs = new FileStream(fileLocation, FileMode.Create))
                {
                    await fileStream.CopyToAsync(fs);
                    await fs.FlushAsync();
                }

                try
                {
                    var childItem = parent.eval_k(new gh_eval_awc(child, fileLocation));
                    var content = await eval_m8(childItem);

                    if (!string.IsNullOrEmpty(content))
                    {
                        if (parent.eval_b == null)
                        {
                            parent.eval_k();
                        }

                        sb.AppendLine("-------------------------------");
                        sb.AppendLine(content);
                        sb.AppendLine("-------------------------------");
                        sb.AppendLine();
                        sb.AppendLine();
                    }
                }
                finally
                {
                    // This runs even if extraction throws, so each temp file is removed before the
                    // next child is handled.
                    System.IO.File.Delete(fileLocation);
                }
            }
            catch (Exception ex)
            {
                // A failing child is logged and skipped, and its listing line stays in the output.
                logger.LogWarning(ex, "Failed extract child file {ChildFile} for {ParentFile}", child.eval_c, f.eval_c());
            }
        }

        if (location != null)
        {
            System.IO.Directory.Delete(location, true);
        }

        return sb.ToString();
    }

    private async Task<TextReader> ExtractTextAsync(gh_eval_av9 item, string fileName, Func<gh_eval_av9, string> extract, string fileType)
    {
        return await eval_b(item, fileName, x => Task.FromResult(extract(x)), fileType);
    }
}
