internal partial class gh_eval_agx : Antlr4.Runtime.Parser {
	public class at : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]internal System.String eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public aq eval_b() {
			return GetRuleContext<aq>(0);
		}

		/// <summary>
		/// The base constructor records the parent link and the ATN state that invoked this rule,
		/// which the ANTLR runtime uses for context and error reporting.
		/// </summary>
		public at(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// The runtime uses RuleIndex to look up this node's rule name, so it has to agree with the
		/// parser's rule table; here it comes from the constant eval_a3.
		/// </summary>
		public override int RuleIndex { get { return eval_a3; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			// The as cast gives null for listeners that do not implement gh_eval_agw, so the null
			// check makes this callback optional instead of throwing.
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_h4(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			// ExitRule mirrors EnterRule through the paired eval_h5 callback; a tree walker calls
			// EnterRule before this node's children and ExitRule after them.
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_h5(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedListenerIgnore_do_not_use = visitor as gh_eval_agy<TResult>;
			// Visitors that are not gh_eval_agy<TResult> fall back to VisitChildren, which still
			// visits every child, so a plain visitor keeps descending through this node.
			if (typedListenerIgnore_do_not_use != null) return typedListenerIgnore_do_not_use.eval_jc(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class au : Antlr4.Runtime.ParserRuleContext {
		/// <summary>
		/// The eval_a field is marked NonSerialized, so binary serialization leaves it out.
		/// </summary>
		[System.NonSerialized]internal System.String eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public ax eval_f() {
			// Each accessor in au returns the first child of its own context type. Those not
			// present in the parsed input return null, so callers must check which ones are set.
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
		[System.Diagnostics.DebuggerNonUserCode]
		public be c() {
			return GetRuleContext<be>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public aw eval_b() {
			return GetRuleContext<aw>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode a() {
			// Looks up the first terminal child with token type 8, or returns null if there is
			// none.
			return GetToken(8, 0);
		}
		public au(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// RuleIndex is the literal 12 here, and av uses 13. Both must stay in step with the
		/// generated rule numbering, or rule names and error messages would point at the wrong
		/// rule.
		/// </summary>
		public override int RuleIndex { get { return 12; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_h6(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_h7(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedListenerIgnore_do_not_use = visitor as gh_eval_agy<TResult>;
			// Typed visitors receive this node through eval_jd, while au's listener callbacks are
			// eval_h6 on entry and eval_h7 on exit.
			if (typedListenerIgnore_do_not_use != null) return typedListenerIgnore_do_not_use.eval_jd(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class av : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]internal System.String eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_d() {
			// Token type 1 is looked up here and token type 2 in the method named eval_b below.
			// Each returns only the first match or null.
			return GetToken(1, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_b eval_c() {
			// The nested type gh_eval_agx.eval_b shares its name with av's own eval_b method,
			// which returns a terminal node instead. The qualified name keeps the two apart.
			return GetRuleContext<gh_eval_agx.eval_b>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_b() {
			return GetToken(2, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public gh_eval_agx.eval_aa a() {
			return GetRuleContext<gh_eval_agx.eval_aa>(0);
		}
		public av(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return 13; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_h8(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_h9(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedListenerIgnore_do_not_use = visitor as gh_eval_agy<TResult>;
			if (typedListenerIgnore_do_not_use != null) return typedListenerIgnore_do_not_use.eval_je(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class aw : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]internal System.String eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_c() {
			// The token type comes from the constant eval_bf, and eval_b below uses eval_bd. Both
			// return the first matching terminal child or null.
			return GetToken(eval_bf, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_b() {
			return GetToken(eval_bd, 0);
		}
		public aw(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// The rule index comes from the constant eval_a6, and the node dispatches through eval_ia
		/// and eval_ib for listeners and eval_jf for visitors.
		/// </summary>
		public override int RuleIndex { get { return eval_a6; } }
		[System.Diagnostics.DebuggerNonUserCode]
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_ia(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			gh_eval_agw listenerIgnore_do_not_use = listener as gh_eval_agw;
			if (listenerIgnore_do_not_use != null) listenerIgnore_do_not_use.eval_ib(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedListenerIgnore_do_not_use = visitor as gh_eval_agy<TResult>;
			if (typedListenerIgnore_do_not_use != null) return typedListenerIgnore_do_not_use.eval_jf(this);
			else return visitor.VisitChildren(this);
		}
	}
	public partial class ax : Antlr4.Runtime.ParserRuleContext {
		[System.NonSerialized]internal System.String eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public Antlr4.Runtime.Tree.ITerminalNode eval_b() {
			// Returns the first terminal child whose token type equals the constant eval_bg, or
			// null when the node has no such token.
			return GetToken(eval_bg, 0);
		}
		public ax(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// ax reports its rule through the constant eval_a7, in the same way at and aw use named
		/// constants.
		/// </summary>
		public override int RuleIndex { get { return eval_a7; } }
	}
}
