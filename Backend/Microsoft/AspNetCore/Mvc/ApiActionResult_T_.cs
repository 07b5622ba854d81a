namespace Microsoft.AspNetCore.Mvc
{
	using System;
	using System.Globalization;
	using System.Text;
	using System.Text.Json;
	using System.Text.Json.Serialization;
	using System.Threading.Tasks;

	using Microsoft.AspNetCore.Http;
	using Microsoft.AspNetCore.Mvc.ModelBinding;
	using Microsoft.Extensions.Primitives;

	public class ApiActionResult<T> : IApiActionResult<T>
	{
		private readonly ApiActionResultValues<T> _result;

		[JsonIgnore]
		public JsonSerializerOptions DataSerializerSetting { get; set; }

		public ApiActionResult()
		{

		}

		public ApiActionResult(in ApiActionResultValues<T> result)
		{
			_result = result;
		}

		public ApiActionResult(in ApiActionResult<object> result)
		{
			var temp = new ApiActionResultValues<T>();
			temp.ActionStatusCode = result.ActionStatusCode;
			temp.ActionMessage = result.ActionMessage;
			temp.ErrorCode = result.ErrorCode;
			temp.Exception = result.Exception;
			temp.ExceptionId = result.ExceptionId;
			temp.HttpStatusCode = result.HttpStatusCode;
			temp.ModelState = result.ModelState;
			_result = temp;
		}

		public ApiActionResult(in ApiActionResultState<T> state)
		{
			var temp = new ApiActionResultValues<T>();
			temp.ActionStatusCode = state.ErrorCode;
			temp.ActionMessage = state.Message;
			temp.ErrorCode = state.Key;
			temp.Exception = state.Exception;
			temp.HttpStatusCode = state.StatusCode;
			temp.ModelState = state.ModelState;
			temp.Data = state.Entity;
			_result = temp;
		}

		public async Task ExecuteResultAsync(ActionContext context)
		{
			var response = context.HttpContext.Response;
			response.ContentType = "application/json";
			if (_result.HttpStatusCode != 0)
				response.StatusCode = _result.HttpStatusCode;

			var json = GetString(context);
			var resp = encodingUTF8.GetBytes(json);
			response.Headers.Add("Content-Length", new StringValues(resp.Length.ToString()));
			await response.Body.WriteAsync(resp, 0, resp.Length);
		}

		private string GetString(ActionContext controllerContext)
		{
			if (_result.ActionStatusCode != 0 || _result.Exception != null || _result.ActionMessage != null || (_result.ModelState != null && !_result.ModelState.IsValid))
			{
				var r = new
				{
					HttpStatusCode = _result.HttpStatusCode,
					ActionStatusCode = _result.ActionStatusCode,
					Message = _result.ActionMessage ?? _result.Exception?.Message,
					ErrorCode = _result.ErrorCode,
					ExceptionId = _result.ExceptionId,
					Exception = _result.Exception,
					Data = _result.Data,
					ModelState = _result.ModelState
				};
				return JsonSerializer.Serialize(r, DataSerializerSetting ?? DefaultSerializerSettings);
			}
			else
			{
				return JsonSerializer.Serialize(_result.Data, DataSerializerSetting ?? DefaultSerializerSettings);
			}
		}

		/// <summary>
		/// Gets the data to be serialized.
		/// </summary>
		public T Data => _result.Data;

		/// <summary>
		/// Gets the model state.
		/// </summary>
		public ModelStateDictionary ModelState => _result.ModelState;

		/// <summary>
		/// Gets the exception object of the response.
		/// </summary>
		public Exception Exception => _result.Exception;

		/// <summary>
		/// Gets the HTTP status code of the response.
		/// </summary>
		public int HttpStatusCode => _result.HttpStatusCode;

		/// <summary>
		/// Gets the action status message of the response.
		/// </summary>
		public string ActionMessage => _result.ActionMessage;

		/// <summary>
		/// Gets the action status code of the response.
		/// </summary>
		public int ActionStatusCode => _result.ActionStatusCode;

		/// <summary>
		/// Gets the error code of the response.
		/// </summary>
		public string ErrorCode => _result.ErrorCode;

		/// <summary>
		/// Gets an optional Id for exception tracing.
		/// </summary>
		public string ExceptionId => _result.ExceptionId;

		object IApiActionResult.Data => Data;

		/// <summary>
		/// The serializer settings.
		/// </summary>
		public static JsonSerializerOptions DefaultSerializerSettings { get; set; } = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, ReferenceHandler = ReferenceHandler.IgnoreCycles, Converters = { new ApiExceptionJsonConverter() } };

		static readonly CultureInfo invariantCulture = CultureInfo.InvariantCulture;
		internal static readonly UTF8Encoding encodingUTF8 = new UTF8Encoding(false);

		public override string ToString()
		{
			return GetString(null);
		}
	}

	/// <summary>
	/// Used to describe a ApiActionResult.
	/// </summary>
	public interface IApiActionResult : IActionResult
	{
		/// <summary>
		/// Gets the model state.
		/// </summary>
		ModelStateDictionary ModelState { get; }

		/// <summary>
		/// Gets the exception object of the response.
		/// </summary>
		Exception Exception { get; }

		/// <summary>
		/// Gets the action status message of the response.
		/// </summary>
		string ActionMessage { get; }

		/// <summary>
		/// Gets the HTTP status code of the response.
		/// </summary>
		int HttpStatusCode { get; }

		/// <summary>
		/// Gets the "raw" data of the result.
		/// </summary>
		object Data { get; }
	}

	public interface IApiActionResult<T> : IApiActionResult
	{
		/// <summary>
		/// Gets the "raw" data of the result.
		/// </summary>
		new T Data { get; }
	}
}
