/*
 * Pairs an analyzer profile with the Lucene analyzer it configures, holding both as public fields.
 */
using Lucene.Net.Analysis;

/*
* 文本分析器实体定义器
* */
internal class AnalyzerInstance {
	public AnalyzerProfile Profile; //分析器参数
	public Analyzer Analyzer; //分析器实例

	public AnalyzerInstance(AnalyzerProfile profile, Analyzer analyzer) {
		Profile = profile;
		Analyzer = analyzer;
	}
}
