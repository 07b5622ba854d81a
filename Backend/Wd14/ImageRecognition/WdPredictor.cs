/*
 * Tags an image with an ONNX model. An image path or stream becomes a float tensor sized from the
 * model's input shape, or the caller passes preprocessed floats. The model's scores are then
 * walked in TagLines order, and each tag at or above the threshold goes to a result list through
 * TagUtility.Add, except a fixed set of people-count and medium tags. The synchronous path feeds
 * the session's own first input name, while the float[] async path writes into a preallocated
 * output under the fixed names "input" and "output". When the session reports GPU and
 * serialization is on, one shared single-slot semaphore lets only one run proceed at a time.
 */
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;

using System.Collections.Generic;
using System.Diagnostics;
using VeltaZa.AI.ImageRecognition;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace Wd14.ImageRecognition;

/// <summary>
/// 使用 ONNX Runtime 预测
/// </summary>
public class WdPredictor : IImageTagPredictor, IDisposable
{
	/// <summary>
	/// Supplies the metadata, the session and its GPU flag, and is disposed together with this
	/// predictor.
	/// </summary>
	private readonly VeltaZa.AI.IInferenceSessionInstance<WdModelMetadata> _modelInstance;
	/// <summary>
	/// Run serialization applies only when this is true and the session info reports GPU enabled.
	/// </summary>
	private readonly bool _serializeGpuSessionRun;
	/// <summary>
	/// These fixed names are used only by RunAsyncCore, so the model must expose an input called
	/// "input" and an output called "output" for the float[] path.
	/// </summary>
	static readonly string[] InputNames = ["input"];
	static readonly string[] OutputNames = ["output"];
	/// <summary>
	/// A shared result returned for empty input instead of allocating a new one.
	/// </summary>
	private static readonly ImagePredictResult Empty = new(Enumerable.Empty<TagItem>());
	private static readonly Task<ImagePredictResult> EmptyTask = Task.FromResult(new ImagePredictResult(Enumerable.Empty<TagItem>()));

	/// <summary>
	/// 词典
	/// </summary>
	public TagLine[] TagLines;

	private readonly string[] _tagNames;
	private readonly int[] _ratingIndexes;
	private readonly int[] _generalIndexes;
	private readonly int[] _characterIndexes;
	/// <summary>
	/// Zero means Init has not yet run, and GetModelTargetSize fills it on first use.
	/// </summary>
	private int _modelTargetSize;
	/// <summary>
	/// Holds the session's first input name once PredictCore has read it.
	/// </summary>
	private string? _inputName;

	/// <summary>
	/// 使用模型目录初始化预测器
	/// </summary>
	/// <param name="modelDir"> 预训练的ONNX图像分析模型目录</param>
	/// <param name="serializeGpuSessionRun">串行化 GPU InferenceSession.Run。DirectML 不应在同一个 session 上并发 Run；CPU session 会跳过该锁。</param>
	public WdPredictor(string modelDir, int? gpuDeviceId = null, bool serializeGpuSessionRun = true)
		: this(WdModelUtility.Load(modelDir, gpuDeviceId), serializeGpuSessionRun)
	{

	}

	/// <summary>
	/// This semaphore has one permit, and both the blocking Wait and the async WaitAsync paths use
	/// it, so sync and async GPU runs exclude each other.
	/// </summary>
	private readonly SemaphoreSlim _gpuRunLock = new(1, 1);
	public WdPredictor(VeltaZa.AI.IInferenceSessionInstance<WdModelMetadata> modelInstance, bool serializeGpuSessionRun = true)
	{
		var metadata = modelInstance.Metadata;

		_modelInstance = modelInstance;
		_serializeGpuSessionRun = serializeGpuSessionRun;
		TagLines = metadata.TagLines;
		_tagNames = metadata.TagNames;
		_ratingIndexes = metadata.RatingIndexes;
		_generalIndexes = metadata.GeneralIndexes;
		_characterIndexes = metadata.CharacterIndexes;
	}

	private int GetModelTargetSize()
	{
		if (_modelTargetSize == 0)
		{
			Init();
		}
		return _modelTargetSize;
	}

	/// <inheritdoc />
	public IList<TagLine> GetTagLines()
	{
		return TagLines;
	}

