using System.CodeDom.Compiler;
using System.Diagnostics;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;
/// <summary>
/// This class provides an empty implementation of <see cref="gh_eval_agy{T}"/>,
/// which can be extended to create a visitor which only needs to handle a subset
/// of the available methods.
/// </summary>
/// <typeparam name="T">
/// The return type of the visit operation.
/// </typeparam>
[System.Diagnostics.DebuggerNonUserCode]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.CLSCompliant(false)]
internal class gh_eval_agu<T> : Antlr4.Runtime.Tree.AbstractParseTreeVisitor<T>, gh_eval_agy<T> {
	public virtual T eval_i1([NotNull] gh_eval_agx.eval_a context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i2([NotNull] gh_eval_agx.eval_b context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i3([NotNull] gh_eval_agx.eval_c context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i4([NotNull] gh_eval_agx.eval_d context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i5([NotNull] gh_eval_agx.eval_e context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i6([NotNull] gh_eval_agx.eval_f context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i7([NotNull] gh_eval_agx.eval_g context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i8([NotNull] gh_eval_agx.am context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_i9([NotNull] gh_eval_agx.an context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_ja([NotNull] gh_eval_agx.ao context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jb([NotNull] gh_eval_agx.aq context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jc([NotNull] gh_eval_agx.at context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jd([NotNull] gh_eval_agx.au context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_je([NotNull] gh_eval_agx.av context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jf([NotNull] gh_eval_agx.aw context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jg([NotNull] gh_eval_agx.ax context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jh([NotNull] gh_eval_agx.ay context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_ji([NotNull] gh_eval_agx.az context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jj([NotNull] gh_eval_agx.eval_s context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jk([NotNull] gh_eval_agx.eval_t context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jl([NotNull] gh_eval_agx.eval_u context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jm([NotNull] gh_eval_agx.ba context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jn([NotNull] gh_eval_agx.bb context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jo([NotNull] gh_eval_agx.bc context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jp([NotNull] gh_eval_agx.bd context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jq([NotNull] gh_eval_agx.be context) {
		return this.VisitChildren(context);
	}
	public virtual T eval_jr([NotNull] gh_eval_agx.eval_aa context) {
		return this.VisitChildren(context);
	}
}
