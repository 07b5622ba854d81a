namespace Study.SearchEngine.Indexing
{
    internal static class FileRecordUtility
    {
        /// <summary>The full path of a file: its directory and its name.</summary>
        public static string GetPath(ILuceneRecord record)
        {
            if (string.IsNullOrEmpty(record.Directory))
            {
                return record.Name;
            }

            return System.IO.Path.Combine(record.Directory, record.Name);
        }

        /// <summary>The key of a file's document: its id, or its path when it has none.</summary>
        public static string GetId(ILuceneRecord record)
        {
            return string.IsNullOrEmpty(record.Id) ? GetPath(record) : record.Id;
        }
    }
}
