/*
 * Names threads without throwing: the static overload targets the calling thread and forwards to
 * the extension, which reports failure as false.
 */
using System.Runtime.Versioning;

namespace VeltaZa.Backend.Library
{
    internal static class ThreadExtensions
    {
        /// <summary>
        /// 设置当前线程的名称
        /// </summary>
        public static bool SetThreadName(string name)
        {
            return Thread.CurrentThread.SetThreadName(name);
        }
        /// <summary>
        /// 设置指定线程的名称
        /// </summary>
        public static bool SetThreadName(this Thread thread, string name)
        {
            try
            {
                thread.Name = name;
                return true;
            }
            catch (Exception)
            {
                // Any exception from assigning Name becomes false instead of propagating.
                return false;
            }
        }
    }
}
