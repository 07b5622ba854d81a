internal sealed class SpanCastHelper {
	internal static global::System.ReadOnlySpan<TTo> AsReadOnlySpan<TFrom, TTo>(in TFrom source, int length) {
		return global::System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan<TTo>(in global::System.Runtime.CompilerServices.Unsafe.As<TFrom, TTo>(ref global::System.Runtime.CompilerServices.Unsafe.AsRef<TFrom>(in source)), length);
	}

	internal static ref TTo AddAs<TFrom, TTo>(ref TFrom source, int elementOffset) {
		return ref global::System.Runtime.CompilerServices.Unsafe.Add<TTo>(ref global::System.Runtime.CompilerServices.Unsafe.As<TFrom, TTo>(ref source), elementOffset);
	}
}
namespace VeltaZa {
	internal class ConventionActionDiagnosticsAppService : global::ApplicationServiceBase {
		private readonly global::IConventionActionDiagnosticProvider _diagnosticProvider;
		public ConventionActionDiagnosticsAppService(global::System.IServiceProvider serviceProvider, global::IConventionActionDiagnosticProvider diagnosticProvider) : base(serviceProvider) {
			_diagnosticProvider = diagnosticProvider;
		}
		public global::Priravio.AspNetCore.Mvc.Conventions.ConventionAppServiceActionDescriptorDiagnosticDto[] GetConventionAppServiceActions() {
			return _diagnosticProvider.GetActionDiagnostics();
		}
	}
}
namespace VeltaZa.Properties {
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	internal class Resources {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		internal Resources() {
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					resourceMan = new global::System.Resources.ResourceManager("VeltaZa.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			} 
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			} 
			set {
				resourceCulture = value;
			} 
		}

		internal static string Home_Welcome_Message {
			get {
				return ResourceManager.GetString("Home_Welcome_Message", resourceCulture);
			} 
		}

		internal static string Network_mapping_disk_not_exists_use_ip_retry {
			get {
				return ResourceManager.GetString("Network_mapping_disk_not_exists_use_ip_retry", resourceCulture);
			} 
		}

		internal static string Network_mapping_disk_on_system_service_mode_cannot_use {
			get {
				return ResourceManager.GetString("Network_mapping_disk_on_system_service_mode_cannot_use", resourceCulture);
			} 
		}

		internal static string Network_mapping_disk_on_system_service_mode_delete_and_recreate {
			get {
				return ResourceManager.GetString("Network_mapping_disk_on_system_service_mode_delete_and_recreate", resourceCulture);
			} 
		}

		internal static string ServiceStartupFailure {
			get {
				return ResourceManager.GetString("ServiceStartupFailure", resourceCulture);
			} 
		}
	}
}
namespace VeltaZa.FileSystem.Web {
	[global::Microsoft.AspNetCore.Mvc.ApiControllerAttribute]
	[global::Microsoft.AspNetCore.Mvc.RouteAttribute("api/test/[action]")]
	internal class TestController : global::AppControllerBase {
		private readonly global::IPaddleOcrEngine _paddleOcrEngine;
		public TestController(global::System.IServiceProvider serviceProvider, global::IPaddleOcrEngine paddleOcrEngine) : base(serviceProvider) {
			_paddleOcrEngine = paddleOcrEngine;
		}

		protected TestController(global::System.IServiceProvider serviceProvider, global::Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, global::IPaddleOcrEngine paddleOcrEngine) : base(serviceProvider, loggerFactory) {
			_paddleOcrEngine = paddleOcrEngine;
		}

		[global::Microsoft.AspNetCore.Mvc.HttpPostAttribute]
		public string DisposeQueuedPaddleOcrEngine(global::SearchSourceDto model) {
			_paddleOcrEngine.Dispose();
			return "OK";
		}

		[global::Microsoft.AspNetCore.Mvc.HttpPostAttribute]
		public global::SearchSourceDto AddSource(global::SearchSourceDto model) {
			return model;
		}

		[global::Microsoft.AspNetCore.Mvc.HttpPostAttribute]
		public global::TestInputDto Test1(global::TestInputDto model) {
			return model;
		}
	}
}
