/*
 * Input for a knowledge search: the query text, the knowledge ids to search, a query mode and a
 * highlight flag. The mode defaults to SemanticQueryMode.Default() and highlighting defaults to
 * on.
 */
using System;
using NHibernate;
using NHibernate.Linq;
using System.Linq.Expressions;
using VeltaZa.Backend.AI.Models;
using VeltaZa.Backend.AI.Semantic.Contracts;
using VeltaZa.Backend.Collection.Models;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Core.ObjectMapper;
using VeltaZa.Backend.AI.Localization;
namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Field initializers run before either constructor body, so both constructors start with the
/// default mode and highlighting enabled.
/// </summary>
class KnowledgeSearchInput{private SemanticQueryText queryText;private string[] knowledgeIds;private SemanticQueryMode queryMode=SemanticQueryMode.Default();private bool highlight=true;
/// <summary>
/// Leaves the query text and ids null until they are assigned through the properties.
/// </summary>
public KnowledgeSearchInput(){}
/// <summary>
/// Rejects a null query text or id array, but an empty id array passes.
/// </summary>
public KnowledgeSearchInput(SemanticQueryText queryText,string[] knowledgeIds){QueryText=queryText??throw new System.ArgumentNullException("queryText");KnowledgeIds=knowledgeIds??throw new System.ArgumentNullException("knowledgeIds");}
public SemanticQueryText QueryText { get { return queryText; } set { queryText = value; } }public string[] KnowledgeIds { get { return knowledgeIds; } set { knowledgeIds = value; } }public SemanticQueryMode QueryMode { get { return queryMode; } set { queryMode = value; } }public bool Highlight { get { return highlight; } set { highlight = value; } }
}
