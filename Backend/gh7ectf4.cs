/*
 * Wraps each API call so that the request, its result or its failure is logged, and every failure
 * comes back as an ApiCallException. ExecuteAsync serializes the request for the log and awaits
 * the supplied call. On an ApiException it tries to read the response body as an ApiErrorObject,
 * carrying the server's message and model state into the thrown exception when an Error is
 * present. Any other exception becomes an ApiCallException with the Unknown code. ApiErrorCodes
 * builds and recognizes the prefixed code strings.
 */
using System;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Refit;
using Priravio.AspNetCore.Mvc.Filters;
using Priravio.Components.ModelBinding;
using VeltaZa;

internal class ApiErrorCodes{
    public const string AccessToken="AccessToken";
    public const string Unknown="Unknown";
    /// <summary>
    /// For example, Business(404) gives "Business_404".
    /// </summary>
    public static string Business(int code)
    {
        return $"Business_{code}";
    }

    public static bool IsBusiness(string s)
    {
        return s.StartsWith("Business_",StringComparison.Ordinal);
    }

    public static string HttpStatus(HttpStatusCode httpStatusCode)
    {
        // Interpolating the enum writes its name, so HttpStatusCode.NotFound gives
        // "HttpStatus_NotFound", not the number.
        return $"HttpStatus_{httpStatusCode}";
    }

    public static bool IsHttpStatus(string s)
    {
        return s.StartsWith("HttpStatus_",StringComparison.Ordinal);
    }
}

internal class ApiRequestExecutor{
    private readonly ILogger<ApiRequestExecutor> _logger;
    /// <summary>
    /// Assigned once in the static constructor; case-insensitive names let error bodies bind
    /// whatever casing the server uses.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions JsonOptions;

    public ApiRequestExecutor(ILogger<ApiRequestExecutor> logger)
    {
        _logger=logger;
    }

    public async Task<TResponse> ExecuteAsync<TResponse>(Func<Task<TResponse>> call,bool flag=true)
    {
        // Without a request, TRequest becomes object, so the log prefix names 'Object' and the
        // logged request body is null.
        return await ExecuteAsync<object,TResponse>(null,call,flag);
    }

    public async Task<TResponse> ExecuteAsync<TRequest,TResponse>(TRequest request,Func<Task<TResponse>> call,bool flag=true)
    {
        // Prefix shared by every log line for this call: the delegate's method name, then request
        // and response type names.
        string text=$"{call.Method?.Name} '{typeof(TRequest).Name}' -> '{typeof(TResponse).Name}'";
        string requestJson=Serialize(request);
        _logger.LogInformation("[Request Begin] {Prefix}.\\r\\nRequestBody:{RequestJson}",text,requestJson);
        TResponse response;
        try
        {
            response=await call().ConfigureAwait(false);
        }
        catch(ApiException ex)
        {
            if(ex.Content!=null){
                // When the body yields no Error object, control drops to CreateException below,
                // which builds a status-only exception.
                ApiErrorObject errorObject=SafeExecutor.TryGet(()=>DeserializeError(ex.Content));
                if(errorObject?.Error!=null)
                {
                    LogApiError(text,ex,requestJson,errorObject);
                    // Prefers the server's error message over the exception's own message and
                    // attaches the HTTP status to the built exception.
                    ErrorBuilder<ApiCallException> builder=ErrorBuilderExtensions.WithStatusCode(ErrorBuilder.Create(new ApiCallException(ApiErrorCodes.HttpStatus(ex.StatusCode),errorObject?.Error?.Message??ex.Message,ex),false),ex.StatusCode).ToBuilder();
                    ModelStateDictionary modelState=errorObject?.Error?.ModelState;
                    if(modelState!=null)
                    {
                        builder.WithModelState(modelState);
                    }
                    throw builder.Build();
                }
            }
            throw CreateException(text,ex,requestJson);
        }
        catch(Exception ex2)
        {
            string message=$"[Request Error] {text}, {ex2.Message}\r\nRequestBody:{requestJson}";
            _logger.LogError(ex2,message);
            throw new ApiCallException(ApiErrorCodes.Unknown,ex2.Message,ex2);
        }
        // Reached only when the call succeeded; the response is serialized a second time just for
        // this log line.
        _logger.LogInformation("[Request Done] {Prefix}\\r\\nRequestBody:{RequestJson}\\r\\nResponseData:{Json}",text,requestJson,Serialize(response));
        return response;
    }

    private static ApiErrorObject DeserializeError(string content)
    {
        return JsonSerializer.Deserialize<ApiErrorObject>(content,JsonOptions);
    }

    private ApiCallException CreateException(string prefix,ApiException exception,string requestJson)
    {
        LogApiError(prefix,exception,requestJson,null);
        return ErrorBuilderExtensions.WithStatusCode(ErrorBuilder.Create(new ApiCallException(ApiErrorCodes.HttpStatus(exception.StatusCode),exception.Message,exception),false),exception.StatusCode).Build();
    }

    /// <summary>
    /// Each error field is appended only when non-empty, so a null errorObject logs just the
    /// status, content and reason phrase.
    /// </summary>
    private void LogApiError(string prefix,ApiException exception,string requestJson,ApiErrorObject errorObject=null)
    {
        string text=$"[Request Error] {prefix}, StatusCode: {exception.StatusCode}";
        ApiError error=errorObject?.Error;
        if(error!=null)
        {
            if(!string.IsNullOrEmpty(error.Code))
            {
                text=string.Concat(text,", ErrorCode: ",error.Code);
            }
            if(!string.IsNullOrEmpty(error.ExceptionId))
            {
                text=string.Concat(text,", ExceptionId: ",error.ExceptionId);
            }
            if(!string.IsNullOrEmpty(error.Message))
            {
                text=string.Concat(text,", ErrorMessage: ",error.Message);
            }
        }
        text+=$", Content: {exception.Content}, ReasonPhrase: {exception.ReasonPhrase}, {exception.Message}\r\nRequestBody:{requestJson}";
        _logger.LogError(exception,text);
    }

    /// <summary>
    /// Returns null for a null value or when serialization fails; the failure is logged and the
    /// request carries on.
    /// </summary>
    private string Serialize(object value)
    {
        if(value==null)
        {
            return null;
        }
        try
        {
            return JsonSerializer.Serialize<object>(value,new JsonSerializerOptions{WriteIndented=true});
        }catch(Exception ex)
        {
            string message="Error Serialize '" + value.GetType().FullName + "' to json";
            _logger.LogError(ex,message);
            return null;
        }
    }

    static ApiRequestExecutor()
    {
        JsonOptions=new System.Text.Json.JsonSerializerOptions {PropertyNameCaseInsensitive=true };
    }
}