	/// <summary>
	/// Reads the first input's dimensions, assumed to be batch, height, width, channels: for
	/// example [-1, 448, 448, 3] gives a target size of 448, taken from index 2.
	/// </summary>
	public void Init()
	{
		var session = _modelInstance.GetSession();
		//value：-1、448、448、3
		var inputShape = session.InputMetadata.Values.First().Dimensions;
		_modelTargetSize = inputShape[2];    //需要的图片长宽，默认为448
		if (inputShape[0] != -1 && inputShape[3] != 3)    //判断这个模型文件是否使用
		{
			throw new ArgumentException("ONNX模型文件使用错误");
		}
	}

	/// <summary>
	/// 图像帧预测
	/// </summary>
	public ImagePredictResult Predict(string imagePath, float generalThresh)
		=> Predict(imagePath, generalThresh, null);

	/// <summary>
	/// 图像帧预测
	/// </summary>
	/// <param name="stream"> 图片</param>
	public ImagePredictResult Predict(Stream stream, float generalThresh)
	{
		// A null or zero-length stream returns Empty without decoding anything.
		if (stream is null || stream.Length <= 0)
			return Empty;
		return Predict(stream, generalThresh, null);
	}


	public ImagePredictResult Predict(string imagePath, float generalThresh, List<TagItem>? results)
	{
		var input = ImageTensorUtility2.LoadTensor(imagePath, GetModelTargetSize(), 448);
		// With no list supplied, a new one is made; a caller's list is appended to and becomes the
		// list inside the returned result.
		return Predict(input, generalThresh, results ?? new());
	}

	public ImagePredictResult Predict(Stream stream, float generalThresh, List<TagItem>? results)
	{
		var input = ImageTensorUtility2.LoadTensor(stream, GetModelTargetSize(), 448);
		return Predict(input, generalThresh, results ?? new());
	}

	public ImagePredictResult Predict(DenseTensor<float> inputTensor, float generalThresh, List<TagItem> results)
	{
		if (inputTensor is null || inputTensor.Length <= 0)
			return Empty;

		var session = _modelInstance.GetSessionInfo();
		if (session.GpuEnabled && _serializeGpuSessionRun)
		{
			// Blocks the calling thread until the permit is free, and the finally block returns
			// the permit even if inference throws.
			_gpuRunLock.Wait();
			try
			{
				return PredictCore(inputTensor, generalThresh, results, session.Session);
			}
			finally
			{
				_gpuRunLock.Release();
			}
		}

		return PredictCore(inputTensor, generalThresh, results, session.Session);
	}

	private ImagePredictResult PredictCore(DenseTensor<float> inputTensor, float generalThresh, List<TagItem> results, InferenceSession model)
	{
		// The input name is read from the session once and then reused through the cached field.
		List<NamedOnnxValue> onnxInputs = [
			NamedOnnxValue.CreateFromTensor(_inputName ??= model.InputMetadata.First().Key, inputTensor)];

		using var inferResults = model.Run(onnxInputs);
		var outputTensor = (DenseTensor<float>)inferResults.First().Value;
		float ratio;
		int idx = 0;
		// Output scores are enumerated flat, so idx is the tag index. With a threshold of 0.35, a
		// score of 0.2 is skipped, and a score of 0.9 on "1girl" is dropped by the switch below.
		foreach (var item in outputTensor)
		{
			ratio = item;
			var i = idx++;
			var tagLine = TagLines[i];
			if (ratio < generalThresh)
			{
				continue;
			}
			//查找对应的分身
			var character = TagLines[_characterIndexes[i]];
			// These tags are excluded whatever their score.
			switch (tagLine.TagCode)
			{
				case "photoshop_(medium)":
				case "1girl":
				case "2girls":
				case "3girls":
				case "4girls":
				case "5girls":
				case "6+girls":
				case "1boy":
				case "2boys":
				case "3boys":
				case "4boys":
				case "5boys":
				case "6+boys":
					continue;
			}
			TagUtility.Add(results, tagLine, ratio);
		}

		// Checked only in debug builds: the model must output exactly one score per tag name.
		Debug.Assert(idx == _tagNames.Length, "idx == _tagNames.Length");
		return new ImagePredictResult(results);
	}

	/// <summary>
	/// 图像帧预测
	/// </summary>
	public Task<ImagePredictResult> PredictAsync(string imagePath, float generalThresh)
		=> PredictAsync(imagePath, generalThresh, null);

	/// <summary>
	/// 图像帧预测
	/// </summary>
	/// <param name="stream"> 图片</param>
	public Task<ImagePredictResult> PredictAsync(Stream stream, float generalThresh)
	{
		// Returns an already completed task holding an empty result.
		if (stream.Length == 0)
			return EmptyTask;
		return PredictAsync(stream, generalThresh, null);
	}

