/*
 * Parse-tree node types for the gh_eval_agx parser, one per grammar rule, that hold a node's
 * children and expose typed lookups over them. Each lookup searches the node's children on every
 * call, by rule-context type or by token type, and returns the match at the given index. Walking
 * goes through two paths. EnterRule and ExitRule call the rule's own methods on a gh_eval_agw
 * listener. Accept sends a gh_eval_agy visitor to that rule's visit method, and any other visitor
 * gets VisitChildren.
 */
using System;
using System.Diagnostics;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

internal partial class gh_eval_agx : Parser {
	public partial class am : ParserRuleContext {
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			// A visitor that is not gh_eval_agy<TResult> is not an error: it falls through to
			// VisitChildren, so generic visitors still reach nested nodes.
			gh_eval_agy<TResult> typedVisitor_2147446531 = visitor as gh_eval_agy<TResult>;
			if (typedVisitor_2147446531 != null) return typedVisitor_2147446531.eval_i8(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Node for rule index 8; its accessors return the first child of each kind, or null when that
	/// child is absent.
	/// </summary>
	public class an : ParserRuleContext {
		/// <summary>
		/// The attribute keeps this string out of runtime serialization of the node.
		/// </summary>
		[System.NonSerialized]
		internal string eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public at eval_h() {
			return GetRuleContext<at>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public aw eval_g() {
			return GetRuleContext<aw>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ax eval_f() {
			return GetRuleContext<ax>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public az eval_e() {
			return GetRuleContext<az>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ay eval_d() {
			return GetRuleContext<ay>(0);
		}
		/// <summary>
		/// Returns the first terminal of token type 9, while a() below looks for type 8.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode c() {
			return GetToken(9, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ao eval_b() {
			return GetRuleContext<ao>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode a() {
			return GetToken(8, 0);
		}
		public an(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// The parser and listeners use this index to identify the rule that produced the node.
		/// </summary>
		public override int RuleIndex { get { return 8; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			// Listeners of other types are skipped without error, so enter and exit hooks run only
			// for gh_eval_agw.
			gh_eval_agw typedListener_2147446532 = listener as gh_eval_agw;
			if (typedListener_2147446532 != null) typedListener_2147446532.eval_hy(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			// A tree walker calls this after the node's children, pairing eval_hz with the eval_hy
			// call made on entry.
			gh_eval_agw typedListener_2147446533 = listener as gh_eval_agw;
			if (typedListener_2147446533 != null) typedListener_2147446533.eval_hz(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor_2147446534 = visitor as gh_eval_agy<TResult>;
			if (typedVisitor_2147446534 != null) return typedVisitor_2147446534.eval_i9(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Node for rule index 9, which can hold repeated terminals of token type 8.
	/// </summary>
	public class ao : ParserRuleContext {
		[System.NonSerialized]
		internal string eval_a;
		/// <summary>
		/// Returns every type-8 terminal in child order, and a(i) picks one of them by position.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode[] b() {
			return GetTokens(8);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode a(int i) {
			return GetToken(8, i);
		}
		/// <summary>
		/// This overload looks up token type 5, not 8, even though it shares a name with a(int).
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode a() {
			return GetToken(5, 0);
		}
		public ao(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 9; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw typedListener_2147446535 = listener as gh_eval_agw;
			if (typedListener_2147446535 != null) typedListener_2147446535.eval_h0(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw typedListener_2147446536 = listener as gh_eval_agw;
			if (typedListener_2147446536 != null) typedListener_2147446536.eval_h1(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor_2147446537 = visitor as gh_eval_agy<TResult>;
			if (typedVisitor_2147446537 != null) return typedVisitor_2147446537.eval_ja(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// The public token and au fields are separate from the lookup methods below, which search the
	/// child list on each call instead of reading these fields.
	/// </summary>
	public class aq : ParserRuleContext {
		public IToken eval_a;
		public au b;
		public au c;
		public IToken eval_d;
		[System.NonSerialized]
		internal string er;
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_h() {
			return GetToken(3, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_g() {
			return GetToken(gh_eval_agx.eval_a2, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_f() {
			return GetToken(4, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_e() {
			return GetToken(gh_eval_agx.eval_a3, 0);
		}
		/// <summary>
		/// The overload without an index returns all eval_aa children in order, and d(i) returns
		/// the i-th one.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public eval_aa[] d() {
			return GetRuleContexts<eval_aa>();
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public eval_aa d(int i) {
			return GetRuleContext<eval_aa>(i);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public au[] eval_c() {
			return GetRuleContexts<au>();
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public au eval_c(int i) {
			return GetRuleContext<au>(i);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode a() {
			return GetToken(16, 0);
		}
		public aq(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// The rule index is the constant eval_a2, the same value eval_g passes to GetToken as a
		/// token type.
		/// </summary>
		public override int RuleIndex { get { return eval_a2; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw typedListener_2147446538 = listener as gh_eval_agw;
			if (typedListener_2147446538 != null) typedListener_2147446538.eval_h2(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw typedListener_2147446539 = listener as gh_eval_agw;
			if (typedListener_2147446539 != null) typedListener_2147446539.eval_h3(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			// Typed visitors handle this node in eval_jb, and any other visitor just walks its
			// children.
			gh_eval_agy<TResult> typedVisitor_2147446540 = visitor as gh_eval_agy<TResult>;
			if (typedVisitor_2147446540 != null) return typedVisitor_2147446540.eval_jb(this);
			else return visitor.VisitChildren(this);
		}
	}
}
