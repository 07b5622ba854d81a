using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

[System.Diagnostics.DebuggerNonUserCode]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.10.1")]
[System.CLSCompliant(false)]
internal class QueryBaseListener : IQueryListener, IParseTreeListener {
  [NonSerialized]
  private string state;
  public virtual void EnterQuery([NotNull] QueryParser.QueryContext context) { }
  public virtual void ExitQuery([NotNull] QueryParser.QueryContext context) { }
  public virtual void EnterStatement([NotNull] QueryParser.StatementContext context) { }
  public virtual void ExitStatement([NotNull] QueryParser.StatementContext context) { }
  public virtual void EnterExpression([NotNull] QueryParser.ExpressionContext context) { }
  public virtual void ExitExpression([NotNull] QueryParser.ExpressionContext context) { }
  public virtual void EnterOrExpression([NotNull] QueryParser.OrExpressionContext context) { }
  public virtual void ExitOrExpression([NotNull] QueryParser.OrExpressionContext context) { }
  public virtual void EnterAndExpression([NotNull] QueryParser.AndExpressionContext context) { }
  public virtual void ExitAndExpression([NotNull] QueryParser.AndExpressionContext context) { }
  public virtual void EnterNotExpression([NotNull] QueryParser.NotExpressionContext context) { }
  public virtual void ExitNotExpression([NotNull] QueryParser.NotExpressionContext context) { }
  public virtual void EnterComparison([NotNull] QueryParser.ComparisonContext context) { }
  public virtual void ExitComparison([NotNull] QueryParser.ComparisonContext context) { }
  public virtual void EnterComparisonOperator([NotNull] QueryParser.ComparisonOperatorContext context) { }
  public virtual void ExitComparisonOperator([NotNull] QueryParser.ComparisonOperatorContext context) { }
  public virtual void EnterAdditiveExpression([NotNull] QueryParser.AdditiveExpressionContext context) { }
  public virtual void ExitAdditiveExpression([NotNull] QueryParser.AdditiveExpressionContext context) { }
  public virtual void EnterMultiplicativeExpression([NotNull] QueryParser.MultiplicativeExpressionContext context) { }
  public virtual void ExitMultiplicativeExpression([NotNull] QueryParser.MultiplicativeExpressionContext context) { }
  public virtual void EnterUnaryExpression([NotNull] QueryParser.UnaryExpressionContext context) { }
  public virtual void ExitUnaryExpression([NotNull] QueryParser.UnaryExpressionContext context) { }
  public virtual void EnterPrimaryExpression([NotNull] QueryParser.PrimaryExpressionContext context) { }
  public virtual void ExitPrimaryExpression([NotNull] QueryParser.PrimaryExpressionContext context) { }
  public virtual void EnterFunctionCall([NotNull] QueryParser.FunctionCallContext context) { }
  public virtual void ExitFunctionCall([NotNull] QueryParser.FunctionCallContext context) { }
  public virtual void EnterArgumentList([NotNull] QueryParser.ArgumentListContext context) { }
  public virtual void ExitArgumentList([NotNull] QueryParser.ArgumentListContext context) { }
  public virtual void EnterMemberAccess([NotNull] QueryParser.MemberAccessContext context) { }
  public virtual void ExitMemberAccess([NotNull] QueryParser.MemberAccessContext context) { }
  public virtual void EnterIndexer([NotNull] QueryParser.IndexerContext context) { }
  public virtual void ExitIndexer([NotNull] QueryParser.IndexerContext context) { }
  public virtual void EnterIdentifier([NotNull] QueryParser.IdentifierContext context) { }
  public virtual void ExitIdentifier([NotNull] QueryParser.IdentifierContext context) { }
  public virtual void EnterLiteral([NotNull] QueryParser.LiteralContext context) { }
  public virtual void ExitLiteral([NotNull] QueryParser.LiteralContext context) { }
  public virtual void EnterStringLiteral([NotNull] QueryParser.StringLiteralContext context) { }
  public virtual void ExitStringLiteral([NotNull] QueryParser.StringLiteralContext context) { }
  public virtual void EnterNumberLiteral([NotNull] QueryParser.NumberLiteralContext context) { }
  public virtual void ExitNumberLiteral([NotNull] QueryParser.NumberLiteralContext context) { }
  public virtual void EnterBooleanLiteral([NotNull] QueryParser.BooleanLiteralContext context) { }
  public virtual void ExitBooleanLiteral([NotNull] QueryParser.BooleanLiteralContext context) { }
  public virtual void EnterNullLiteral([NotNull] QueryParser.NullLiteralContext context) { }
  public virtual void ExitNullLiteral([NotNull] QueryParser.NullLiteralContext context) { }
  public virtual void EnterListLiteral([NotNull] QueryParser.ListLiteralContext context) { }
  public virtual void ExitListLiteral([NotNull] QueryParser.ListLiteralContext context) { }
  public virtual void EnterRange([NotNull] QueryParser.RangeContext context) { }
  public virtual void ExitRange([NotNull] QueryParser.RangeContext context) { }
  public virtual void EnterParenthesizedExpression([NotNull] QueryParser.ParenthesizedExpressionContext context) { }
  public virtual void ExitParenthesizedExpression([NotNull] QueryParser.ParenthesizedExpressionContext context) { }
  public virtual void EnterConditionalExpression([NotNull] QueryParser.ConditionalExpressionContext context) { }
  public virtual void ExitConditionalExpression([NotNull] QueryParser.ConditionalExpressionContext context) { }
  public virtual void EnterLambda([NotNull] QueryParser.LambdaContext context) { }
  public virtual void ExitLambda([NotNull] QueryParser.LambdaContext context) { }
  public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
  public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
  public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
  public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
