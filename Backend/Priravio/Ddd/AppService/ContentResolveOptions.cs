/*
 * Holds the settings for resolving a file's content: cache bypass, OCR, archive inner names and
 * contents, optional filters, image, face and semantic recognition, empty-line stripping and a
 * time limit. Helper methods combine the nullable recognition objects into yes/no answers, and a
 * null object counts as switched off. Preset instances are static fields, so every caller shares
 * them. The hand-written region gives record-style behaviour: value equality over all twelve
 * properties, a matching hash, ToString and a shallow Clone.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Serialization;
using Priravio.Exceptions;



namespace Priravio.Ddd.AppService

{
    /// <summary>
    /// Mutable options class; equality depends on the current property values, so an instance
    /// should not be changed while it is used as a dictionary or set key.
    /// </summary>
    internal class ContentResolveOptions : IEquatable<ContentResolveOptions>
    {
#pragma warning disable CS1591
        public bool IgnoreCache { get; set; } = false;
        public bool UseOcr { get; set; } = false;

        /// <summary>
        /// 提取压缩包内文件名
        /// </summary>
        public bool ExtractArchiveInnerFileName { get; set; } = false;

        /// <summary>
        /// 提取压缩包内文件内容
        /// </summary>
        public bool ExtractArchiveInnerFileContent { get; set; } = false;


        /// <summary>
        /// These reference-typed settings default to null, and the helper methods below treat a
        /// null recognition or semantic object as disabled.
        /// </summary>
        public TextLengthFilter TextLengthFilter { get; set; } = null;
        public FileSizeFilter FileSizeFilter { get; set; } = null;

        public ImageRecognition ImageRecognition { get; set; } = null;

        public FaceRecognition FaceRecognition { get; set; } = null;
        public FileSemantic FileSemantic { get; set; } = null;

        public bool ImageRecognitionEnabled()
        {
            // A null ImageRecognition gives null through ?. and then false through ??, so callers
            // never need their own null check.
            return this.ImageRecognition?.Enabled ?? false;
        }

        public bool FaceRecognitionEnabled()
        {
            return this.FaceRecognition?.Enabled ?? false;
        }

        /// <summary>
        /// True when either recognition is on, e.g. ImageRecognition null and
        /// FaceRecognition.Enabled true gives false || true = true.
        /// </summary>
        public bool RequireImageText()
        {
            return this.ImageRecognitionEnabled() || this.FaceRecognitionEnabled();
        }

        /// <summary>
        /// Enabled image recognition forces name-level semantics even when FileSemantic is null or
        /// disabled. Example: FileSemantic { Enabled = true, Name = false } with image recognition
        /// off returns false, and with it on returns true.
        /// </summary>
        public bool FileSemanticNameOnly()
        {
            if (this.FileSemantic == null)
            {
                return this.ImageRecognitionEnabled();
            }
            else
            {
                if (this.FileSemantic.Enabled == false)
                {
                    return this.ImageRecognitionEnabled();
                }
                else
                {
                    return this.FileSemantic.Name || this.ImageRecognitionEnabled();
                }
            }
        }

        /// <summary>
        /// Unlike FileSemanticNameOnly, image recognition has no effect here; content semantics
        /// need FileSemantic to be present, enabled and to have Content set.
        /// </summary>
        public bool FileSemanticContent()
        {
            if (this.FileSemantic == null)
            {
                return false;
            }
            else
            {
                if (this.FileSemantic.Enabled == false)
                {
                    return false;
                }
                else
                {
                    return this.FileSemantic.Content;
                }
            }
        }

        /// <summary>
        /// True if either the name path or the content path above wants semantic processing.
        /// </summary>
        public bool FileSemanticRequired()
        {
            return this.FileSemanticNameOnly() || this.FileSemanticContent();
        }



        /// <summary>
        /// An expression-bodied property, so each read builds a new instance that the caller may
        /// change freely. Its values match the constructor defaults, so FastDefault == Default is
        /// true through value equality, though they are different objects.
        /// </summary>
        public static ContentResolveOptions FastDefault => new ContentResolveOptions()
        {
            StripEmptyLines = true,
        };

        /// <summary>
        /// readonly fixes only the reference; the properties stay settable, so changing Default
        /// changes it for every user. Clone it before adjusting.
        /// </summary>
        public static readonly ContentResolveOptions Default = new ContentResolveOptions()
        {
            UseOcr = false,
            StripEmptyLines = true,
        };

        public static readonly ContentResolveOptions DefaultWithOCR = new ContentResolveOptions()
        {
            UseOcr = true,
            StripEmptyLines = true,
        };

        /// <summary>
        /// Same as Default except the time limit is 30 seconds instead of the 60-second default.
        /// </summary>
        public static readonly ContentResolveOptions ResolveTimeout_30S = new ContentResolveOptions()
        {
            UseOcr = false,
            StripEmptyLines = true,
            ResolveTimeout = TimeSpan.FromSeconds(30),
        };

        /// <summary>
        /// Static initializers run in textual order, so ResolveTimeout_30S must be declared above
        /// this alias or the alias would be null. Both names then refer to the same object.
        /// </summary>
        [Obsolete("改名ResolveTimeout_30S")]
        public static readonly ContentResolveOptions _5SStripEmptyLinesDefaultOptions=ResolveTimeout_30S;

        /// <summary>
        /// Copies the alias above, so this name also points to the ResolveTimeout_30S instance and
        /// depends on that field being declared first.
        /// </summary>
        [Obsolete("改名ResolveTimeout_30S")]
        public static readonly ContentResolveOptions _5SStripEmptyLinesDefaultOptionsWithOutOCR = _5SStripEmptyLinesDefaultOptions;

        /// <summary>
        /// Differs from DefaultWithOCR only by also extracting file names from inside archives.
        /// </summary>
        public static readonly ContentResolveOptions WithOCR = new ContentResolveOptions()
        {
            UseOcr = true,
            StripEmptyLines = true,
            ExtractArchiveInnerFileName = true,
        };

        public bool StripEmptyLines { get; set; } = true;

        public bool ResolveOnlyReadableText { get; set; } = true;//无法读取的乱编码（些许出现，可能需要OCR）也有索引文档中却没有图片，这些文档搜索时无法查看

        /// <summary>
        /// 如果总耗费时间超过此时间认为错误
        /// </summary>
        public TimeSpan ResolveTimeout { get; set; } = TimeSpan.FromSeconds(60);









        #region  样板代码
        /// <summary>
        /// A derived class would override this with its own type, so Equals returns false between a
        /// base and a derived instance even when all properties match.
        /// </summary>
        protected virtual Type EqualityContract => typeof(ContentResolveOptions);

        /// <summary>
        /// Produces e.g. "ContentResolveOptions { IgnoreCache = False, UseOcr = False, ...
        /// ResolveTimeout = 00:01:00 }". PrintMembers always returns true, so the space before '}'
        /// is always added.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append("ContentResolveOptions");
            sb.Append(" { ");
            if (this.PrintMembers(sb))
            {
                sb.Append(' ');
            }
            sb.Append('}');

            return sb.ToString();
        }

        protected virtual bool PrintMembers(StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack if
            // nested ToString calls recurse too deeply.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("IgnoreCache = ");
            builder.Append(this.IgnoreCache.ToString());
            builder.Append(", UseOcr = ");
            builder.Append(this.UseOcr.ToString());
            builder.Append(", ExtractArchiveInnerFileName = ");
            builder.Append(this.ExtractArchiveInnerFileName.ToString());
            builder.Append(", ExtractArchiveInnerFileContent = ");
            builder.Append(this.ExtractArchiveInnerFileContent.ToString());
            builder.Append(", TextLengthFilter = ");
            // Append(object) calls the nested object's ToString, and a null value appends nothing,
            // giving "TextLengthFilter = ,".
            builder.Append(TextLengthFilter);
            builder.Append(", FileSizeFilter = ");
            builder.Append(FileSizeFilter);
            builder.Append(", ImageRecognition = ");
            builder.Append(ImageRecognition);
            builder.Append(", FaceRecognition = ");
            builder.Append(FaceRecognition);
            builder.Append(", FileSemantic = ");
            builder.Append(FileSemantic);
            builder.Append(", StripEmptyLines = ");
            builder.Append(this.StripEmptyLines.ToString());
            builder.Append(", ResolveOnlyReadableText = ");
            builder.Append(this.ResolveOnlyReadableText.ToString());
            builder.Append(", ResolveTimeout = ");
            builder.Append(this.ResolveTimeout.ToString());
            return true;
        }

        public static bool operator !=(ContentResolveOptions? left, ContentResolveOptions? right) => !(left == right);

        /// <summary>
        /// The reference check covers both sides null (true). A null left with a non-null right
        /// falls through to false, so Equals is never called on null.
        /// </summary>
        public static bool operator ==(ContentResolveOptions? left, ContentResolveOptions? right) => (object)left == (object)right || ((object)left != null && left.Equals(right));

        public override int GetHashCode()
        {
            // Combines the EqualityContract hash with each property, in the same order as Equals,
            // using the multiplier -1521134295. This relies on int overflow wrapping, as in C#'s
            // default unchecked context. A property added to Equals must be added here too, so
            // that equal objects hash alike.
            return (((((((((((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.IgnoreCache)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.UseOcr)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.ExtractArchiveInnerFileName)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.ExtractArchiveInnerFileContent)) * -1521134295 + EqualityComparer<TextLengthFilter>.Default.GetHashCode(this.TextLengthFilter)) * -1521134295 + EqualityComparer<FileSizeFilter>.Default.GetHashCode(this.FileSizeFilter)) * -1521134295 + EqualityComparer<ImageRecognition>.Default.GetHashCode(this.ImageRecognition)) * -1521134295 + EqualityComparer<FaceRecognition>.Default.GetHashCode(this.FaceRecognition)) * -1521134295 + EqualityComparer<FileSemantic>.Default.GetHashCode(this.FileSemantic)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.StripEmptyLines)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.ResolveOnlyReadableText)) * -1521134295 + EqualityComparer<TimeSpan>.Default.GetHashCode(this.ResolveTimeout);
        }

        public override bool Equals(object? obj)
        {
            // as gives null for any other type, and Equals(null) returns false.
            return this.Equals(obj as ContentResolveOptions);
        }

        public virtual bool Equals(ContentResolveOptions? other)
        {
            if ((object)this == other)
            {
                return true;
            }

            if ((object)this == null || other == null)
                return false;
            // Makes equality symmetric across a class hierarchy: both sides must report the same
            // runtime contract type.
            if (!(this.EqualityContract == other.EqualityContract))
            {
                return false;
            }
            if (!EqualityComparer<bool>.Default.Equals(this.IgnoreCache, other.IgnoreCache))
            {
                return false;
            }
            if (!EqualityComparer<bool>.Default.Equals(this.UseOcr, other.UseOcr))
            {
                return false;
            }
            if (!EqualityComparer<bool>.Default.Equals(this.ExtractArchiveInnerFileName, other.ExtractArchiveInnerFileName))
            {
                return false;
            }
            if (!EqualityComparer<bool>.Default.Equals(this.ExtractArchiveInnerFileContent, other.ExtractArchiveInnerFileContent))
            {
                return false;
            }
            // Nested objects are compared through EqualityComparer<T>.Default, so their own Equals
            // decides; two nulls count as equal.
            if (!EqualityComparer<TextLengthFilter>.Default.Equals(this.TextLengthFilter, other.TextLengthFilter))
            {
                return false;
            }
            if (!EqualityComparer<FileSizeFilter>.Default.Equals(this.FileSizeFilter, other.FileSizeFilter))
            {
                return false;
            }
            if (!EqualityComparer<ImageRecognition>.Default.Equals(this.ImageRecognition, other.ImageRecognition))
            {
                return false;
            }
            if (!EqualityComparer<FaceRecognition>.Default.Equals(this.FaceRecognition, other.FaceRecognition))
            {
                return false;
            }
            if (!EqualityComparer<FileSemantic>.Default.Equals(this.FileSemantic, other.FileSemantic))
            {
                return false;
            }
            if (!EqualityComparer<bool>.Default.Equals(this.StripEmptyLines, other.StripEmptyLines))
            {
                return false;
            }
            if (!EqualityComparer<bool>.Default.Equals(this.ResolveOnlyReadableText, other.ResolveOnlyReadableText))
            {
                return false;
            }
            if (!EqualityComparer<TimeSpan>.Default.Equals(this.ResolveTimeout, other.ResolveTimeout))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A shallow copy: the filter and recognition objects are shared with the original, not
        /// duplicated.
        /// </summary>
        public virtual ContentResolveOptions Clone()
        {
            return new ContentResolveOptions(this);
        }

        /// <summary>
        /// Protected so a derived class can chain to it from its own Clone. Every property must be
        /// copied here, or clones would silently fall back to the default values.
        /// </summary>
        protected ContentResolveOptions(ContentResolveOptions original)
        {
            this.IgnoreCache = original.IgnoreCache;
            this.UseOcr = original.UseOcr;
            this.ExtractArchiveInnerFileName = original.ExtractArchiveInnerFileName;
            this.ExtractArchiveInnerFileContent = original.ExtractArchiveInnerFileContent;
            this.TextLengthFilter = original.TextLengthFilter;
            this.FileSizeFilter = original.FileSizeFilter;
            this.ImageRecognition = original.ImageRecognition;
            this.FaceRecognition = original.FaceRecognition;
            this.FileSemantic = original.FileSemantic;
            this.StripEmptyLines = original.StripEmptyLines;
            this.ResolveOnlyReadableText = original.ResolveOnlyReadableText;
            this.ResolveTimeout = original.ResolveTimeout;
        }

        /// <summary>
        /// Required because declaring the copy constructor removes the implicit parameterless one,
        /// which the preset initializers above rely on.
        /// </summary>
        public ContentResolveOptions()
        {
        }

        #endregion soft
    }
}
