// Stand-in for Sdcb.OpenVINO.PaddleOCR.PaddleOcrResult (Sdcb.OpenVINO.PaddleOCR package, not served): the recognised text.
namespace Sdcb.OpenVINO.PaddleOCR;

public record PaddleOcrResult(string Text);
