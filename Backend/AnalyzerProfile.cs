/*
* 模塊名：分析器參數
* 說明：保存分析器使用的參數。
* */
internal class AnalyzerProfile {
	/// <summary>
	/// Set once by the constructor and exposed read-only through Parameters; the profile holds no
	/// other state.
	/// </summary>
	private readonly SearchEngineCore parameters;

	public SearchEngineCore Parameters {
		get { return parameters; }
	}

	public AnalyzerProfile(SearchEngineCore parameters) {
		this.parameters = parameters;
	}
}
