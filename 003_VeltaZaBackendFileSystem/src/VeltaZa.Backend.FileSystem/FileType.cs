namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 内容提取按文件类型分派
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
