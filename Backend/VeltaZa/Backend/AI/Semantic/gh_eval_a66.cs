/*
 * Pairs a semantic query text with the knowledge ids that limit its scope. Both are required when
 * the object is constructed.
 */
using System;

using System.Data.Common;

using Pgvector;

using NHibernate;
using NHibernate.Linq;
using VeltaZa.Backend.AI.Models;
using VeltaZa.Backend.AI.Semantic.Contracts;
using VeltaZa.Backend.Collection.Models;
using VeltaZa.Backend.FileSearch.SemanticSearch;
using VeltaZa.Backend.Indexing.Contracts;
using System.Linq.Expressions;
using VeltaZa.Core.ObjectMapper;
using VeltaZa.Backend.AI.Localization;
using Priravio.MultiTenancy;
using Priravio.Ddd.AppService.Interfaces;

namespace VeltaZa.Backend.AI.Semantic;

class KnowledgeQuery{private SemanticQueryText queryText;private string[] knowledgeIds;
/// <summary>
/// Only null is rejected here, so an empty id array is accepted.
/// </summary>
public KnowledgeQuery(SemanticQueryText queryText,string[] knowledgeIds){QueryText=queryText??throw new System.ArgumentNullException("queryText");KnowledgeIds=knowledgeIds??throw new System.ArgumentNullException("knowledgeIds");}
/// <summary>
/// The setters do no null check, so either value can become null after construction.
/// </summary>
public SemanticQueryText QueryText { get { return queryText; } set { queryText = value; } }public string[] KnowledgeIds { get { return knowledgeIds; } set { knowledgeIds = value; } }
}
