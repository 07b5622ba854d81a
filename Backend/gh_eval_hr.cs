using System;

#nullable enable

/// <summary>
/// A document with text content and properties.
/// </summary>
internal class ContentDocument : IDisposable, gh_eval_hx, gh_eval_hw
{
    private TextContent contentText;

    private gh_eval_hh properties;

    public TextContent ContentText
    {
        get => contentText;
        private set => contentText = value;
    }

    public gh_eval_hh Properties => properties;

    /// <summary>
    /// The content of the document.
    /// </summary>
    public string Content => ContentText.Value;

    public gh_eval_hv Metadata => properties.Metadata;

    public ContentDocument(TextContent content, gh_eval_hh? properties = null) {
        // Null content becomes an empty TextContent, so ContentText is never null.
        ContentText = content ?? TextContent.Create();
        // A fresh instance stands in for missing properties, so Metadata and Dispose can use it
        // directly.
        this.properties = properties ?? new gh_eval_hh();
    }

    public void SetContent(TextContent content) => ContentText = content ?? TextContent.Create();

    /// <summary>
    /// Sets the given string content.
    /// </summary>
    /// <param name="contentText">The content text to set.</param>
    public void SetContent(string contentText) => ContentText.SetValue(contentText);

    /// <summary>
    /// Properties passed in are owned by this document and disposed with it.
    /// </summary>
    public void Dispose() => properties.Dispose();
}
