using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using VeltaZa.FileSystem.SearchEngine.Query;

namespace VeltaZa.FileSystem.SearchEngine.Lexical;

[Flags]
enum IndexCreateOptions
{
	/// <summary>
	/// 无
	/// </summary>
	None = 0,

	/// <summary>
	/// 强制重建新的索引
	/// </summary>
	ForceNew = 1,

	/// <summary>
	/// 使用 <see cref="IndexWriter"/> 创建新索引，而无需先创建 <see cref="IndexReader"/>
	/// </summary>
	/// <remarks>
	/// 此集要求目录中 <b>不存在索引</b>
	/// </remarks>
	CreateWithWriter = 2,

	/// <summary>
	/// 压缩索引
	/// </summary>
	Compressed = 4,

	UseCompoundFile = 8,

	/// <summary>
	/// 使用磁盘顺序批存储
	/// </summary>
	UseSequentialBatchStored = 16,

	/// <summary>
	/// 单线程索引
	/// </summary>
	SingleThread = 32,

	/// <summary>
	/// 使用最大合并段。
	/// <para>
	/// <remarks>
	/// 索引创造完成后，再进行最大合并。
	/// </remarks>
	/// </para>
	/// </summary>
	UseMaxMerged = 64,

	/// <summary>
	/// 初始化索引系统用于试用
	/// </summary>
	/// <remarks>
	/// 须配合 <see cref="ForceNew"/> 一起使用
	/// </remarks>
	InitForTrial = 128,

	/// <summary>
	/// 初始化索引系统用于试用
	/// </summary>
	/// <remarks>
	/// 须配合 <see cref="ForceNew"/> 一起使用
	/// </remarks>
	InitForTrialMore = 256,

	/// <summary>
	/// 初始化索引系统用于数据库试用
	/// </summary>
	/// <remarks>
	/// 须配合 <see cref="ForceNew"/> 一起使用
	/// </remarks>
	InitForDBTrial = 512,

	InitForSemanticTrial = 1024,

	// 压缩索引也应创建新索引
	CreateWithWriterCompressed = CreateWithWriter | Compressed,

	InitForTrialAll = InitForTrial | InitForTrialMore,

	ForceNewInitForTrial = ForceNew | InitForTrialAll
}
