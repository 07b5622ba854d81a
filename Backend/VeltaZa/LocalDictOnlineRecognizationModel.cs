using Sdcb.OpenVINO.PaddleOCR.Models;

#pragma warning disable
namespace VeltaZa
{
	// A published recognition model whose label dictionary is loaded locally (SharedUtils.LoadDicts(DictName)).
	internal record LocalDictOnlineRecognizationModel(
		global::System.String Name,
		global::System.String DictName,
		ModelVersion Version)
	{
		public static readonly LocalDictOnlineRecognizationModel ChineseV4 = new LocalDictOnlineRecognizationModel(
			"ch_PP-OCRv4_rec",
			"ppocr_keys_v1.txt",
			ModelVersion.V4);
	}
}
