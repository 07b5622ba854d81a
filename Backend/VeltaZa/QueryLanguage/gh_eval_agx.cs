/*
 * Recursive-descent rule methods of an ANTLR parser for a query expression language, each building
 * a parse-tree context for its rule. Parsing runs eval → width → crossing → expr → factor, and
 * each level repeats the level below it. The joins are an optional and, then or, crossover and
 * amp, so amp groups tightest and eval's joins loosest. factor either wraps a nested eval between
 * token types 1 and 2 or descends to compartment, the leaf form built from evalName, term,
 * evalSuffix, evalValue and mask. All methods share the parser's Context, State, TokenStream,
 * Interpreter and ErrorHandler, and each pairs EnterRule with ExitRule in a finally block so the
 * rule stack stays balanced even when parsing fails.
 */
namespace VeltaZa.QueryLanguage
{
    internal partial class gh_eval_agx
    {
        /// <summary>
        /// Parses one or more width items in sequence. Two widths may be joined by an and or simply
        /// placed side by side, because the and inside the loop is optional. The EvalContext is
        /// returned even after an error, with its exception field set.
        /// </summary>
        [global::Antlr4.Runtime.RuleVersion(0)]
         public gh_eval_agx.EvalContext eval() {
            EvalContext _localctx = new EvalContext(Context, State);
            // EnterRule makes _localctx the current Context so the child rule calls below attach
            // their contexts to it; the State values set before each call mark grammar positions
            // that prediction and error recovery read.
            EnterRule(_localctx, 2, 1);
            try {
                int _alt;
                EnterOuterAlt(_localctx, 1);
                {
                State = 63;
                width();
                State = 70;
                ErrorHandler.Sync(this);
                // Decision 3 returns 1 to parse another width and 2 to stop; INVALID_ALT_NUMBER
                // also ends the loop instead of throwing here.
                _alt = Interpreter.AdaptivePredict(TokenStream,3,Context);
                while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER ) {
                    if ( _alt==1 ) {
                        {
                        State = 65;
                        ErrorHandler.Sync(this);
                        // A plain check for token type 20 cannot decide here, because factor may
                        // itself begin with an and. A token 20 at this point can be either the
                        // separator or the start of the next width, so adaptive prediction picks
                        // between them.
                        switch ( Interpreter.AdaptivePredict(TokenStream,2,Context) ) {
                        case 1:
                            {
                            State = 64;
                            and();
                            }
                            break;
                        }
                        State = 67;
                        width();
                        }
                    }
                    // Prediction is repeated at the bottom of the loop so each pass decides afresh
                    // after the tokens just consumed.
                    State = 72;
                    ErrorHandler.Sync(this);
                    _alt = Interpreter.AdaptivePredict(TokenStream,3,Context);
                }
                }
            }
            catch (global::Antlr4.Runtime.RecognitionException re) {
                // Storing the exception on the context lets callers inspect a partly built tree.
                // ReportError notifies listeners and Recover skips tokens to resynchronise, so the
                // method returns normally instead of rethrowing.
                _localctx.exception = re;
                ErrorHandler.ReportError(this, re);
                ErrorHandler.Recover(this, re);
            }
            finally {
                // Runs on success and failure alike, popping this rule so Context goes back to the
                // caller's context.
                ExitRule();
            }
            return _localctx;
        }

