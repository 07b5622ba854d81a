/*
 * Rebuilds a gh_eval_awh entity from a stored Lucene document, reading Name and Directory and
 * deriving the rest.
 */
using System;
using System.IO;

using Lucene.Net.Documents;

namespace VeltaZa.Backend.FileSystem;

class FileContentDocument : gh_eval_auv
{
    [NonSerialized]
    string displayName;

    public FileContentDocument(gh_eval_av5 context)
    {
    }

    #region Public Methods.

    /// <summary> 将 Lucene 文档转换为 File 实体。 </summary>
    public gh_eval_awh eval_a(Document document)
    {
        gh_eval_awh file = new gh_eval_awh();
        file.set_Name(document.Get("Name"));
        file.set_Directory(document.Get("Directory"));


        // The extension is derived from the name, not stored; "notes.txt" gives ".txt".
        file.set_Extension(Path.GetExtension(file.get_Name()));

        // A missing FileType field leaves the entity's file type unset.
        int? fileTypeValue = document.GetField("FileType")?.GetInt32Value();
        if (fileTypeValue != null)
        {
            file.set_FileType((gh_eval_ok)fileTypeValue.Value);
        }
        return file;
    }
    #endregion
}
