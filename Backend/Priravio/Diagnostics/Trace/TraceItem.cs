using System;

namespace Priravio.Diagnostics.Trace
{
    [Serializable]
    class TraceItem
    {
        public readonly string text;
        public readonly Exception exception;
        public readonly string info;

        public TraceItem(string text) : this(text, null, null)
        {
        }

        public TraceItem(Exception exception) : this(null, exception, null)
        {
        }

        public TraceItem(string text, Exception exception, string info)
        {
            this.text = text;
            this.exception = exception;
            this.info = info;
        }

        public string Message => string.IsNullOrEmpty(this.text) ? this.exception?.Message : this.text;
    }
}
