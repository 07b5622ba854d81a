namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 内容提取按文件类型分派; the kinds a search takes (<c>FileTypeExtensions.IsSearchable</c>): Text, Document, Pdf.
/// </summary>
internal enum FileType
{
	Other,
	Txt,
	Rtf,
	Htm,
	Doc,
	Docx,
	Wps,
	Ppt,
	Pptx,
	Pdf,
	Text,
	Document
}
