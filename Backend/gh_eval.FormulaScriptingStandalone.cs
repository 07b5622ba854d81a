/*
 * Defines parse-tree node classes nested in the ANTLR parser gh_eval_agx, one per grammar rule.
 * Each node reports its rule index and passes itself to a tree walker. On enter and exit it calls
 * the matching gh_eval_agw listener method, and on Accept it calls the matching gh_eval_agy
 * visitor method. Both checks use an as cast, so a listener of another type gets no callback, and
 * a visitor of another type falls back to the default walk over the children.
 */
using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using ParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
internal partial class gh_eval_agx : Parser {
	public partial class bd : Antlr4.Runtime.ParserRuleContext {
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			// The cast yields null for any visitor that does not implement gh_eval_agy for the
			// same TResult, and such visitors still descend through VisitChildren.
			gh_eval_agy<TResult> gh_eval_agy = visitor as gh_eval_agy<TResult>;
			if (gh_eval_agy != null) return gh_eval_agy.eval_jp(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class be : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]
		internal string eval_a;
		/// <summary>
		/// Returns the first direct child token of type gh_eval_agx.eval_be, or null when this node
		/// has none.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_b() { return GetToken(gh_eval_agx.eval_be, 0); }
		public be(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return gh_eval_agx.eval_bh; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			// A listener of any other type passes through without a callback.
			gh_eval_agw gh_eval_agw = listener as gh_eval_agw;
			if (gh_eval_agw != null) gh_eval_agw.eval_ix(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw gh_eval_agw = listener as gh_eval_agw;
			if (gh_eval_agw != null) gh_eval_agw.eval_iy(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> gh_eval_agy = visitor as gh_eval_agy<TResult>;
			if (gh_eval_agy != null) return gh_eval_agy.eval_jq(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class eval_aa : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]
		internal string eval_a;
		/// <summary>
		/// Returns all direct child tokens of type 20 in order, or an empty array when there are
		/// none.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode[] a() { return GetTokens(20); }
		/// <summary>
		/// Returns the zero-based i-th child token of type 20, or null if there are fewer.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode a(int i) { return GetToken(20, i); }
		public eval_aa(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 26; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw gh_eval_agw = listener as gh_eval_agw;
			if (gh_eval_agw != null) gh_eval_agw.eval_iz(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw gh_eval_agw = listener as gh_eval_agw;
			if (gh_eval_agw != null) gh_eval_agw.eval_i0(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> gh_eval_agy = visitor as gh_eval_agy<TResult>;
			if (gh_eval_agy != null) return gh_eval_agy.eval_jr(this);
			else return visitor.VisitChildren(this);
		}
	}
}
#pragma warning restore 1591
