/*
 * Defines how a note maps to a Lucene document: an Id field and a Content field, both stored text.
 * An entity's Id, a bare id or a stored document's Id field gives the note's key and the Term that
 * finds it in the index.
 */
using Lucene.Net.Documents;
using Lucene.Net.Index;

namespace VeltaZa.Backend.IndexService.LuceneLib.SearchWrapper {
    /// <summary>
    /// Note 的 索引字段定义
    /// </summary>
    internal class LuceneWrapperNote : LuceneEntityDefinition<string, ILuceneEntity> {
    
        
        public const string FieldIdName = "Id";

        public const string FieldContentName = "Content";


        /// <summary>
        /// GetKey(Document) and both GetKeyTerm overloads read this field by name, so it is the
        /// single field that identifies a note.
        /// </summary>
        public static readonly LuceneFieldInfo FieldId = new LuceneFieldInfo(FieldIdName, LuceneToolkitField.FieldType_TEXT_STORED);

        public static readonly LuceneFieldInfo FieldContent = new LuceneFieldInfo(FieldContentName, LuceneToolkitField.FieldType_TEXT_STORED);

        public LuceneWrapperNote() {
        }

        public string GetKey(ILuceneEntity entity) {
            return entity.Id;
        }

        public Term GetKeyTerm(ILuceneEntity entity) {
            return new Term(FieldId.Name, entity.Id);
        }

        /// <summary>
        /// Builds the same Term as the entity overload, from an id alone.
        /// </summary>
        public Term GetKeyTerm(string id) {
            return new Term(FieldId.Name, id);
        }

        /// <summary>
        /// Lucene's Document.Get yields null when the Id field is absent.
        /// </summary>
        public string GetKey(Document document)
        {
            return document.Get(FieldId.Name);
        }


        /// <summary>
        /// FieldInfos returns this same array instance on every call.
        /// </summary>
        private readonly LuceneFieldInfo[] fieldInfos = {
          FieldId, 
          FieldContent};

        /// <summary>
        /// 定义带索引的字段
        /// </summary>
        /// <returns></returns>
        public LuceneFieldInfo[] FieldInfos
        {
            get {
                return fieldInfos;
            }
        }
    }
}
