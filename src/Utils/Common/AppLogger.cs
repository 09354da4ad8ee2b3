using System;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Tạo Logger ghi ra Console
    /// </summary>
    public static class AppLogger
    {
        private static readonly ILoggerFactory Factory = LoggerFactory.Create(builder => builder.AddConsole());

        /// <summary>
        /// Tạo Logger cho một kiểu
        /// </summary>
        /// <param name="type">Kiểu ghi log</param>
        /// <returns>Logger ghi ra Console</returns>
        public static ILogger CreateLogger(Type type)
        {
            return Factory.CreateLogger(type);
        }
    }
}
