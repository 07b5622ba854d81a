/*
 * Gathers error, warning and debug items from an element and its child elements into a trace
 * object or a flat list, and builds component loggers. GetTraceObject and GetDebugs read the
 * element first and then each child from eval_ex, so the items keep that order. CollectTraces
 * sends the items from eval_et to Errors, from eval_es to Warnings and from eval_er to Debugs, all
 * through AddItems. The CreateLogger overloads get an ILogger through GetLogger and wrap it,
 * together with the element, the optional category or context and the factory, in eval_aen.
 */
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics.Trace;
using System;
using System.Collections.Generic;

internal class DiagnosticsHelper
{
    /// <summary>
    /// 获取对象追排信息
    /// </summary>
    public static TraceObject GetTraceObject(eval_akp element)
    {
        // The name is "Aggregate." plus the result of eval_eq, so a result of "Grid" gives
        // "Aggregate.Grid".
        TraceObject result = new TraceObject("Aggregate." + element.eval_eq(), default);

        CollectTraces(element, result);

        // When eval_ex returns null, the result holds only the element's own items.
        if (element.eval_ex() != default)
        {
            foreach (var child in element.eval_ex()) CollectTraces(child, result);
        }

        return result;
    }

    private static void CollectTraces(eval_akp element, TraceObject parent)
    {
        IList<eval_aks> warnings = default;

        IList<eval_aks> errors = default;

        IList<eval_aks> debugs = default;

        // A null source becomes a null list, which AddItems skips.
        errors = element.eval_et() is null ? null : element.eval_et().Items;

        warnings = element.eval_es() is null ? null : element.eval_es().Items;

        debugs = element.eval_er() is null ? null : element.eval_er().Items;

        AddItems(errors, parent.Errors);

        AddItems(warnings, parent.Warnings);

        AddItems(debugs, parent.Debugs);
    }

    public static List<eval_aks> GetDebugs(eval_akp element)
    {
        List<eval_aks> result = new List<eval_aks>();

        CollectDebugs(element, result);

        if (element.eval_ex() != default)
        {
            foreach (var child in element.eval_ex()) CollectDebugs(child, result);
        }

        return result;
    }

    private static void CollectDebugs(eval_akp element, List<eval_aks> result)
    {
        IList<eval_aks> list = default;

        list = element.eval_er() is null ? null : element.eval_er().Items;


        // Null or empty debug lists add nothing, so the result can be empty but is never null.
        if (list != default && list.Count > 0)
        {
            result.AddRange(list);
        }
    }

    /// <summary>
    /// 获取日志生成器
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <param name="element">组件</param>
    /// <param name="factory">日志生成器工厂</param>
    /// <returns>日志记录器</returns>
    public static eval_aen<T> CreateLogger<T>(T element, ILoggerFactory factory)
    {
        // The typed default makes overload resolution pick the context overload instead of the
        // string overload.
        return CreateLogger(element, default(eval_ak1), factory);
    }

    /// <summary>
    /// 获取日志记录器
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <param name="element">组件</param>
    /// <param name="context">上下文</param>
    /// <param name="factory">日志记录器工厂</param>
    /// <returns>日志记录器</returns>
    public static eval_aen<T> CreateLogger<T>(T element, eval_ak1 context, ILoggerFactory factory)
    {
        var logger = GetLogger<T>(factory);

        return new eval_aen<T>(element, null, null, 0, null, context, factory, logger);
    }

    /// <summary>
    /// 获取日志记录器
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <param name="element">组件</param>
    /// <param name="category">类别</param>
    /// <param name="factory">日志记录器工厂</param>
    /// <returns>日志记录器</returns>
    public static eval_aen<T> CreateLogger<T>(T element, string category, ILoggerFactory factory)
    {
        var logger = GetLogger<T>(factory, category);

        return new eval_aen<T>(element, category, null, 0, null, null, factory, logger);
    }

    internal static ILogger GetLogger(Type logCategoryType, ILoggerFactory factory)
    {
        return eval_ak6.eval_a(logCategoryType, factory);
    }

    internal static ILogger<T> GetLogger<T>(ILoggerFactory factory)
    {
        return eval_ak6.eval_a<T>(factory);
    }

    internal static ILogger<T> GetLogger<T>(ILoggerFactory factory, string category)
    {
        // Joining the result of eval_a<T> and the category with "_" gives each category of the
        // same T its own key.
        var key = eval_ak6.eval_a<T>() + "_" + category;

        return eval_ak6.eval_a<T>(factory, key);
    }

    public static string CreateUniqueName(Type type)
    {
        // The "N" format gives 32 hex digits without hyphens, so every call returns a different
        // "TypeName.<hex>" name.
        return type.Name + "." + Guid.NewGuid().ToString("N");
    }

    internal static void AddItems(IList<eval_aks> items, TraceCollection collection)
    {
        // A null or empty list leaves the collection unchanged.
        if (items != default && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++) collection.a(items[i]);
        }
    }
}
