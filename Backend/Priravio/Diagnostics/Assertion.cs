/*
 * Provides runtime checks whose failure messages include the caller's expression text, member
 * name, file and line, all filled in by the compiler through caller-info attributes. Condition
 * checks funnel into AssertCore, which breaks into an attached debugger before throwing
 * InvalidOperationException. NotNull follows the same pattern but throws ArgumentException and
 * hands back the checked value. Calls to DebugIf and Debug, including evaluation of their
 * arguments, are removed from builds without the DEBUG symbol. DoesNotReturnIf and NotNull tell
 * the nullable analyzer that the checked condition holds after a successful call.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Priravio.Diagnostics;

public class Assertion
{
    /// <summary>
    /// Returns true whenever it returns at all, so it can sit inside a boolean expression; a false
    /// condition throws instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool Is([DoesNotReturnIf(false)] bool condition, string? message = null, [CallerArgumentExpression(nameof(condition))] string? expression = null,
        [CallerMemberName] string? memberName = null, [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        AssertCore(condition, message, expression, memberName, sourceFilePath, sourceLineNumber);
        return true;
    }

    /// <summary>
    /// Checks condition only when conditionIf is true, and only in DEBUG builds.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [Conditional("DEBUG"), DebuggerStepThrough]
    public static void DebugIf([DoesNotReturnIf(false)] bool conditionIf, [DoesNotReturnIf(false)] bool condition, string? message = null, [CallerArgumentExpression(nameof(condition))] string? expression = null,
        [CallerMemberName] string? memberName = null, [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        if (!conditionIf) return;
        AssertCore(condition, message, expression, memberName, sourceFilePath, sourceLineNumber);
    }

    /// <summary>
    /// Removed entirely without DEBUG, so the program must not depend on side effects in the
    /// condition expression.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [Conditional("DEBUG"), DebuggerStepThrough]
    public static void Debug([DoesNotReturnIf(false)] bool condition, string? message = null, [CallerArgumentExpression(nameof(condition))] string? expression = null,
        [CallerMemberName] string? memberName = null, [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        AssertCore(condition, message, expression, memberName, sourceFilePath, sourceLineNumber);
    }

    /// <summary>
    /// Returns the value unchanged when it is non-null, so a call can be used inline in an
    /// assignment.
    /// </summary>
    [return: NotNull]
    public static T NotNull<T>([NotNull] T? value, string? message = null, [CallerArgumentExpression(nameof(value))] string? expression = null,
        [CallerMemberName] string? memberName = null, [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        if (value is null)
        {
            var errorText = $"Check NotNull failed: " +
                            GetMessage(message, expression, memberName, sourceFilePath, sourceLineNumber);

            if (Debugger.IsAttached) Debugger.Break();
            // The calling member's name is passed as the exception's parameter name.
            throw new ArgumentException(errorText, memberName);
        }

        return value;
    }

    /// <summary>
    /// Same as DebugIf but kept in every build configuration.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AssertIf([DoesNotReturnIf(false)] bool conditionIf, [DoesNotReturnIf(false)] bool condition, string? message = null, [CallerArgumentExpression(nameof(condition))] string? expression = null, [CallerMemberName] string? memberName = null,
        [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        if (!conditionIf) return;
        AssertCore(condition, message, expression, memberName, sourceFilePath, sourceLineNumber);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Assert([DoesNotReturnIf(false)] bool condition, string? message = null, [CallerArgumentExpression(nameof(condition))] string? expression = null, [CallerMemberName] string? memberName = null, [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        => AssertCore(condition, message, expression, memberName, sourceFilePath, sourceLineNumber);

    /// <summary>
    /// Public so helpers that captured caller information themselves can pass it through unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AssertCore([DoesNotReturnIf(false)] bool condition, string? message = null, string? expression = null, string? memberName = null, string? sourceFilePath = "", int sourceLineNumber = 0)
    {
        if (!condition)
        {
            string errorText = "Assertion failed: " +
                               GetMessage(message, expression, memberName, sourceFilePath, sourceLineNumber);

            // Breaking before the throw stops the debugger at the failing check while the caller's
            // state is still on the stack.
            if (Debugger.IsAttached) Debugger.Break();
            throw new InvalidOperationException(errorText);
        }
    }

    private static string GetMessage(string? message, string? expression, string? memberName, string? sourceFilePath, int sourceLineNumber)
    {
        if (message is not null)
            return $"{message}\r\n" +
                   $"\t{memberName}() -> {expression}\r\n" +
                   $"\tat {sourceFilePath}:{sourceLineNumber}";

        return $"{memberName}() -> {expression}\r\n" +
               $"\tat {sourceFilePath}:{sourceLineNumber}";
    }
    public static void Fail(string message, [CallerMemberName] string? info = null
        , [CallerFilePath] string? sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
    {
        // Always throws, without the debugger break that AssertCore performs; info holds the
        // calling member's name.
        throw new InvalidOperationException($"Assertion failed: {info} {message}, at {sourceFilePath}:{sourceLineNumber}");
    }
}
