/*
 * Holds fixed table-name strings for the semantic embedding, similarity and knowledge-tag
 * projection tables, with a nested group for extension tables. Because these are const, their
 * values are copied into the assemblies that use them, so a changed name only takes effect after
 * those assemblies are rebuilt.
 */
using VeltaZa.Backend.AI.Semantic.Contracts;
using VeltaZa.Core.ObjectMapper;
using Priravio.Extensions;
using Pgvector;
using NHibernate;
using VeltaZa.Backend.AI.Models;
using VeltaZa.Backend.Collection.Models;
using ObjectMapper = VeltaZa.Core.ObjectMapper.ObjectMapper;
using VeltaZa.Backend.AI.Semantic.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using NHibernate.Linq;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.FileSearch.SemanticSearch;
using Priravio.MultiTenancy;
using Priravio.Ddd.AppService.Interfaces;
using VeltaZa.Backend.AI.Localization;
namespace VeltaZa.Backend.AI.Semantic;

class SemanticTableNames{public const string TextSpanEmbedding="tz_AI_TextSpanEmbedding";public const string TagEmbeddingDef="tz_AI_TagEmbeddingDef";public const string KnowledgeTagProjection2="tz_AI_KnowledgeTagProjection2";public const string TagEmbeddingSimilarityDef="tz_AI_TagEmbeddingSimilarityDef";public const string KnowledgeTagProjection1="tz_AI_KnowledgeTagProjection1";
/// <summary>
/// Keeps extension table names separate from the semantic tables and is referenced as
/// SemanticTableNames.ExtensionTables.
/// </summary>
public static class ExtensionTables
	{public const string FileSystemExtension="FileSystem_Extension";
}
}
