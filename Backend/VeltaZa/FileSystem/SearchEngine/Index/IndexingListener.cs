using System;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Documents;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using VeltaZa.FileSystem.SearchEngine.Options;
using VeltaZa.FileSystem.SearchEngine.Query;
using VeltaZa.QueryLanguage.VeltaZa;

namespace VeltaZa.FileSystem.SearchEngine.Index;

/// <summary>
/// 索引侦听器
/// </summary>
interface IIndexingListener
{
	/// <summary>
	/// 写文档信息到临时索引数据库
	/// </summary>
	/// <param name="indexName"></param>
	/// <param name="doc"></param>
	/// <returns></returns>
	void WriteDocument(string indexName, Document doc);

	/// <summary>
	/// 检测标记
	/// </summary>
	/// <param name="indexName"></param>
	/// <param name="offsetAttr"></param>
	/// <returns></returns>
	bool ContainsRecognitionTag(string indexName, IOffsetAttribute offsetAttr);
}
