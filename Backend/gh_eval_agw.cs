using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using IRuleNode = Antlr4.Runtime.Tree.IRuleNode;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="gh_eval_agx"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.CLSCompliant(false)]
internal interface IEvalListener : Antlr4.Runtime.Tree.IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by the <c>execRule</c>
	/// labeled alternative in <see cref="gh_eval_agx.execute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExecRule([NotNull] gh_eval_agx.eval_a context);
	/// <summary>
	/// Exit a parse tree produced by the <c>execRule</c>
	/// labeled alternative in <see cref="gh_eval_agx.execute"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExecRule([NotNull] gh_eval_agx.eval_a context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.direct_exec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDirectExec([NotNull] gh_eval_agx.eval_b context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.direct_exec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDirectExec([NotNull] gh_eval_agx.eval_b context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.create_schema"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCreateSchema([NotNull] gh_eval_agx.eval_c context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.create_schema"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCreateSchema([NotNull] gh_eval_agx.eval_c context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.save"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSave([NotNull] gh_eval_agx.eval_d context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.save"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSave([NotNull] gh_eval_agx.eval_d context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.alter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAlter([NotNull] gh_eval_agx.eval_e context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.alter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAlter([NotNull] gh_eval_agx.eval_e context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.retrieve"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRetrieve([NotNull] gh_eval_agx.eval_f context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.retrieve"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRetrieve([NotNull] gh_eval_agx.eval_f context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.evaluate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEvaluate([NotNull] gh_eval_agx.eval_g context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.evaluate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEvaluate([NotNull] gh_eval_agx.eval_g context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.direct_cmd"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDirectCmd([NotNull] gh_eval_agx.am context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.direct_cmd"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDirectCmd([NotNull] gh_eval_agx.am context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.dc_comment"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDcComment([NotNull] gh_eval_agx.an context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.dc_comment"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDcComment([NotNull] gh_eval_agx.an context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.dc_as"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDcAs([NotNull] gh_eval_agx.ao context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.dc_as"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDcAs([NotNull] gh_eval_agx.ao context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.dc_export"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDcExport([NotNull] gh_eval_agx.aq context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.dc_export"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDcExport([NotNull] gh_eval_agx.aq context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.db"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDb([NotNull] gh_eval_agx.at context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.db"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDb([NotNull] gh_eval_agx.at context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.column"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterColumn([NotNull] gh_eval_agx.au context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.column"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitColumn([NotNull] gh_eval_agx.au context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.typed_column"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypedColumn([NotNull] gh_eval_agx.av context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.typed_column"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypedColumn([NotNull] gh_eval_agx.av context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.column_alteration"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterColumnAlteration([NotNull] gh_eval_agx.aw context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.column_alteration"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitColumnAlteration([NotNull] gh_eval_agx.aw context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.table_reference"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTableReference([NotNull] gh_eval_agx.ax context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.table_reference"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTableReference([NotNull] gh_eval_agx.ax context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.required_table"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRequiredTable([NotNull] gh_eval_agx.ay context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.required_table"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRequiredTable([NotNull] gh_eval_agx.ay context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="gh_eval_agx.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpression([NotNull] gh_eval_agx.az context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="gh_eval_agx.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpression([NotNull] gh_eval_agx.az context);
	/// <summary>
	/// Enter a parse tree produced by the <c>operatorExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOperatorExpression([NotNull] gh_eval_agx.eval_s context);
	/// <summary>
	/// Exit a parse tree produced by the <c>operatorExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOperatorExpression([NotNull] gh_eval_agx.eval_s context);
	/// <summary>
	/// Enter a parse tree produced by the <c>notExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNotExpression([NotNull] gh_eval_agx.eval_t context);
	/// <summary>
	/// Exit a parse tree produced by the <c>notExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNotExpression([NotNull] gh_eval_agx.eval_t context);
	/// <summary>
	/// Enter a parse tree produced by the <c>isnullExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIsnullExpression([NotNull] gh_eval_agx.eval_u context);
	/// <summary>
	/// Exit a parse tree produced by the <c>isnullExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIsnullExpression([NotNull] gh_eval_agx.eval_u context);
	/// <summary>
	/// Enter a parse tree produced by the <c>primaryTerm</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPrimaryTerm([NotNull] gh_eval_agx.ba context);
	/// <summary>
	/// Exit a parse tree produced by the <c>primaryTerm</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPrimaryTerm([NotNull] gh_eval_agx.ba context);
	/// <summary>
	/// Enter a parse tree produced by the <c>bitwiseNotTerm</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBitwiseNotTerm([NotNull] gh_eval_agx.bb context);
	/// <summary>
	/// Exit a parse tree produced by the <c>bitwiseNotTerm</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBitwiseNotTerm([NotNull] gh_eval_agx.bb context);
	/// <summary>
	/// Enter a parse tree produced by the <c>mulDivModExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMulDivModExpression([NotNull] gh_eval_agx.bc context);
	/// <summary>
	/// Exit a parse tree produced by the <c>mulDivModExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMulDivModExpression([NotNull] gh_eval_agx.bc context);
	/// <summary>
	/// Enter a parse tree produced by the <c>addSubExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAddSubExpression([NotNull] gh_eval_agx.bd context);
	/// <summary>
	/// Exit a parse tree produced by the <c>addSubExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.term"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAddSubExpression([NotNull] gh_eval_agx.bd context);
	/// <summary>
	/// Enter a parse tree produced by the <c>value</c>
	/// labeled alternative in <see cref="gh_eval_agx.factor"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterValue([NotNull] gh_eval_agx.be context);
	/// <summary>
	/// Exit a parse tree produced by the <c>value</c>
	/// labeled alternative in <see cref="gh_eval_agx.factor"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitValue([NotNull] gh_eval_agx.be context);
	/// <summary>
	/// Enter a parse tree produced by the <c>parenExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.factor"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParenExpression([NotNull] gh_eval_agx.eval_aa context);
	/// <summary>
	/// Exit a parse tree produced by the <c>parenExpression</c>
	/// labeled alternative in <see cref="gh_eval_agx.factor"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParenExpression([NotNull] gh_eval_agx.eval_aa context);
}
