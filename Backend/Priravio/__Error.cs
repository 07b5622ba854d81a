/*
 * Extension helpers for IError: one finds the IError registered for the type whose method threw an
 * exception, and the Enter overloads indent under a subject while tracing is enabled and return a
 * handle that undoes it.
 */
using System.Diagnostics;

namespace Priravio;

internal static class DebuggerExtensions
{
    private static readonly Type ThisType = typeof( DebuggerExtensions );

    public static IError? GetErrorOrDefault( this Exception exception )
    {
        // TargetSite or its declaring type may be null, for example for dynamic methods, so the
        // lookup is skipped and null returned.
        var method = exception.TargetSite;
        if ( method != null && method.DeclaringType != null )
        {
            return ErrorLocator.Get( method.DeclaringType );
        }

        return null;
    }

    public static IDisposable Enter( this IError self, object? subject )
    {
        if ( subject is null )
        {
            // The cast selects the string overload; without it the call would resolve back to this
            // object overload.
            return self.Enter( (string?) null );
        }

        return self.Enter( subject.ToString() );
    }

    public static IDisposable Enter( this IError self, string? subject )
    {
        if ( self.IsEnabled )
        {
            // This class is passed to GetSender first; the returned type is handed back only when
            // it differs.
            var sender = self.GetSender( ThisType );
            self.Indent( subject );

            if ( sender != ThisType )
            {
                self.GetSender( sender );
            }

            // Disposing the handle runs Unindent, so wrap the call in a using to keep indents
            // balanced.
            return new DelegateDisposable( () => self.Unindent() );
        }

        return new DelegateDisposable( null );
    }

    public static IDisposable Enter( this IError self, object? subject, TraceOptions options )
    {
        if ( subject is null )
        {
            return self.Enter( (string?) null, options );
        }

        return self.Enter( subject.ToString(), options );
    }

    public static IDisposable Enter( this IError self, string? subject, TraceOptions options )
    {
        if ( self.IsEnabled )
        {
            var sender = self.GetSender( ThisType );
            self.Indent( subject );

            if ( sender != ThisType )
            {
                self.GetSender( sender );
            }

            return new DelegateDisposable( () => self.Unindent() );
        }

        return new DelegateDisposable( () => { } );
    }
}
