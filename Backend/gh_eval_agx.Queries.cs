/*
 * Rule methods of an ANTLR parser, each following one pattern: create a context, enter the rule,
 * choose an alternative, then match tokens or call sub-rules. An alternative is chosen either from
 * the next token type or through the interpreter's adaptive prediction. On a RecognitionException
 * the method records it on the context, reports it, recovers, and still returns the context. The
 * State assignments tell the error handler and interpreter where the parser is in the grammar's
 * state machine. s dispatches among eval_p, eval_m, eval_l, eval_j, eval_k and eval_r, while
 * eval_p reaches eval_q, which builds on eval_o.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;
using ICharStream = Antlr4.Runtime.ICharStream;
using ParserATNSimulator = Antlr4.Runtime.Atn.ParserATNSimulator;
using DecisionState = Antlr4.Runtime.Atn.DecisionState;

using IToken = Antlr4.Runtime.IToken;

internal partial class gh_eval_agx : Parser {

	/// <summary>
	/// Matches eval_bf and then token 5, followed by an optional a() that runs only when the next
	/// token type is 20.
	/// </summary>
	[RuleVersion(0)]
	public am t() {
		am _localctx = new am(Context, State);
		EnterRule(_localctx, eval_a6, 7);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 141; Match(eval_bf);
			State = 142; Match(5);
			State = 144;
			// Sync lets the error handler resynchronize before the optional step; if the LA(1)==20
			// check were removed, a() would become mandatory.
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==20) {
				{
				State = 143; a();
				}
			}

			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			// ExitRule runs in finally, so the rule is popped even after recovery and the context
			// stack stays balanced.
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public an s() {
		an _localctx = new an(Context, State);
		EnterRule(_localctx, 16, 8);
		try {
			State = 154;
			ErrorHandler.Sync(this);
			// One token of lookahead is not enough here, so decision 20 uses adaptive prediction;
			// for example, both eval_r and alternative 8 begin with token 8.
			switch ( Interpreter.AdaptivePredict(TokenStream, 20, Context) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 146; eval_p();
				}
				break;
			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 147; eval_m();
				}
				break;
			case 3:
				EnterOuterAlt(_localctx, 3);
				{
				State = 148; eval_l();
				}
				break;
			case 4:
				EnterOuterAlt(_localctx, 4);
				{
				State = 149; eval_j();
				}
				break;
			case 5:
				EnterOuterAlt(_localctx, 5);
				{
				State = 150; eval_k();
				}
				break;
			case 6:
				EnterOuterAlt(_localctx, 6);
				{
				State = 151; Match(9);
				}
				break;
			case 7:
				EnterOuterAlt(_localctx, 7);
				{
				State = 152; eval_r();
				}
				break;
			case 8:
				EnterOuterAlt(_localctx, 8);
				{
				// A lone token 8, without the 5 and 8 that eval_r requires after it.
				State = 153; Match(8);
				}
				break;
			}
		}
		catch (RecognitionException re) {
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
	/// Matches the fixed token sequence 8, 5, 8.
	/// </summary>
	[RuleVersion(0)]
	public ao eval_r() {
		ao _localctx = new ao(Context, State);
		EnterRule(_localctx, eval_ba, 9);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 156; Match(8);
			State = 157; Match(5);
			State = 158; Match(8);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public aq eval_q() {
		aq _localctx = new aq(Context, State);
		EnterRule(_localctx, 20, eval_a2);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 160;
			// The lookahead token is captured before the test, so eval_a ends up holding the
			// matched token, or on a mismatch whatever RecoverInline returns.
			_localctx.eval_a = TokenStream.LT(1);
			_la = TokenStream.LA(1);
			if ( !(_la==3 || _la==eval_a2) ) {
				// RecoverInline either drops a spurious token or supplies the missing one; if it
				// cannot, it throws, and the catch below handles it.
				_localctx.eval_a = ErrorHandler.RecoverInline(this);
			}
			else {
				ErrorHandler.ReportMatch(this);
				Consume();
			}
			State = 162;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==20) {
				{
				State = 161; a();
				}
			}

			State = 164;
			_localctx.b = eval_o();
			State = 166;
			ErrorHandler.Sync(this);
			// Prediction is needed because the optional group below can itself begin with a(), so
			// LA(1)==20 alone cannot tell which rule owns that a().
			switch ( Interpreter.AdaptivePredict(TokenStream, eval_be, Context) ) {
			case 1:
				{
				State = 165; a();
				}
				break;
			}
			State = 178;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			// The first test keeps _la between 0 and 63 so that the 64-bit shift is valid, and the
			// mask bit then decides whether _la can start the optional second-operand group; for
			// example, _la=70 fails the range test and the group is skipped.
			if ((((_la) & ~0x3f) == 0 && ((1L << _la) & 133234944L) != 0)) {
				{
				State = 169;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==16) {
					{
					State = 168; Match(16);
					}
				}

				State = 172;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==20) {
					{
					State = 171; a();
					}
				}

				State = 174;
				// c is assigned only when this group is taken, while b is always set from the
				// first eval_o.
				_localctx.c = eval_o();
				State = 176;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==20) {
					{
					State = 175; a();
					}
				}

				}
			}

			State = 180;
			// The closing token must be 4 or eval_a3, and it is captured in eval_d the same way
			// eval_a captures the opening token.
			_localctx.eval_d = TokenStream.LT(1);
			_la = TokenStream.LA(1);
			if ( !(_la==4 || _la==eval_a3) ) {
				_localctx.eval_d = ErrorHandler.RecoverInline(this);
			}
			else {
				ErrorHandler.ReportMatch(this);
				Consume();
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public at eval_p() {
		at _localctx = new at(Context, State);
		// Wraps eval_q in a context of its own.
		EnterRule(_localctx, eval_be, eval_a3);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 182; eval_q();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public au eval_o() {
		au _localctx = new au(Context, State);
		EnterRule(_localctx, eval_bg, 12);
		try {
			State = 190;
			ErrorHandler.Sync(this);
			// Each case begins with a distinct token type, so one token decides the branch, with
			// 21 and 23 both leading to eval_m; changing the first token of a sub-rule requires
			// updating its case here.
			switch (TokenStream.LA(1)) {
			case 24:
				EnterOuterAlt(_localctx, 1);
				{
				State = 184; eval_l();
				}
				break;
			case 25:
				EnterOuterAlt(_localctx, 2);
				{
				State = 185; eval_j();
				}
				break;
			case 26:
				EnterOuterAlt(_localctx, 3);
				{
				State = 186; eval_k();
				}
				break;
			case 22:
				EnterOuterAlt(_localctx, 4);
				{
				State = 187; b();
				}
				break;
			case 21:
			case 23:
				EnterOuterAlt(_localctx, 5);
				{
				State = 188; eval_m();
				}
				break;
			case 8:
				EnterOuterAlt(_localctx, 6);
				{
				State = 189; Match(8);
				}
				break;
			default:
				// This exception is caught below, so callers receive a context with exception set
				// rather than the throw itself.
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public av eval_n() {
		// Token 1 must be closed by token 2 after eval_z and an optional a() at token 20.
		av _localctx = new av(Context, State);
		EnterRule(_localctx, 26, 13);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 192; Match(1);
			State = 193; eval_z();
			State = 195;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==20) {
				{
				State = 194; a();
				}
			}

			State = 197; Match(2);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public aw eval_m() {
		aw _localctx = new aw(Context, State);
		EnterRule(_localctx, ad, eval_a6);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 199;
			_la = TokenStream.LA(1);
			// Accepts either of two token types but, unlike eval_q, does not store the token it
			// consumes.
			if ( !(_la==eval_bd || _la==eval_bf) ) {
				ErrorHandler.RecoverInline(this);
			}
			else {
				ErrorHandler.ReportMatch(this);
				Consume();
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ax eval_l() {
		ax _localctx = new ax(Context, State);
		EnterRule(_localctx, eval_af, eval_a7);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			// Matches the single token eval_bg.
			State = 201; Match(eval_bg);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ay eval_k() {
		ay _localctx = new ay(Context, State);
		EnterRule(_localctx, ah, 16);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			// Token 26 is also the type that eval_o switches on to choose this rule.
			State = 203; Match(26);
			}
		}
		catch (RecognitionException re) {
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
