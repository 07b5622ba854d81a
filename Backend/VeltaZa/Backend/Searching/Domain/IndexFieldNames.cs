/*
 * Holds string constants that name the fields of index documents, so code writing the index and
 * code reading it use the same names, plus a static list of default search fields.
 */
namespace VeltaZa.Backend.Searching.Domain
{
    internal class IndexFieldNames
    {
        public const string Id = "Id";

        public const string SourceId = "SourceId";

        public const string Directory = "Directory";

        public const string Extension = "Extension";

        public const string Name = "Name";

        public const string NamePinyin = "NamePinyin";

        public const string NamePinyinAcronym = "NamePinyinAcronym";

        public const string Path = "Path";

        public const string PathPinyin = "PathPinyin";

        public const string PathPinyinAcronym = "PathPinyinAcronym";

        public const string FileType = "FileType";

        public const string Content = "Content";

        public const string CreatedAtUtc = "CreatedAtUtc";

        public const string LastWriteAtUtc = "LastWriteAtUtc";

        public const string LastAccessAtUtc = "LastAccessAtUtc";

        public const string Size = "Size";

        public const string Flags = "Flags";

        public const string RecognitionTags = "RecognitionTags";

        /// <summary>
        /// Unlike their constant names, the stored names put an underscore before the suffix, so
        /// refer to these fields through the constants.
        /// </summary>
        public const string RecognitionTagsRaw = "RecognitionTags_Raw";

        public const string RecognitionTagsToken = "RecognitionTags_Token";

        public const string RecognitionTagsEmbedding = "RecognitionTags_Embedding";

        public const string FaceRecognitionFaceId = "FaceRecognition_FaceId";

        public static string[] DefaultSearchFields;
        static IndexFieldNames()
        {
            // These literals copy the Path and Content values, so renaming either constant leaves
            // this list pointing at the old field name.
            string[] fields = new string[2]
            {
            "Path",
            "Content"
            };
            DefaultSearchFields = fields;
        }
    }

}
