// Build-wide aliases of part 044 (Priravio.Core): obfuscated names used by callers for the readable classes of this part.
global using eval_aki = Priravio.Core.Processes.ProcessResult;
global using gh_eval_zr = global::IEnumDescriptor;
global using gh_eval_xg = global::TypeInfoEntry;
global using gh_eval_abk = global::ConfigurationOptions;
global using gh_eval_wh = global::StringExtensions;
global using ExceptionSeverity = Priravio.ErrorHandling.ErrorSeverity;
global using PagingPagination = Priravio.Collections.Pagination.PaginationSpecification;
global using PaginationRequest = Priravio.Collections.Pagination.PaginationSpecification;
global using PagedList = Priravio.Collections.Pagination.OffsetPagination;
global using gh_eval_xo = global::IObjectMapper;
global using ExceptionFinder = Priravio.Internal.ExceptionUtil;
global using ExceptionInfoFactory = global::ExceptionExtensions;
global using gh_eval_yx = global::ExceptionExtensions;
global using gh_eval_y0 = Priravio.Internal.ExceptionUtil;
global using gh_eval_wa = global::DelegateDisposable;
global using ExceptionIdGenerator = Priravio.StringUtils.IdGenerator;
