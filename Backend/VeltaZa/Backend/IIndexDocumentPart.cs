using Lucene.Net.Index;

namespace VeltaZa.Backend;

/// <summary>A part of a file's index document: the fields a resolved payload writes (e.g. the image tags' RecognitionTags fields).</summary>
internal interface IIndexDocumentPart
{
    IEnumerable<IIndexableField> Fields { get; }
}
