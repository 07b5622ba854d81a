using System.Threading.Tasks;
using VeltaZa.Backend.Queries;

/*
* 模塊名：搜索引擎核心
* 說明：搜索引擎的詞法部分 (SearchEngineCore)：持有漢語分詞器，并為查詢編譯器 (QueryCompiler) 提供同義詞 (SynonymDictionary)。
* 啟動時預先載入分詞詞典。
* */
internal sealed class SearchEngineCore : QueryCompileOptions, IAsyncInitService {
	private readonly SynonymDictionary synonyms; //同義詞詞典
	private readonly WordSegmenter segmenter = new WordSegmenter(); //分詞器實例

	public SearchEngineCore(SynonymDictionary synonyms) {
		this.synonyms = synonyms;
	}

	public WordSegmenter Segmenter {
		get { return segmenter; }
	}

	public Task InitAsync(IServiceScopeContext context) {
		return Task.Run(() => segmenter.Split("搜索引擎"));
	}

	public string[]? GetSynonyms(string word) {
		return synonyms.GetSynonyms(word);
	}
}