	/// <summary>
	/// 图像帧预测
	/// </summary>
	public Task<ImagePredictResult> PredictAsync(string imagePath, float generalThresh, List<TagItem>? results)
	{
		// Runs the prediction synchronously on the calling thread, so exceptions are thrown
		// directly rather than stored in the returned task.
		return Task.FromResult(Predict(imagePath, generalThresh, results));
	}

	/// <summary>
	/// 图像帧预测
	/// </summary>
	/// <param name="stream"> 图片</param>
	public Task<ImagePredictResult> PredictAsync(Stream stream, float generalThresh, List<TagItem>? results)
	{
		return Task.FromResult(Predict(stream, generalThresh, results));
	}

	/// <summary>
	/// Expects NHWC data for one image, so size 448 means 448×448×3 = 602,112 floats.
	/// </summary>
	public async Task<ImagePredictResult> PredictAsync(float[] inputData, float generalThresh, int modelTargetSize, List<TagItem>? results)
	{
		if (inputData == null || inputData.Length == 0)
			throw new ArgumentException("Input data cannot be null or empty", nameof(inputData));

		var sessionInfo = _modelInstance.GetSessionInfo();
		var session = sessionInfo.Session;

		//创建输入张量。shape: [1 469 469 3] ，Rank: 4
		long[] inputShape = [1,
				modelTargetSize,
				modelTargetSize,
				3];
		using var inputIdsOrtValue = OrtValue.CreateTensorValueFromMemory(inputData, inputShape);
		var inputs = new[] { inputIdsOrtValue };

		var outputMetadata = session.OutputMetadata[OutputNames[0]];
		// A -1 dimension becomes the batch size 1, so an output declared [-1, N] is allocated as
		// [1, N].
		var outputDimensions = outputMetadata.Dimensions
			.Select(d => d == -1 ? inputShape[0] : d)
			.Select(x => x)
			.ToArray();
		// RunAsync writes into this preallocated buffer, which is disposed when the method
		// returns.
		using var outputValue = OrtValue.CreateAllocatedTensorValue(
			OrtAllocator.DefaultInstance,
			TensorElementType.Float,
			outputDimensions);

		using var runOptions = new RunOptions();
		if (sessionInfo.GpuEnabled && _serializeGpuSessionRun)
		{
			// Waits without blocking a thread, and the finally block frees the permit even if the
			// run throws.
			await _gpuRunLock.WaitAsync();
			try
			{
				await RunAsyncCore(session, runOptions, inputs, outputValue);
			}
			finally
			{
				_gpuRunLock.Release();
			}
		}
		else
		{
			await RunAsyncCore(session, runOptions, inputs, outputValue);
		}
		// The span is read after the run has finished and before outputValue is disposed at method
		// exit.
		var output = outputValue.GetTensorDataAsSpan<float>();


		// Without a caller list, a new one starts with capacity 50.
		var finalResults = results ?? new(50);
		int idx = 0;
		foreach (var ratio in output)
		{
			var i = idx++;
			TagLine tagLine = TagLines[i];
			//置信度过滤
			if (ratio < generalThresh)
			{
				continue;
			}

			//查找对应的分身
			var character = TagLines[_characterIndexes[i]];
			switch (tagLine.TagCode)
			{
				case "photoshop_(medium)":
				case "1girl":
				case "2girls":
				case "3girls":
				case "4girls":
				case "5girls":
				case "6+girls":
				case "1boy":
				case "2boys":
				case "3boys":
				case "4boys":
				case "5boys":
				case "6+boys":
					continue;
			}
			TagUtility.Add(finalResults, tagLine, ratio);
		}

		Debug.Assert(idx == _tagNames.Length, "idx == _tagNames.Length");
		return new ImagePredictResult(finalResults);
	}

	/// <summary>
	/// Always passes the fixed input and output names with the single preallocated output value.
	/// </summary>
	private static Task RunAsyncCore(InferenceSession session, RunOptions runOptions, OrtValue[] inputs, OrtValue outputValue)
	{
		return session.RunAsync(
			runOptions,
			InputNames,
			inputs,
			OutputNames,
			[outputValue]);
	}

	/// <summary>
	/// Releases the run semaphore and the model instance together.
	/// </summary>
	public void Dispose()
	{
		_gpuRunLock.Dispose();
		_modelInstance?.Dispose();
	}
}
