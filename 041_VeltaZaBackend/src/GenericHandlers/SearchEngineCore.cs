using System.Threading.Tasks;
using VeltaZa.Backend.Queries;

/*
* 模塊名：搜索引擎核心
* 說明：搜索引擎的詞法部分 (SearchEngineCore)：持有漢語分詞器，并為查詢編譯器 (QueryCompiler) 提供同義詞 (gh_eval_o0)。
* 啟動時預先載入分詞詞典。
* */
internal sealed class SearchEngineCore : QueryCompileOptions, gh_eval_bgr {
	private readonly gh_eval_o0 synonyms; //同義詞詞典
	private readonly WordSegmenter segmenter = new WordSegmenter(); //分詞器實例

	public SearchEngineCore(gh_eval_o0 synonyms) {
		this.synonyms = synonyms;
	}

	public WordSegmenter Segmenter {
		get { return segmenter; }
	}

	public Task eval_bn(gh_eval_abb context) {
		return Task.Run(() => segmenter.Split("搜索引擎"));
	}

	public string[]? GetSynonyms(string word) {
		return synonyms.eval_a(word);
	}
}
