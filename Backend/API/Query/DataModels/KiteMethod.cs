using System;
namespace API.Query.DataModels
{
    /// <summary>
    /// 风筝服务的参数检查
    /// </summary>
    public static class KiteMethod
    {
        /// <summary>
        /// 日期未设置（默认值）时抛出异常，否则返回该日期
        /// </summary>
        public static DateTime NoNullDateTime(DateTime value, string name)
        {
            if (value == default)
                throw new ArgumentNullException(name);
            return value;
        }
    }
}
