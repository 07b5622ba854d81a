// Names the callers of part 033 (Priravio.AspNetCore) use for classes of this part and of 044.
global using gh_eval_vo = global::HttpRequestExtensions;
global using gh_eval_u9 = Priravio.AspNetCore.Extensions.ExceptionExtraInfoExtensions;
global using gh_eval_ve = Priravio.AspNetCore.ModelBinding.PaginationModelBinderProvider;
global using gh_eval_vf = Priravio.AspNetCore.ModelBinding.ExactTypeModelBinderProvider;
global using gh_eval_vi = Priravio.AspNetCore.ModelBinding.PaginationModelBinder;
global using gh_eval_vm = Priravio.AspNetCore.StreamContentModelBinderProvider;
global using gh_eval_vn = Priravio.AspNetCore.StreamContentOutputFormatter;
global using gh_eval_wg = global::ObjectExtensions;
global using SkipBasedPagination = Priravio.Collections.Pagination.OffsetPagination;
