/*
 * Helpers that attach an ISession accessor resolved from the container to a scope object, plus
 * AddRange overloads that push items one by one into an eval_amm collection through mq. Every
 * overload returns early on null input, and the IList overload hands List instances to the List
 * overload.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using NHibernate;

internal static class DataExtensions
{
    public static IDisposable BeginSessionScope<T>(eval_ak1 container, T scope) where T : eval_aml, eval_amj
    {
        // GetRequiredService throws when no accessor is registered, so a missing registration
        // fails here before the scope is touched.
        eval_aes<ISession> sessionAccessor = container.eval_h4().GetRequiredService<eval_aes<ISession>>();
        ((eval_aet)scope.eval_ma()).a(sessionAccessor);
        // The returned object wraps a callback that passes a null ISession to e1 on the scope's
        // eval_ma result.
        return new eval_ae8(() => ((eval_aes<ISession>)scope.eval_ma()).e1((ISession)null));
    }

    public static void AddRange<T>(this eval_amm<T> collection, IEnumerable<T> items) where T : class
    {
        if (items == null)
        {
            return;
        }

        foreach (T item in items)
        {
            collection.mq(item);
        }
    }

    public static void AddRange<T>(this eval_amm<T> collection, IList<T> items) where T : class
    {
        // A List argument goes to the List overload; a null argument fails this match and is
        // caught by the check below.
        if (items is List<T> list)
        {
            collection.AddRange(list);
            return;
        }

        if (items == null || items.Count == 0)
        {
            return;
        }

        for (int index = 0; index < items.Count; index++)
        {
            collection.mq(items[index]);
        }
    }

    public static void AddRange<T>(this eval_amm<T> collection, List<T> items) where T : class
    {
        if (items == null || items.Count == 0)
        {
            return;
        }

        for (int index = 0; index < items.Count; index++)
        {
            collection.mq(items[index]);
        }
    }

    public static void AddRange<T>(this eval_amm<T> collection, T[] items) where T : class
    {
        if (items == null || items.Length == 0)
        {
            return;
        }

        for (int index = 0; index < items.Length; index++)
        {
            collection.mq(items[index]);
        }
    }
}
