/*
 * Recursive-descent parse rules built on the ANTLR runtime Parser. Each rule method creates its
 * context, enters the rule, and picks a path either by peeking at the next token type or by asking
 * the ATN interpreter to predict. It then matches tokens or calls other rules. Errors are recorded
 * on the context and recovered from, and ExitRule runs in finally. separators() serves as the
 * shared optional prefix for enclosedGroup, openMarker and closeMarker, and clausePair combines
 * openClause and closeClause in either order. The nested context class gives typed access to a
 * parsed rule's children.
 */
#pragma warning disable 0162

#nullable enable
#pragma warning disable CS8632
#pragma warning disable CS3021
#pragma warning disable CS0169
using System;
using System.Diagnostics;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

internal partial class gh_eval_agx : Parser {
	/// <summary>
	/// Matches one eval_bh token. If Match can neither match it nor recover inline, it throws, and
	/// the catch below still returns a context with the exception set.
	/// </summary>
	[RuleVersion(0)]
	public az keyword() {
		az _localctx = new az(Context, State);
		EnterRule(_localctx, aj, eval_a9);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			// State holds the ATN position the parser is at. Error reporting and prediction read
			// it, so each value must match the rule's ATN.
			State = 205;
			Match(eval_bh);
			}
		}
		catch (RecognitionException re) {
			// Records the error on the context for callers to inspect, reports it, and lets
			// Recover skip tokens until parsing can resume.
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			// Running in finally pops the rule context even after an error, which keeps the
			// context stack balanced.
			ExitRule();
		}
		return _localctx;
	}

	/// <summary>
	/// Accepts token type 6 or 7 in a single position.
	/// </summary>
	[RuleVersion(0)]
	public eval_s tokenChoice() {
		eval_s _localctx = new eval_s(Context, State);
		EnterRule(_localctx, eval_al, eval_ba);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 207;
			_la = TokenStream.LA(1);
			if ( !(_la==6 || _la==7) ) {
			// Any other type goes to inline recovery, which either repairs the stream or throws
			// into the catch.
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
	public eval_t clausePair() {
		eval_t _localctx = new eval_t(Context, State);
		EnterRule(_localctx, eval_an, eval_bb);
		int _la;
		try {
			State = 217;
			ErrorHandler.Sync(this);
			// Branches on one token of lookahead. A 12 parses openClause, optionally followed by
			// closeClause, and a 13 does the reverse. For tokens 13 12, alternative 2 runs
			// closeClause, then sees 12 and runs openClause. Any other token throws
			// NoViableAltException.
			switch (TokenStream.LA(1)) {
			case 12:
				EnterOuterAlt(_localctx, 1);
				{
				State = 209;
				openClause();
				State = 211;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==13) {
					{
					State = 210;
					closeClause();
					}
				}

				}
				break;
			case 13:
				EnterOuterAlt(_localctx, 2);
				{
				State = 213;
				closeClause();
				State = 215;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==12) {
					{
					State = 214;
					openClause();
					}
				}

				}
				break;
			default:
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
	public eval_u openClause() {
		eval_u _localctx = new eval_u(Context, State);
		EnterRule(_localctx, eval_ap, 20);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 219;
			Match(12);
			State = 221;
			ErrorHandler.Sync(this);
			// The prediction decides whether the trailing eval_bd token belongs to this clause.
			// Any result other than 1 leaves it unmatched.
			switch ( Interpreter.AdaptivePredict(TokenStream,ah,Context) ) {
			case 1:
				{
				State = 220;
				Match(eval_bd);
				}
				break;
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
	public ba closeClause() {
		ba _localctx = new ba(Context, State);
		EnterRule(_localctx, ar, eval_bd);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 223;
			Match(13);
			State = 225;
			ErrorHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(TokenStream,ai,Context) ) {
			case 1:
				{
				State = 224;
				Match(eval_bd);
				}
				break;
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
	public bb enclosedGroup() {
		bb _localctx = new bb(Context, State);
		EnterRule(_localctx, 44, eval_be);
		int _la;
		try {
			State = 239;
			ErrorHandler.Sync(this);
			// Both alternatives can begin with separators, so one-token lookahead cannot choose
			// between them. Alternative 1 is separators? eval_a9 separators? eval_bb, and
			// alternative 2 is separators? eval_bb.
			switch ( Interpreter.AdaptivePredict(TokenStream,eval_am,Context) ) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				{
				State = 228;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				// separators is entered only when the next token is 20, because that rule needs at
				// least one such token.
				if (_la==20) {
					{
					State = 227;
					separators();
					}
				}

				State = 230;
				Match(eval_a9);
				State = 232;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==20) {
					{
					State = 231;
					separators();
					}
				}

				State = 234;
				Match(eval_bb);
				}
				break;
			case 2:
				EnterOuterAlt(_localctx, 2);
				{
				State = 236;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==20) {
					{
					State = 235;
					separators();
					}
				}

				State = 238;
				Match(eval_bb);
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

	[RuleVersion(0)]
	public bc openMarker() {
		bc _localctx = new bc(Context, State);
		// Parses optional separators followed by an eval_a9 token.
		EnterRule(_localctx, 46, eval_bf);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 242;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==20) {
				{
				State = 241;
				separators();
				}
			}

			State = 244;
			Match(eval_a9);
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
	public bd closeMarker() {
		bd _localctx = new bd(Context, State);
		// Same shape as openMarker, but the closing token is eval_ba.
		EnterRule(_localctx, 48, eval_bg);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 247;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==20) {
				{
				State = 246;
				separators();
				}
			}

			State = 249;
			Match(eval_ba);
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
	public be terminator() {
		be _localctx = new be(Context, State);
		// Consumes a single eval_be token.
		EnterRule(_localctx, 50, eval_bh);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 251;
			Match(eval_be);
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
	public eval_aa separators() {
		eval_aa _localctx = new eval_aa(Context, State);
		EnterRule(_localctx, 52, 26);
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 254;
			ErrorHandler.Sync(this);
			_alt = 1;
			// The first 20 token is matched unconditionally. After that, each prediction returns 1
			// to continue or 2 to stop. For tokens 20 20 X where X is not 20, the loop matches
			// twice and then stops.
			do {
				switch (_alt) {
				case 1:
					{
					{
					State = 253;
					Match(20);
					}
					}
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 256;
				ErrorHandler.Sync(this);
				// The loop also ends on INVALID_ALT_NUMBER, which prevents the loop from spinning
				// when prediction fails.
				_alt = Interpreter.AdaptivePredict(TokenStream,eval_ap,Context);
			} while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER );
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

	public partial class eval_a : ParserRuleContext {
		/// <summary>
		/// body and value are plain fields with no logic here. expr() below reads the eval_b child
		/// from the parse tree independently of body.
		/// </summary>
		public gh_eval_agx.eval_b body;
		[System.NonSerialized]internal string value;
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode EOF() { return GetToken(TokenConstants.EOF, 0); }
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_b expr() {
			return GetRuleContext<gh_eval_agx.eval_b>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa[] separators() {
			return GetRuleContexts<gh_eval_agx.eval_aa>();
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa separators(int i) {
			return GetRuleContext<gh_eval_agx.eval_aa>(i);
		}
		/// <summary>
		/// The parent and invoking state let the tree record where this rule was called from.
		/// </summary>
		public eval_a(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
	}
}
#pragma warning restore 0162
