/*
 * An NLog layout renderer, used in layouts as "custom-exception", that writes the fixed text "End"
 * for one kind of exception message. For any other exception, or when there is none, it falls back
 * to the standard exception output.
 */
using NLog.LayoutRenderers;
using System;
using System.Text;

namespace VeltaZa.Backend.Startup
{
    [LayoutRenderer("custom-exception")]
    internal class CustomExceptionLayoutRenderer : ExceptionLayoutRenderer
    {
        protected override void Append(StringBuilder builder, NLog.LogEventInfo logEvent)
        {
            Exception exception = logEvent.Exception;
            if (exception != null && this.IsIndexFileError(exception))
            {
                builder.Append("End");
                return;
            }
            base.Append(builder, logEvent);
        }

        /// <summary>
        /// A message matches only when it starts with the first fixed fragment, ends with the
        /// second and contains the third.
        /// </summary>
        private bool IsIndexFileError(Exception exception)
        {
            string message = exception.Message;
            if (!message.StartsWith("此订"))
                return false;
            if (!message.EndsWith("设置"))
                return false;
            return message.Contains("索引文件");
        }
    }
}
