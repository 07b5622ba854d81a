/*
 * Immutable record pairing a name with detection, classification and recognition descriptors. The
 * Name becomes the folder segment that LocalModelLoader resolves under the root directory.
 */
using Sdcb.OpenVINO.PaddleOCR.Models.Online;

#pragma warning disable
namespace VeltaZa
{
	internal record LocalModelDef(
		global::System.String Name,
		OnlineDetectionModel DetModel,
		OnlineClassificationModel ClsModel,
		LocalDictOnlineRecognizationModel RecModel)
	{
		public static readonly LocalModelDef ChineseV4 = new LocalModelDef(
			"chinese-v4",
			OnlineDetectionModel.ChineseV4,
			OnlineClassificationModel.ChineseMobileV2,
			LocalDictOnlineRecognizationModel.ChineseV4);
	}
}
