using System;

namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// One image model a source uses: the extension that supplies it and its model type.
    /// </summary>
    internal sealed record ImageClassificationType(string Extension, string ModelType)
    {
        public override string ToString() => Extension + ":" + ModelType;

        /// <summary>The model of a text "extension:modelType".</summary>
        public static ImageClassificationType Parse(string text)
        {
            ArgumentException.ThrowIfNullOrEmpty(text);
            var index = text.IndexOf(':');
            return index < 0 ? new ImageClassificationType(string.Empty, text) : new ImageClassificationType(text[..index], text[(index + 1)..]);
        }
    }
}
