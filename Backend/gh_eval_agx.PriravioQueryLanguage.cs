/*
 * Defines parse-tree node types for a parser built on the ANTLR runtime, one class per grammar
 * rule, nested inside the parser class. Each node finds its children by type and position through
 * the inherited GetRuleContext and GetToken lookups, so callers can read subrules and tokens
 * without walking the child list themselves. During a tree walk, EnterRule and ExitRule pass the
 * node to a gh_eval_agw listener, and Accept passes it to a gh_eval_agy visitor, in each case only
 * when the object implements that interface. A visitor that lacks the typed interface instead
 * visits the node's children. The RuleIndex values 4 to 7 tie each class to its rule's position in
 * the parser's rule tables.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;
using DebuggerNonUserCodeAttribute = System.Diagnostics.DebuggerNonUserCodeAttribute;
using Antlr4.Runtime.Tree;

using IToken = Antlr4.Runtime.IToken;
internal partial class gh_eval_agx : Parser
{
	public partial class eval_e : ParserRuleContext
	{
	    [System.Diagnostics.DebuggerNonUserCode]
		public  bb a(int i) {
			return GetRuleContext<bb>(i);
		}
		public eval_e(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// This value must match the rule's position in the parser's rule-name table, because the
		/// runtime uses it to label and identify the node.
		/// </summary>
		public override int RuleIndex { get { return 4; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			// The as cast yields null for any other listener type, so a listener that does not
			// implement gh_eval_agw gets no callback on entry.
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hq(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hr(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			// The node is not skipped without the typed visitor: the visitor still descends into
			// its children.
			if (typedVisitor != null) return typedVisitor.eval_i5(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class eval_f : ParserRuleContext
	{
	    /// <summary>
	    /// NonSerialized keeps this string out of serialized copies of the node.
	    /// </summary>
	    [System.NonSerialized]
	    internal string eval_a;
	    [System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_g() { return GetToken(1, 0); }
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_b eq() {
			return GetRuleContext<eval_b>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_e() { return GetToken(2, 0); }
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_aa[] d() {
			return GetRuleContexts<eval_aa>();
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_aa a(int i) {
			return GetRuleContext<eval_aa>(i);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_s eval_c() {
			return GetRuleContext<eval_s>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_t eval_b() {
			return GetRuleContext<eval_t>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_g a() {
			return GetRuleContext<eval_g>(0);
		}
		public eval_f(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 5; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hs(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_ht(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_i6(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class eval_g : ParserRuleContext
	{
	    [System.NonSerialized]
	    internal string eval_a;
	    [System.Diagnostics.DebuggerNonUserCode]
		public  am e() {
			return GetRuleContext<am>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  av eval_d() {
			return GetRuleContext<av>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_s eval_c() {
			return GetRuleContext<eval_s>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_t eval_b() {
			return GetRuleContext<eval_t>(0);
		}
	    [System.Diagnostics.DebuggerNonUserCode]
		public  an a() {
			return GetRuleContext<an>(0);
		}
		public eval_g(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 6; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hu(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hv(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_i7(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class am : ParserRuleContext
	{
	    [System.NonSerialized]
	    internal string eval_a;
	    [System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_c() { return GetToken(gh_eval_agx.eval_bf, 0); }
	    [System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode b() { return GetToken(5, 0); }
	    [System.Diagnostics.DebuggerNonUserCode]
		public  eval_aa a() {
			return GetRuleContext<eval_aa>(0);
		}
		public am(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 7; } }
		/// <summary>
		/// am overrides only the listener hooks and declares no Accept of its own, so visitors
		/// reach it through the inherited Accept instead of a dedicated gh_eval_agy method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hw(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw typedListener = listener as gh_eval_agw;
			if (typedListener != null) typedListener.eval_hx(this);
		}
	}
}
