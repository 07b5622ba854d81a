/*
 * Redirects console output and error at startup to a log file named by the ConsoleOutputRedirect
 * setting, or LastRun.log by default, inside a Log folder under the application root path. Both
 * console writers are replaced with DoubleWriter instances, each wrapping the previous writer and
 * one shared file StreamWriter.
 */
using Priravio.Configurations.Configuration;
using System;
using System.IO;
using Microsoft.Extensions.Configuration;
using System.Runtime.CompilerServices;
using Priravio.Startup.Startup.Configuration;

namespace Priravio.Startup
{
    internal static class 启动日志
    {
        public static void 初始化启动日志(IConfigurationRoot configurationRoot,启动配置 config)
        {
            string consoleOutputRedirect = configurationRoot.GetValue<string>("ConsoleOutputRedirect");
            if (consoleOutputRedirect == null)
            {
                consoleOutputRedirect = "LastRun.log";
            }
            if (consoleOutputRedirect == null)
            {
                return;
            }
            string logRelativeDir = "Log";
            string dirPath = Path.Combine(config.ApplicationRootPath, logRelativeDir);
            
            string fileName = consoleOutputRedirect;
            // A relative name is placed under the Log folder, so root /app and run.txt give
            // /app/Log/run.txt. A rooted name is used unchanged, but the Log folder is still
            // created.
            if (!Path.IsPathRooted(consoleOutputRedirect))
            {
                fileName = Path.Combine(dirPath, consoleOutputRedirect);    
            }
            FileInfo file = new FileInfo(fileName);
            
            bool dirNotExist = !Directory.Exists(dirPath);

            // The old file must be deleted first because FileMode.CreateNew below throws if the
            // file already exists.
            if (file != null && file.Exists)
            {
                file.Delete();
            }
            if (dirNotExist)
            {
                Directory.CreateDirectory(dirPath);
            }
            try
            {
                // 重定向标准输出到文本文件
                var lastStandardOut = Console.Out;
                var fileStream = new FileStream(fileName!, FileMode.CreateNew);
                var streamWriter = new StreamWriter(fileStream);
                var standardOut = new DoubleWriter(lastStandardOut, streamWriter);
                Console.SetOut(standardOut);

                // 重定向标准错误输出到文本文件
                var lastStandardError = Console.Error;
                var standardError = new DoubleWriter(lastStandardError, streamWriter);
                Console.SetError(standardError);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }

}
