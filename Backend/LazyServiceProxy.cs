/*
 * Defers building a remote-API interface proxy until it is first requested. The constructor stores
 * the factory's CreateProxy method as the Lazy initializer, and GetValue returns the instance that
 * call produces, reusing it afterwards.
 */
#pragma warning disable IL3000 // Avoid accessing Assembly file path when publishing as a single file
#pragma warning disable IL2026 // Calling members annotated with 'RequiresUnreferencedCodeAttribute' may break functionality when trimming application code. This member may be referenced by the linker. It cannot be guaranteed that this reference is kept.
using System;


using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text.Json;















using Castle.DynamicProxy;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;



using global::Priravio.Core;
using global::Priravio.Core.Internal;
using global::Priravio.Modularity;

using global::Microsoft.Extensions.Hosting;
using global::Microsoft.AspNetCore.Hosting;
using global::Microsoft.AspNetCore.Http.Features;

using Priravio.ServiceConvention;
using Priravio.ServiceConvention.Infrastructure;
internal class LazyServiceProxy<TService> : ILazyService<TService> where TService : class
{
	/// <summary>
	/// Uses Lazy's default thread-safety mode: if threads call GetValue at once, the factory runs
	/// only once and all of them get the same proxy. An exception from the factory is cached and
	/// rethrown on each later read.
	/// </summary>
	private readonly System.Lazy<TService> _lazyProxy;

	public LazyServiceProxy(ServiceProxyFactory factory)
	{
		// Only the delegate is stored here; no proxy is built until Value is first read.
		this._lazyProxy = new System.Lazy<TService>(new System.Func<TService>(factory.CreateProxy<TService>));
	}

	[SpecialName]
	public TService GetValue()
	{
		return this._lazyProxy.Value;
	}
}
