using Antlr4.Runtime.Misc;
using IParseTreeVisitor = Antlr4.Runtime.Tree.IParseTreeVisitor<Antlr4.Runtime.Tree.IParseTree>;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="gh_eval_agx"/>.
/// </summary>
/// <typeparam name="TResult">
/// The return type of the visit operation. Use <see cref="Antlr4.Runtime.Misc.VoidResult"/> for
/// operations with no return type.
/// </typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.CLSCompliant(false)]
internal interface IEvalVisitor<TResult> : Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> {
	/// <summary>
	/// Visit a parse tree produced by the <c>execRule</c>
	/// labeled alternative in <see cref="gh_eval_agx.execute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitExecRule([NotNull] gh_eval_agx.eval_a context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.direct_exec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitDirectExec([NotNull] gh_eval_agx.eval_b context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.create_schema"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitCreateSchema([NotNull] gh_eval_agx.eval_c context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.save"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitSave([NotNull] gh_eval_agx.eval_d context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.alter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitAlter([NotNull] gh_eval_agx.eval_e context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.retrieve"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitRetrieve([NotNull] gh_eval_agx.eval_f context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.evaluate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitEvaluate([NotNull] gh_eval_agx.eval_g context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.direct_cmd"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitDirectCmd([NotNull] gh_eval_agx.am context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.dc_comment"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitDcComment([NotNull] gh_eval_agx.an context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.dc_as"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitDcAs([NotNull] gh_eval_agx.ao context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.dc_export"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitDcExport([NotNull] gh_eval_agx.aq context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.db"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitDb([NotNull] gh_eval_agx.at context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.column"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitColumn([NotNull] gh_eval_agx.au context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.typed_column"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitTypedColumn([NotNull] gh_eval_agx.av context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.column_alteration"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitColumnAlteration([NotNull] gh_eval_agx.aw context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.table_reference"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitTableReference([NotNull] gh_eval_agx.ax context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.required_table"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitRequiredTable([NotNull] gh_eval_agx.ay context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="gh_eval_agx.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitExpression([NotNull] gh_eval_agx.az context);
	/// <summary>
	/// Visit a parse tree produced by the <c>operatorExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitOperatorExpression([NotNull] gh_eval_agx.eval_s context);
	/// <summary>
	/// Visit a parse tree produced by the <c>notExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitNotExpression([NotNull] gh_eval_agx.eval_t context);
	/// <summary>
	/// Visit a parse tree produced by the <c>isnullExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitIsnullExpression([NotNull] gh_eval_agx.eval_u context);
	/// <summary>
	/// Visit a parse tree produced by the <c>primaryTerm</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitPrimaryTerm([NotNull] gh_eval_agx.ba context);
	/// <summary>
	/// Visit a parse tree produced by the <c>bitwiseNotTerm</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitBitwiseNotTerm([NotNull] gh_eval_agx.bb context);
	/// <summary>
	/// Visit a parse tree produced by the <c>mulDivModExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitMulDivModExpression([NotNull] gh_eval_agx.bc context);
	/// <summary>
	/// Visit a parse tree produced by the <c>addSubExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitAddSubExpression([NotNull] gh_eval_agx.bd context);
	/// <summary>
	/// Visit a parse tree produced by the <c>value</c>
	/// labeled alternative in <see cref="gh_eval_agx.factor"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitValue([NotNull] gh_eval_agx.be context);
	/// <summary>
	/// Visit a parse tree produced by the <c>parenExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.factor"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	TResult VisitParenExpression([NotNull] gh_eval_agx.eval_aa context);
}
