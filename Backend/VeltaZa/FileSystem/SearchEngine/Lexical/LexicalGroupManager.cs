using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.FileSystem.SearchEngine.Manage.DTOs;

namespace VeltaZa.FileSystem.SearchEngine.Lexical;

/// <summary>
/// 管理多个索引
/// </summary>
interface ILexicalGroupManager
{
	/// <summary>
	/// 查询
	/// </summary>
	/// <param name="expression"></param>
	/// <returns></returns>
    Task<IList<SearchJudgerResult>> SearchFromKeyExpressionAsync(string expression);
}
