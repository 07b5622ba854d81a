// Build-wide aliases of part 044 (Priravio.Core): obfuscated names used by callers for the readable classes of this part.
global using ExceptionSeverity = Priravio.ErrorHandling.ErrorSeverity;
global using PagingPagination = Priravio.Collections.Pagination.PaginationSpecification;
global using PaginationRequest = Priravio.Collections.Pagination.PaginationSpecification;
global using PagedList = Priravio.Collections.Pagination.OffsetPagination;
global using ExceptionFinder = Priravio.Internal.ExceptionUtil;
global using ExceptionInfoFactory = global::ExceptionExtensions;
global using ExceptionIdGenerator = Priravio.StringUtils.IdGenerator;
global using IIndentedPriravioLogger = global::ILogWriter;
global using IPriravioLogger = global::ILogWriter;
global using IPriravioHook = Priravio.Scripting.Runtime.PriravioHook;
global using DisposableAction = global::DelegateDisposable;
global using AnonymousDisposable = global::DelegateDisposable;
global using PriravioServiceCompileLoadAttribute = global::ServiceTypesAttribute;
global using PriravioServiceAttribute = global::IServiceTypesProvider;
global using Bottleneck = global::SequenceExtensions;
global using RegisteredServicesExtForRegisteredParser = Priravio.Core.DependencyInjection.PriravioServiceRegistrationBuilder;
global using LogEventBuilder = Priravio._.util.DeferredLogEntry;
