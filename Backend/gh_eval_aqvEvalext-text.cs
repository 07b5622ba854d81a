/// <summary>
/// Pulls plain text out of a PDF file by reading each page's content stream with PdfSharpCore and
/// walking the parsed objects recursively. The public entry opens the file read-only, feeds each
/// page's content to the type-dispatching overload and collects everything in one StringBuilder,
/// putting a line break between pages. Only the operands of the Tj and TJ show-text operators add
/// text. Numbers, names and comments add nothing, and strings are appended raw with no font
/// decoding.
/// </summary>
internal static class PdfTextExtractor
{
  /// <summary>
  /// Same walk as the public overload but with no length cap. Every page, including the last, is
  /// followed by a line break.
  /// </summary>
  private static string ExtractText(string path)
  {
    using (PdfSharpCore.Pdf.PdfDocument document = PdfSharpCore.Pdf.IO.PdfReader.Open(path, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.ReadOnly))
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      foreach (PdfSharpCore.Pdf.PdfPage page in document.Pages)
      {
        PdfTextExtractor.ExtractText(PdfSharpCore.Pdf.Content.ContentReader.ReadContent(page), stringBuilder);
        stringBuilder.AppendLine();
      }
      return stringBuilder.ToString();
    }
  }

  /// <summary>
  /// A maxLength of zero or below means no cap.
  /// </summary>
  public static string ExtractText(string path, int maxLength)
  {
    using (PdfSharpCore.Pdf.PdfDocument document = PdfSharpCore.Pdf.IO.PdfReader.Open(path, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.ReadOnly))
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(8192);
      foreach (PdfSharpCore.Pdf.PdfPage page in document.Pages)
      {
        PdfTextExtractor.ExtractText(PdfSharpCore.Pdf.Content.ContentReader.ReadContent(page), stringBuilder);
        // The cap is checked only after a whole page, so the result can run past maxLength. For
        // example, with maxLength 100, if page 2 brings the total from 60 to 150 characters, all
        // 150 are returned. An early return also skips that page's line break.
        if (maxLength > 0 && stringBuilder.Length > maxLength)
          return stringBuilder.ToString();
        stringBuilder.AppendLine();
      }
      return stringBuilder.ToString();
    }
  }

  /// <summary>
  /// Routes a content object to the overload for its runtime type. The checks run in the order
  /// written, and CArray is tested before CSequence so arrays take the array branch. Any type not
  /// listed throws NotImplementedException, which aborts extraction of the whole document.
  /// </summary>
  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CObject content, System.Text.StringBuilder target)
  {
    if (content is PdfSharpCore.Pdf.Content.Objects.CArray)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CArray) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CComment)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CComment) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CInteger)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CInteger) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CName)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CName) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CNumber)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CNumber) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.COperator)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.COperator) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CReal)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CReal) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CSequence)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CSequence) content, target);
    else if (content is PdfSharpCore.Pdf.Content.Objects.CString)
      PdfTextExtractor.ExtractText((PdfSharpCore.Pdf.Content.Objects.CString) content, target);
    else
      throw new System.NotImplementedException(content.GetType().AssemblyQualifiedName);
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CArray array, System.Text.StringBuilder target)
  {
    // The elements are walked as a sequence, so strings nested in a TJ array are picked up. The
    // numbers between them add nothing.
    foreach (PdfSharpCore.Pdf.Content.Objects.CObject element in (PdfSharpCore.Pdf.Content.Objects.CSequence) array)
      PdfTextExtractor.ExtractText(element, target);
  }

  /// <summary>
  /// Comments, integers, names and numbers carry no page text.
  /// </summary>
  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CComment comment, System.Text.StringBuilder target)
  {
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CInteger integer, System.Text.StringBuilder target)
  {
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CName name, System.Text.StringBuilder target)
  {
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CNumber number, System.Text.StringBuilder target)
  {
  }

  /// <summary>
  /// Other operators, along with their operands, are dropped entirely.
  /// </summary>
  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.COperator op, System.Text.StringBuilder target)
  {
    if (op.OpCode.OpCodeName != PdfSharpCore.Pdf.Content.Objects.OpCodeName.Tj && op.OpCode.OpCodeName != PdfSharpCore.Pdf.Content.Objects.OpCodeName.TJ)
      return;
    foreach (PdfSharpCore.Pdf.Content.Objects.CObject operand in op.Operands)
      PdfTextExtractor.ExtractText(operand, target);
    // Each show-text operator ends with a space. That comes on top of the space each non-empty
    // string already added, so words can end up separated by two spaces.
    target.Append(" ");
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CReal real, System.Text.StringBuilder target)
  {
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CSequence sequence, System.Text.StringBuilder target)
  {
    foreach (PdfSharpCore.Pdf.Content.Objects.CObject element in sequence)
      PdfTextExtractor.ExtractText(element, target);
  }

  public static void ExtractText(PdfSharpCore.Pdf.Content.Objects.CString text, System.Text.StringBuilder target)
  {
    string str = text.Value;
    target.Append(str);
    // An empty string adds no separator.
    if (str.Length > 0)
      target.Append(' ');
  }
}
