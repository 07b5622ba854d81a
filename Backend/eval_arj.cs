using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 649
#pragma warning disable 1591
#pragma warning disable 419

using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.Diagnostics.DebuggerNonUserCode]
[System.CLSCompliant(false)]
internal class eval_arj : eval_arm, IParseTreeListener {
	#region Enter/Exit

	public virtual void eval_oj([NotNull] eval_arn.eval_a context) { }
	public virtual void eval_ok([NotNull] eval_arn.eval_a context) { }

	public virtual void eval_ol([NotNull] eval_arn.eval_b context) { }
	public virtual void eval_om([NotNull] eval_arn.eval_b context) { }

	public virtual void eval_on([NotNull] eval_arn.eval_c context) { }
	public virtual void eval_oo([NotNull] eval_arn.eval_c context) { }

	public virtual void eval_op([NotNull] eval_arn.eval_d context) { }
	public virtual void eval_oq([NotNull] eval_arn.eval_d context) { }

	public virtual void eval_or([NotNull] eval_arn.eval_e context) { }
	public virtual void eval_os([NotNull] eval_arn.eval_e context) { }

	public virtual void eval_ot([NotNull] eval_arn.eval_f context) { }
	public virtual void eval_ou([NotNull] eval_arn.eval_f context) { }

	public virtual void eval_ov([NotNull] eval_arn.eval_g context) { }
	public virtual void eval_ow([NotNull] eval_arn.eval_g context) { }

	public virtual void eval_ox([NotNull] eval_arn.am context) { }
	public virtual void eval_oy([NotNull] eval_arn.am context) { }

	public virtual void eval_oz([NotNull] eval_arn.an context) { }
	public virtual void eval_o0([NotNull] eval_arn.an context) { }

	public virtual void eval_o1([NotNull] eval_arn.ao context) { }
	public virtual void eval_o2([NotNull] eval_arn.ao context) { }

	public virtual void eval_o3([NotNull] eval_arn.aq context) { }
	public virtual void eval_o4([NotNull] eval_arn.aq context) { }

	public virtual void eval_o5([NotNull] eval_arn.at context) { }
	public virtual void eval_o6([NotNull] eval_arn.at context) { }

	public virtual void eval_o7([NotNull] eval_arn.au context) { }
	public virtual void eval_o8([NotNull] eval_arn.au context) { }

	public virtual void eval_o9([NotNull] eval_arn.av context) { }
	public virtual void eval_pa([NotNull] eval_arn.av context) { }

	public virtual void eval_pb([NotNull] eval_arn.aw context) { }
	public virtual void eval_pc([NotNull] eval_arn.aw context) { }

	public virtual void eval_pd([NotNull] eval_arn.ax context) { }
	public virtual void eval_pe([NotNull] eval_arn.ax context) { }

	public virtual void eval_pf([NotNull] eval_arn.ay context) { }
	public virtual void eval_pg([NotNull] eval_arn.ay context) { }

	public virtual void eval_ph([NotNull] eval_arn.az context) { }
	public virtual void eval_pi([NotNull] eval_arn.az context) { }

	public virtual void eval_pj([NotNull] eval_arn.eval_s context) { }
	public virtual void eval_pk([NotNull] eval_arn.eval_s context) { }

	public virtual void eval_pl([NotNull] eval_arn.eval_t context) { }
	public virtual void eval_pm([NotNull] eval_arn.eval_t context) { }

	public virtual void eval_pn([NotNull] eval_arn.eval_u context) { }
	public virtual void eval_po([NotNull] eval_arn.eval_u context) { }

	public virtual void eval_pp([NotNull] eval_arn.ba context) { }
	public virtual void eval_pq([NotNull] eval_arn.ba context) { }

	public virtual void eval_pr([NotNull] eval_arn.bb context) { }
	public virtual void eval_ps([NotNull] eval_arn.bb context) { }

	public virtual void eval_pt([NotNull] eval_arn.bc context) { }
	public virtual void eval_pu([NotNull] eval_arn.bc context) { }

	public virtual void eval_pv([NotNull] eval_arn.bd context) { }
	public virtual void eval_pw([NotNull] eval_arn.bd context) { }

	public virtual void eval_px([NotNull] eval_arn.be context) { }
	public virtual void eval_py([NotNull] eval_arn.be context) { }

	public virtual void eval_pz([NotNull] eval_arn.eval_aa context) { }
	public virtual void eval_p0([NotNull] eval_arn.eval_aa context) { }

	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
	#endregion
}
