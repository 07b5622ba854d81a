/*
 * Extension base class whose ConfigureServices does nothing, so a subclass overrides it only when
 * it has services to register.
 */
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Priravio.Extensions;

public abstract class ExtensionBase : IExtension
{
	public virtual void ConfigureServices(ExtensionServiceConfigurationContext context)
	{
	}
}
