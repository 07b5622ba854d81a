using System;
using System.Diagnostics;
using System.Reflection.Emit;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.CLSCompliant(false)]
partial class gh_eval_agx : Parser
{
    public partial class eval_a : ParserRuleContext
    {
        public override int RuleIndex { get { return 0; } }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void EnterRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hi(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void ExitRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hj(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
            gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
            if (typedVisitor != null) return typedVisitor.eval_i1(this);
            else return visitor.VisitChildren(this);
        }
    }

    public class eval_b : ParserRuleContext
    {
        [System.NonSerialized] internal string eval_a;
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_c[] ep() {
            return GetRuleContexts<eval_c>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_c ep(int i) {
            return GetRuleContext<eval_c>(i);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_aa[] a() {
            return GetRuleContexts<eval_aa>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_aa a(int i) {
            return GetRuleContext<eval_aa>(i);
        }
        public eval_b(ParserRuleContext parent, int invokingState)
            : base(parent, invokingState)
        {
        }
        public override int RuleIndex { get { return 1; } }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void EnterRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hk(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void ExitRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hl(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
            gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
            if (typedVisitor != null) return typedVisitor.eval_i2(this);
            else return visitor.VisitChildren(this);
        }
    }

    public class eval_c : ParserRuleContext
    {
        [System.NonSerialized] internal string eval_a;
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_d[] eval_b() {
            return GetRuleContexts<eval_d>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_d eval_b(int i) {
            return GetRuleContext<eval_d>(i);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bd[] a() {
            return GetRuleContexts<bd>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bd a(int i) {
            return GetRuleContext<bd>(i);
        }
        public eval_c(ParserRuleContext parent, int invokingState)
            : base(parent, invokingState)
        {
        }
        public override int RuleIndex { get { return 2; } }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void EnterRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hm(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void ExitRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hn(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
            gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
            if (typedVisitor != null) return typedVisitor.eval_i3(this);
            else return visitor.VisitChildren(this);
        }
    }

    public class eval_d : ParserRuleContext
    {
        [System.NonSerialized] internal string eval_a;
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_e[] eval_b() {
            return GetRuleContexts<eval_e>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_e eval_b(int i) {
            return GetRuleContext<eval_e>(i);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bc[] a() {
            return GetRuleContexts<bc>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bc a(int i) {
            return GetRuleContext<bc>(i);
        }
        public eval_d(ParserRuleContext parent, int invokingState)
            : base(parent, invokingState)
        {
        }
        public override int RuleIndex { get { return 3; } }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void EnterRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_ho(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override void ExitRule(IParseTreeListener listener) {
            gh_eval_agw listener_typed = listener as gh_eval_agw;
            if (listener_typed != null) listener_typed.eval_hp(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
            gh_eval_agy<TResult> typedVisitor = visitor as gh_eval_agy<TResult>;
            if (typedVisitor != null) return typedVisitor.eval_i4(this);
            else return visitor.VisitChildren(this);
        }
    }

    public partial class eval_e : ParserRuleContext
    {
        [System.NonSerialized] internal string eval_a;
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_f[] eval_b() {
            return GetRuleContexts<eval_f>();
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public eval_f eval_b(int i) {
            return GetRuleContext<eval_f>(i);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        public bb[] a() {
            return GetRuleContexts<bb>();
        }
    }
}
