/*
 * Declares the fixed set of searchable record fields. Each field is named after its own member
 * through nameof and carries the mode that decides how its text is analyzed: plain, full pinyin or
 * pinyin initials. Name and path each come in all three forms, so one query can match the
 * characters, the spelled-out pinyin or just the initials. The group properties bundle these
 * fields for different kinds of search.
 */
namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// 索引字段集合.
    /// </summary>
    internal class RecordFields
    {
        /// <summary>
        /// 目录层级字段.
        /// </summary>
        public static readonly RecordField Directory = new RecordField(nameof(Directory), FieldIndexMode.Analyzed);

        /// <summary>
        /// 名字字段(分词索引).
        /// </summary>
        public static readonly RecordField Name = new RecordField(nameof(Name), FieldIndexMode.Analyzed);

        /// <summary>
        ///  名字拼音首字母字段.
        /// </summary>
        public static readonly RecordField NamePinyinAcronym = new RecordField(nameof(NamePinyinAcronym), FieldIndexMode.AnalyzedPinYinAcronym);

        /// <summary>
        /// 名字拼音字段.
        /// </summary>
        public static readonly RecordField NamePinyin = new RecordField(nameof(NamePinyin), FieldIndexMode.AnalyzedPinYin);

        /// <summary>
        /// 路径字段(分词索引).
        /// </summary>
        public static readonly RecordField Path = new RecordField(nameof(Path), FieldIndexMode.Analyzed);

        /// <summary>
        /// 路径拼音首字母字段(分词索引).
        /// </summary>
        public static readonly RecordField PathPinyinAcronym = new RecordField(nameof(PathPinyinAcronym), FieldIndexMode.AnalyzedPinYinAcronym);

        /// <summary>
        /// 路径拼音全拼字段(分词索引).
        /// </summary>
        public static readonly RecordField PathPinyin = new RecordField(nameof(PathPinyin), FieldIndexMode.AnalyzedPinYin);

        /// <summary>
        /// 内容字段(分词索引).
        /// </summary>
        public static readonly RecordField Content = new RecordField(nameof(Content), FieldIndexMode.Analyzed);

        /// <summary>
        /// 识别的标签.
        /// </summary>
        public static readonly RecordField RecognitionTags_Raw = new RecordField(nameof(RecognitionTags_Raw), FieldIndexMode.Analyzed);

        /// <summary>
        /// 人脸识别Id.
        /// </summary>
        public static readonly RecordField FaceRecognition_FaceId = new RecordField(nameof(FaceRecognition_FaceId), FieldIndexMode.Analyzed);

        /// <summary>
        /// Static initializers run in textual order, so this array must stay below the fields it
        /// lists, or its elements would be null. It is built once and shared, while each group
        /// below builds a new array on every access.
        /// </summary>
        public static readonly RecordField[] AllFields = new RecordField[] { Name, Directory, Path, NamePinyin, NamePinyinAcronym, PathPinyin, PathPinyinAcronym, Content, RecognitionTags_Raw, FaceRecognition_FaceId };

        /// <summary>
        /// Searches a name by characters, full pinyin and initials.
        /// </summary>
        public static RecordField[] NameFields => new RecordField[] { Name, NamePinyin, NamePinyinAcronym };

        public static RecordField[] PathFields => new RecordField[] { Path, PathPinyin, PathPinyinAcronym };

        /// <summary>
        /// Only the plain path and content, without the pinyin path variants.
        /// </summary>
        public static RecordField[] PathContentFields => new RecordField[] { Path, Content };

        /// <summary>
        /// Holds the first seven entries of AllFields, leaving out Content, RecognitionTags_Raw and
        /// FaceRecognition_FaceId.
        /// </summary>
        public static RecordField[] NameAndPathFields => new RecordField[] { Name, Directory, Path, NamePinyin, NamePinyinAcronym, PathPinyin, PathPinyinAcronym };

        public static RecordField[] ContentFields => new RecordField[] { Content };

        /// <summary>
        /// FaceRecognition_FaceId belongs to no group here, so of these arrays only AllFields
        /// includes it.
        /// </summary>
        public static RecordField[] RecognitionTagFields => new RecordField[] { RecognitionTags_Raw };
    }
}
