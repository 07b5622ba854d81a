/*
 * Extends ANTLR's console error listener so it still writes each reported syntax error and also
 * remembers whether any error was reported; a caller attaches it to a lexer or parser, runs the
 * parse, then reads the flag.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Threading.Tasks;
using global::VeltaZa.QueryLanguage;
using global::Antlr4.Runtime;
using global::System.Collections;
using global::System.Collections.ObjectModel;
using global::System.IO;
using global::System.Runtime.CompilerServices;
using global::System.Diagnostics;
using global::System.Runtime.Serialization;
using async = global::System.Threading.Tasks;
using threading = global::System.Threading;
using Microsoft.CodeAnalysis.Scripting;
using global::System.Collections.Immutable;
using global::System.Reflection;

class SyntaxErrorTrackingListener<TSymbol> : ConsoleErrorListener<TSymbol>
{
    bool _FoundAtLeastOneSyntaxError;

    /// <summary>
    /// The flag is only ever set to true and never reset, so one instance reports errors from every
    /// parse it was attached to.
    /// </summary>
    public bool FoundAtLeastOneSyntaxError
    {
        get
        {
            return _FoundAtLeastOneSyntaxError;
        }

        private set
        {
            _FoundAtLeastOneSyntaxError = value;
        }
    }

    public override void SyntaxError(TextWriter output, IRecognizer recognizer, TSymbol offendingSymbol, int line, int col, string msg, RecognitionException e)
    {
        FoundAtLeastOneSyntaxError = true;
        // Passing the call on to the base listener keeps its usual error message output alongside
        // the flag.
        base.SyntaxError(output, recognizer, offendingSymbol, line, col, msg, e);
    }
}
