/*
 * Checks that every configured image tag model can be loaded and run once before a source with
 * image recognition is added, turning each failure into an InitException. The lazy manager is
 * resolved first, then models load in order and each predicts on one shared test stream, which is
 * rewound between models and disposed at the end.
 */
using System.IO;
using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition;

internal class Indexer(Lazy<IImageTagPredictorManager> manager) : ISourceOperateChecker
{
    /// <summary>
    /// Static, so it counts missing-test-image cases across all instances and calls and is never
    /// reset.
    /// </summary>
    private static int _retryCount;

    public async Task CheckAdd(SourceOperateCheckContext context)
    {
        FileResolveContentOptions? o = context.Source.ContentResolveOptions;
        // Returns without loading anything when recognition is off or no model types are set.
        if (!o.CanImageRecognition()) return;

        ImageRecognitionResolveOptions? r = o.ImageRecognition;
        if (r == null) return;

        var s = r.ModelTypes;
        if (s == null || s.Length == 0) return;

        IImageTagPredictorManager m;
        try
        {
            m = manager.Value;
        }
        catch (Exception ex)
        {
            throw new Priravio.Startup.Init.InitException(
                "ImageRecognition",
                "ImageRecognition AI 库加载失败：" + ex.Message,
                ex);
        }

        Stream? t = null;
        try
        {
            t = ImageRecognitionUtility.GetTestImageStream();

            var d = s;
            int i = 0;
            while (i < d.Length)
            {
                var n = d[i];
                IImageTagPredictor? p;
                try
                {
                    p = m.Load(n);
                }
                catch (Exception ex)
                {
                    throw new Priravio.Startup.Init.InitException(
                        "ImageRecognition",
                        $"图片标签模型 '{n}' 加载失败: {ex.Message}",
                        ex);
                }

                // A null model is treated as undefined or missing on disk.
                if (p == null)
                    throw new Priravio.Startup.Init.InitException(
                        "ImageRecognition",
                        $"图片标签模型 '{n}' 加载失败，模型未定义或文件不存在");

                if (t == null)
                {
                    _retryCount++;
                    // The first and second misses throw (count 1, then 2). From the third on, the
                    // model passes untested.
                    if (_retryCount < 3)
                        throw new Priravio.Startup.Init.InitException(
                            "ImageRecognition",
                            "ImageRecognition AI 加载测试图片失败(您可重试 2 次忽略)");
                }
                else
                {
                    // The result is disposed at once, since only whether prediction throws
                    // matters.
                    try
                    {
                        using ImagePredictResult? _ = await p.PredictAsync(t, 0.1f);
                    }
                    catch (Exception ex)
                    {
                        throw new Priravio.Startup.Init.InitException(
                            "ImageRecognition",
                            $"图片标签模型 '{n}' 测试推理失败: {ex.Message}",
                            ex);
                    }

                    // Rewinds so the next model reads the image from its start.
                    t.Seek(0, SeekOrigin.Begin);
                }

                i++;
            }
        }
        finally
        {
            // Runs even when a check throws.
            t?.Dispose();
        }
    }
}
