/*
* 模塊名：分析器參數
* 說明：保存分析器使用的參數。
* */
internal class AnalyzerProfile {
	private readonly gh_eval_ku parameters;

	public gh_eval_ku Parameters {
		get { return parameters; }
	}

	public AnalyzerProfile(gh_eval_ku parameters) {
		this.parameters = parameters;
	}
}
