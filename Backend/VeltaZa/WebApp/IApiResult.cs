/*
 * API response envelope carrying code, message, detail, trace id, model state and payload; the
 * generic form adds a typed Result.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace VeltaZa.WebApp;

interface IApiResult
{
	int Code { get; set; }

	string Message { get; set; }

	string Detail { get; set; }

	string TraceId { get; set; }

	ModelStateDictionary ModelState { get; set; }

	object Data { get; set; }
}

interface IApiResult<T> : IApiResult
{
	T Result { get; set; }
}
