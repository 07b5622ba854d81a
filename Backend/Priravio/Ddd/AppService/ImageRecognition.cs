using System;

namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// 图片识别: whether images are tagged while their content is resolved, from which score a tag counts, and by which models.
    /// </summary>
    internal class ImageRecognition
    {
        public bool Enabled { get; set; }

        public float? Threshold { get; set; }

        public ImageClassificationType[] ModelTypes { get; set; }
    }
}
