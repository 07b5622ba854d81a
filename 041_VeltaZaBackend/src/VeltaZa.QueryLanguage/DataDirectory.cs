using System;
using System.IO;
using VeltaZa.Common;

namespace VeltaZa.QueryLanguage
{
    [System.Diagnostics.DebuggerDisplay("Name={BaseDirectory},Version={Version}")]
    internal class DataDirectory : IDataDirectory
    {
        public static readonly string eval_a = "4.0";

        public string eval_d { get; set; }

        public DataDirectory(string baseDir)
        {
            eval_bj(baseDir ?? throw new ArgumentNullException("baseDir"));
            eval_d = eval_a;
            eval_bl(baseDir);
        }

        public string eval_bi { get; private set; }

        public void eval_bj(string value)
        {
            eval_bi = value;
        }

        public string eval_bk { get; private set; }
        public void eval_bl(string value)
        {
            eval_bk = value;
        }

        public string eval_bm(string name, double value)
        {
            return Path.Combine(eval_bk, name, StringExtensions.ToInvariantString<double>(value));
        }
    }
}
