/*
 * Carries the maximum fragment length and the split mode for splitting. Default is built once in
 * the static constructor with 256 and MaxLengthPreferred.
 */
namespace Priravio.Text.Split
{
    internal class SplitOption
    {
        public static readonly SplitOption Default;

        public SplitMode SplitMode
        {
            get;
            set;
        }

        public int MaxLength
        {
            get;
            set;
        }

        public SplitOption(int maxLength, SplitMode splitMode)
        {
            SplitMode = splitMode;
            MaxLength = maxLength;
        }

        static SplitOption()
        {
            Default = new SplitOption(256, SplitMode.MaxLengthPreferred);
        }
    }
}
