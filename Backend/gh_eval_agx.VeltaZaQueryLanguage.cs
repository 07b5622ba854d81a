using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System.Diagnostics;
using System.CodeDom.Compiler;
using ConditionalAttribute = System.Diagnostics.ConditionalAttribute;
using Array = System.Array;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.CLSCompliant(false)]
internal partial class gh_eval_agx : Parser {
	public partial class ax : ParserRuleContext {
		[DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ic(this);
		}
		[DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_id(this);
		}
		[DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_jg(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ay : ParserRuleContext {
		[NonSerialized]
		internal string eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_b() { return GetToken(26, 0); }
		public ay(ParserRuleContext parent, int invokingState) : base(parent, invokingState) { }
		public override int RuleIndex { get { return 16; } }
		[DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ie(this);
		}
		[DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ig(this);
		}
		[DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_jh(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class az : ParserRuleContext {
		[NonSerialized]
		internal string eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_b() { return GetToken(gh_eval_agx.eval_bh, 0); }
		public az(ParserRuleContext parent, int invokingState) : base(parent, invokingState) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_a9; } }
		[DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ih(this);
		}
		[DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ii(this);
		}
		[DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_ji(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class eval_s : ParserRuleContext {
		[NonSerialized]
		internal string eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode b() {
			return GetToken(6, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode a() {
			return GetToken(7, 0);
		}
		public eval_s(ParserRuleContext parent, int invokingState) : base(parent, invokingState) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_ba; } }
		[DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ij(this);
		}
		[DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_ik(this);
		}
		[DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_jj(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class eval_t : ParserRuleContext {
		[NonSerialized]
		internal string eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public eval_u b() {
			return GetRuleContext<eval_u>(0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ba a() {
			return GetRuleContext<ba>(0);
		}
		public eval_t(ParserRuleContext parent, int invokingState) : base(parent, invokingState) { }
		public override int RuleIndex { get { return gh_eval_agx.eval_bb; } }
		[DebuggerNonUserCode]
		public override void EnterRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_il(this);
		}
		[DebuggerNonUserCode]
		public override void ExitRule(IParseTreeListener listener) {
			gh_eval_agw parserListener = listener as gh_eval_agw;
			if (parserListener != null) parserListener.eval_im(this);
		}
		[DebuggerNonUserCode]
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
			if (typedVisitor != null) return typedVisitor.eval_jk(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class eval_u : ParserRuleContext {
		[NonSerialized]
		internal string eval_a;
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode c() {
			return GetToken(12, 0);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public ITerminalNode eval_b() {
			return GetToken(gh_eval_agx.eval_bd, 0);
		}
		public eval_u(ParserRuleContext parent, int invokingState) : base(parent, invokingState) { }
		public override int RuleIndex { get { return 20; } }
	}
}
