/*
 * Builds Castle DynamicProxy interface proxies with no backing implementation, so calls on the
 * returned object go to a RemoteApiProxy interceptor. The constructor stores the descriptor cache,
 * HTTP client factory and context accessor once. Each CreateProxy call passes those same instances
 * to a new interceptor. LazyServiceProxy calls CreateProxy from its Lazy initializer.
 */
#pragma warning disable IL3000 // Avoid accessing Assembly file path when publishing as a single file
#pragma warning disable IL2026 // Calling members annotated with 'RequiresUnreferencedCodeAttribute' may break functionality when trimming application code. This member may be referenced by the linker. It cannot be guaranteed that this reference is kept.


using System.Collections.Concurrent;
using System.Diagnostics;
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
using Priravio.AspNetCore.Mvc.Conventions.Remote;
internal class ServiceProxyFactory
{
	/// <summary>
	/// These three references are only handed on to each interceptor and are hidden from debugger
	/// variable views.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RemoteApiMethodDescriptorCache _settings;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Net.Http.IHttpClientFactory _httpClientFactory;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RemoteApiProxyContextAccessor _context;

	/// <summary>
	/// Static, so every factory shares one generator and its cache of generated proxy types,
	/// instead of emitting a new type for each call.
	/// </summary>
	private static readonly ProxyGenerator _proxyGenerator = new ProxyGenerator();

	public ServiceProxyFactory(RemoteApiMethodDescriptorCache settings, System.Net.Http.IHttpClientFactory httpClientFactory, RemoteApiProxyContextAccessor context)
	{
		this._settings = settings;
		this._httpClientFactory = httpClientFactory;
		this._context = context;
	}

	public TService CreateProxy<TService>() where TService : class
	{
		// No target is given, so the interceptor must complete every invocation itself. TService
		// has to be an interface; the class constraint alone does not enforce that.
		return ServiceProxyFactory._proxyGenerator.CreateInterfaceProxyWithoutTarget<TService>(new Priravio.AspNetCore.Mvc.Conventions.Remote.RemoteApiProxy<TService>(this._settings, this._httpClientFactory, this._context));
	}
}