        /// <summary>
        /// Parses crossing items separated by or. Unlike eval, the separator is required on every
        /// repeat, so each loop pass consumes exactly one or followed by one crossing.
        /// </summary>
        [global::Antlr4.Runtime.RuleVersion(0)]
        public gh_eval_agx.WidthContext width() {
            WidthContext _localctx = new WidthContext(Context, State);
            EnterRule(_localctx, 4, 2);
            try {
                int _alt;
                EnterOuterAlt(_localctx, 1);
                {
                State = 73;
                crossing();
                State = 79;
                ErrorHandler.Sync(this);
                // Decision 4 returns 1 to continue with another or-crossing pair; 2 or an invalid
                // result ends the list and leaves the next token to the enclosing rule.
                _alt = Interpreter.AdaptivePredict(TokenStream,4,Context);
                while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER ) {
                    if ( _alt==1 ) {
                        {
                        State = 74;
                        or();
                        State = 75;
                        crossing();
                        }
                        }
                    State = 81;
                    ErrorHandler.Sync(this);
                    _alt = Interpreter.AdaptivePredict(TokenStream,4,Context);
                }
                }
            }
            catch (global::Antlr4.Runtime.RecognitionException re) {
                _localctx.exception = re;
                ErrorHandler.ReportError(this, re);
                ErrorHandler.Recover(this, re);
            }
            finally {
                ExitRule();
            }
            return _localctx;
        }

        /// <summary>
        /// Same repetition one level down: expr items joined by crossover, so crossover binds
        /// tighter than or and looser than amp.
        /// </summary>
        [global::Antlr4.Runtime.RuleVersion(0)]
        public gh_eval_agx.CrossingContext crossing() {
            CrossingContext _localctx = new CrossingContext(Context, State);
            EnterRule(_localctx, 6, 3);
            try {
                int _alt;
                EnterOuterAlt(_localctx, 1);
                {
                State = 82;
                expr();
                State = 88;
                ErrorHandler.Sync(this);
                _alt = Interpreter.AdaptivePredict(TokenStream,5,Context);
                while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER ) {
                    if ( _alt==1 ) {
                        {
                        State = 83;
                        crossover();
                        State = 84;
                        expr();
                        }
                        }
                    State = 90;
                    ErrorHandler.Sync(this);
                    _alt = Interpreter.AdaptivePredict(TokenStream,5,Context);
                }
                }
            }
            catch (global::Antlr4.Runtime.RecognitionException re) {
                _localctx.exception = re;
                ErrorHandler.ReportError(this, re);
                ErrorHandler.Recover(this, re);
            }
            finally {
                ExitRule();
            }
            return _localctx;
        }

        /// <summary>
        /// Innermost list level, where factor items are joined by amp, the tightest-binding
        /// separator. For example, three factors joined by two amps yield one ExprContext whose
        /// children are factor, amp, factor, amp, factor.
        /// </summary>
        [global::Antlr4.Runtime.RuleVersion(0)]
        public gh_eval_agx.ExprContext expr() {
            ExprContext _localctx = new ExprContext(Context, State);
            EnterRule(_localctx, 8, 4);
            try {
                int _alt;
                EnterOuterAlt(_localctx, 1);
                {
                State = 91;
                factor();
                State = 97;
                ErrorHandler.Sync(this);
                _alt = Interpreter.AdaptivePredict(TokenStream,6,Context);
                while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER ) {
                    if ( _alt==1 ) {
                        {
                        State = 92;
                        amp();
                        State = 93;
                        factor();
                        }
                        }
                    State = 99;
                    ErrorHandler.Sync(this);
                    _alt = Interpreter.AdaptivePredict(TokenStream,6,Context);
                }
                }
            }
            catch (global::Antlr4.Runtime.RecognitionException re) {
                _localctx.exception = re;
                ErrorHandler.ReportError(this, re);
                ErrorHandler.Recover(this, re);
            }
            finally {
                ExitRule();
            }
            return _localctx;
        }

        /// <summary>
        /// Chooses between a bracketed sub-expression and a compartment. Both may start with token
        /// type 20 (and) or with evalName (6 or 7), so one token of lookahead cannot decide and
        /// decision 12 looks further ahead.
        /// </summary>
        [global::Antlr4.Runtime.RuleVersion(0)]
        public gh_eval_agx.FactorContext factor() {
            FactorContext _localctx = new FactorContext(Context, State);
            EnterRule(_localctx, eval_a2, 5);
            try {
                int _la;
                State = 119;
                ErrorHandler.Sync(this);
                switch ( Interpreter.AdaptivePredict(TokenStream,12,Context) ) {
                case 1:
                    EnterOuterAlt(_localctx, 1);
                    {
                    State = 101;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    // The optional leading and is entered only when the next token type is 20; the
                    // same one-token checks guard evalName (6 or 7) and mask (12 or 13) below.
                    if (_la==20) {
                        {
                        State = 100;
                        and();
                        }
                    }

                    State = 104;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==6 || _la==7) {
                        {
                        State = 103;
                        evalName();
                        }
                    }

                    State = 106;
                    // Token type 1 is required to open the nested group; a different token goes
                    // through the error handler.
                    Match(1);
                    State = 107;
                    // Recursing into eval lets groups nest to any depth, and each level adds a
                    // full chain of rule calls to the call stack.
                    eval();
                    State = 109;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    // An and is also accepted just before the closing token type 2.
                    if (_la==20) {
                        {
                        State = 108;
                        and();
                        }
                    }

                    State = 111;
                    Match(2);
                    State = 113;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==12 || _la==13) {
                        {
                        State = 112;
                        mask();
                        }
                    }

                    }
                    break;
                case 2:
                    EnterOuterAlt(_localctx, 2);
                    {
                    State = 116;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==20) {
                        {
                        State = 115;
                        and();
                        }
                    }

                    // Without brackets the factor reduces to a compartment, optionally preceded by
                    // an and.
                    State = 118;
                    compartment();
                    }
                    break;
                }
            }
            catch (global::Antlr4.Runtime.RecognitionException re) {
                _localctx.exception = re;
                ErrorHandler.ReportError(this, re);
                ErrorHandler.Recover(this, re);
            }
            finally {
                ExitRule();
            }
            return _localctx;
        }

        /// <summary>
        /// Parses the leaf form in one of two shapes. The first is an optional evalName, a required
        /// term and evalSuffix, then an optional mask. The second is an optional evalName, an
        /// optional term, a required evalValue, then an optional mask. Decision eval_ba picks the
        /// shape, because both can begin with evalName and with term.
        /// </summary>
        [global::Antlr4.Runtime.RuleVersion(0)]
        public gh_eval_agx.CompartmentContext compartment() {
            CompartmentContext _localctx = new CompartmentContext(Context, State);
            EnterRule(_localctx, 12, 6);
            try {
                int _la;
                State = 139;
                ErrorHandler.Sync(this);
                switch ( Interpreter.AdaptivePredict(TokenStream,eval_ba,Context) ) {
                case 1:
                    EnterOuterAlt(_localctx, 1);
                    {
                    State = 122;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==6 || _la==7) {
                        {
                        State = 121;
                        evalName();
                        }
                    }

                    State = 124;
                    term();
                    State = 125;
                    evalSuffix();
                    State = 127;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==12 || _la==13) {
                        {
                        State = 126;
                        mask();
                        }
                    }

                    }
                    break;
                case 2:
                    EnterOuterAlt(_localctx, 2);
                    {
                    State = 130;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==6 || _la==7) {
                        {
                        State = 129;
                        evalName();
                        }
                    }

                    State = 133;
                    ErrorHandler.Sync(this);
                    // Term is optional here and is chosen by decision 16, which can look past the
                    // first token; when it predicts no term, parsing goes straight to evalValue.
                    switch ( Interpreter.AdaptivePredict(TokenStream,16,Context) ) {
                    case 1:
                        {
                        State = 132;
                        term();
                        }
                        break;
                    }
                    State = 135;
                    evalValue();
                    State = 137;
                    ErrorHandler.Sync(this);
                    _la = TokenStream.LA(1);
                    if (_la==12 || _la==13) {
                        {
                        State = 136;
                        mask();
                        }
                    }

                    }
                    break;
                }
            }
            catch (global::Antlr4.Runtime.RecognitionException re) {
                _localctx.exception = re;
                ErrorHandler.ReportError(this, re);
                ErrorHandler.Recover(this, re);
            }
            finally {
                ExitRule();
            }
            return _localctx;
        }
    }
}
