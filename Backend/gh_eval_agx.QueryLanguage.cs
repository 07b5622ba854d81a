/*
 * Defines parse-tree node classes for several rules of the gh_eval_agx parser, each a
 * ParserRuleContext nested in the parser. Each node offers typed accessors for its child tokens
 * and sub-rule contexts and reports its rule number through RuleIndex. EnterRule and ExitRule pass
 * the node to a pair of gh_eval_agw callbacks, and Accept sends it to a gh_eval_agy method. A
 * listener of another type gets no callback, while a visitor of another type still reaches the
 * node's children through VisitChildren.
 */
using System.Diagnostics;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

internal partial class gh_eval_agx : Antlr4.Runtime.Parser {
	public partial class eval_u : Antlr4.Runtime.ParserRuleContext {
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			// The as-cast yields null for any listener that is not a gh_eval_agw, so a generic
			// listener passes over this node without a callback instead of throwing.
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_in(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_io(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			// A gh_eval_agy visitor gets its method for this node and returns that TResult. Any
			// other visitor visits the children and combines their results by its own rules.
			gh_eval_agy<TResult> l = visitor as gh_eval_agy<TResult>;
			if (l != null) return l.eval_jl(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ba : Antlr4.Runtime.ParserRuleContext {
		/// <summary>
		/// NonSerialized keeps eval_a out of serialized output. Nothing in this file assigns it, so
		/// it stays null unless other code sets it while processing the node.
		/// </summary>
		[System.NonSerialized]
		internal string  eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode c() {
			// GetToken returns the child terminal at index 0 among those with the given token
			// type, here the literal 13. It returns null when the node has no such child.
			return GetToken(13, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_b() {
			return GetToken(gh_eval_agx.eval_bd, 0);
		}
		/// <summary>
		/// A_0 is the parent context and A_1 the parser state the rule was invoked from. Both go
		/// unchanged to the base constructor.
		/// </summary>
		public ba(Antlr4.Runtime.ParserRuleContext A_0, int A_1) : base(A_0, A_1) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_bd; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_ip(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_iq(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> l = visitor as gh_eval_agy<TResult>;
			if (l != null) return l.eval_jm(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class bb : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]
		internal string  eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode c() {
			return GetToken(gh_eval_agx.eval_a9, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode b() {
			// As with c above, b returns null when the node holds no token of this type, so
			// callers must check before reading its text.
			return GetToken(gh_eval_agx.eval_bb, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa[] a() {
			// Returns every eval_aa child in source order, or an empty array when there are none.
			return GetRuleContexts<gh_eval_agx.eval_aa>();
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa a(int A_0) {
			// Counts only eval_aa children: A_0 of 1 gives the second one. An index past the last
			// one gives null rather than an exception.
			return GetRuleContext<gh_eval_agx.eval_aa>(A_0);
		}
		public bb(Antlr4.Runtime.ParserRuleContext A_0, int A_1) : base(A_0, A_1) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_be; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_ir(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_is(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> l = visitor as gh_eval_agy<TResult>;
			if (l != null) return l.eval_jn(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class bc : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]
		internal string  eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode b() {
			// b gives the first eval_a9 token and a the first eval_aa sub-rule. Either is null if
			// the node has no such child.
			return GetToken(gh_eval_agx.eval_a9, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa a() {
			return GetRuleContext<gh_eval_agx.eval_aa>(0);
		}
		public bc(Antlr4.Runtime.ParserRuleContext A_0, int A_1) : base(A_0, A_1) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_bf; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_it(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_iu(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> l = visitor as gh_eval_agy<TResult>;
			if (l != null) return l.eval_jo(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class bd : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]
		internal string  eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode b() {
			// Token accessor for type eval_ba. It returns null when the token is absent.
			return GetToken(gh_eval_agx.eval_ba, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa a() {
			return GetRuleContext<gh_eval_agx.eval_aa>(0);
		}
		public bd(Antlr4.Runtime.ParserRuleContext A_0, int A_1) : base(A_0, A_1) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_bg; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_iv(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw l = listener as gh_eval_agw;
			if (l != null) l.eval_iw(this);
		}
	}
}
