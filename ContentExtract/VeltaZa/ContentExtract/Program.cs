/*
 * Extracts text from a file and writes it to standard output. It runs once from command-line
 * options, or in a loop that reads paths from standard input. Main passes its arguments to
 * ExtractAsync, which picks the mode by whether any arguments exist, and both modes hand the
 * extraction to ContentExtractApi.ReadContent.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.CommandLine.Parsing;
using VeltaZa.ContentExtract;
using System.CommandLine.NamingConventionBinder;

namespace VeltaZa.ContentExtract;

[Obfuscation(Exclude = true)]
public class ContentExtractorHostApp
{
    /// <summary>
    /// Written instead of text when extraction returns null or empty, so every input still gets a
    /// reply.
    /// </summary>
    const string NoData = "--NODATA---";

    [Obfuscation(Exclude = true)]
    public static async Task<int> ExtractAsync(params string[] args)
    {
        // 如果有任何参数，则走起动模式
        if (args != null && args.Length > 0)
        {
            return await InvokeAsync(args);
        }

        // 如果没有任何参数，则走命令行模式，每个输入一行
        var buffer = new char[4096];
        while (true)
        {
            // Each read of up to 4096 characters is used as one path exactly as read, with no
            // trimming or splitting on lines.
            var length = await Console.In.ReadAsync(buffer, 0, buffer.Length);
            // A zero-length read means input has ended, so the loop exits with code 0.
            if (length == 0)
                return 0;
            var inpath = new string(buffer, 0, length);
            var text = ReadContent(inpath);
            if (text != null && text.Length > 0)
                Console.Out.Write(text);
            else
                Console.Out.Write(NoData);
            // Flushing sends each reply through the pipe before the next path is read.
            await Console.Out.FlushAsync();
        }
    }

    static string ReadContent(string path)
    {
        return ContentExtractApi.ReadContent(path);
    }


    static async Task<int> InvokeAsync(string[] args)
    {
        var rootCommand = new RootCommand("Extract content from file.")
        {
             new Option<string>("--type", null),
             new Option<string>("--path", null),
             new Option<string>("--test", null)
        };

        // The handler's parameters bind by name to the three options. Any non-empty --test value
        // prints TestOK and returns 0 without extracting.
        rootCommand.Handler = CommandHandler.Create((string type, string path,string test) =>
        {
            if(!string.IsNullOrEmpty(test))
            {
                Console.WriteLine("TestOK");
                return 0;
            }

            // The API's code becomes the exit status, and content is printed only when it is
            // non-empty.
            var (content,code) = ContentExtractApi.ReadContent(type,path);
            if(!string.IsNullOrEmpty(content))
            {
                Console.WriteLine(content);
            }
            return code;
        });

        var code = await rootCommand.InvokeAsync(args);

        return code;
    }
}

/// <summary>
/// 全局文本提链类
/// </summary>
[Obfuscation(Exclude = true)]
public class Program
{
    /// <summary>
    /// Main 方法
    /// </summary>
    [Obfuscation(Exclude = true)]
    public static async Task<int> Main(params string[] args)
    {
        return await ContentExtractorHostApp.ExtractAsync(args);
    }
}
